/*
 * Configures the web layer's services. It adds the ledger menu contributor to ABP navigation and
 * sets the global script bundle. It also adds a Razor Pages convention and registers AutoMapper
 * profiles from this assembly.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.DependencyInjection;
using RenneVel.GeneralLedger.Web.Menus;
using RenneVel.GeneralLedger.Web.Pages;
using Volo.Abp.AspNetCore.Mvc.UI.Bundling;
using Volo.Abp.Modularity;
using Volo.Abp.UI.Navigation;

namespace RenneVel.GeneralLedger.Web;

/// <summary>
/// The General Ledger's pages: registers the main-menu contributor and the global script bundle.
/// </summary>
[DependsOn(typeof(GeneralLedgerModule))]
public class GeneralLedgerWebModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        Configure<AbpNavigationOptions>(options => options.MenuContributors.Add(new GeneralLedgerMenuContributor()));
        // Assigning replaces any list already registered under this bundle name. Scripts load in
        // list order, so jQuery comes before the DataTables and Select2 plugins that rely on it,
        // and gl.js follows every library.
        Configure<AbpBundlingOptions>(options => options.ScriptBundles["ScriptGlobalBundle"] = new List<string>
        {
            "/libs/jquery/jquery.min.js",
            "/libs/bootstrap/bootstrap.bundle.min.js",
            "/libs/datatables/dataTables.min.js",
            "/libs/datatables/dataTables.bootstrap5.min.js",
            "/libs/select2/select2.min.js",
            "/Pages/GeneralLedger/gl.js"
        });
        Configure<RazorPagesOptions>(options => options.Conventions.Add(new BaseGetHandlerConvention()));
        context.Services.AddAutoMapper(_ => { }, typeof(GeneralLedgerWebModule).Assembly);
    }
}
