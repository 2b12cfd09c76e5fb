/*
 * Serves the GET request of the chart-of-accounts import page. The constructor keeps the module
 * behavior service and the branch context accessor. OnGetAsync first runs the base page setup,
 * then sets the title, menu item and breadcrumb. It then passes the two kept services to the
 * module link menu setup, and finally loads the chart-of-accounts type setting.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Localization;
using Melteria.Shared.Web.Pages;
using Melteria.Shared.Web.Security;
using Melteria.Shared.Web.Settings;
using RenneVel.GeneralLedger.Localization;
using RenneVel.GeneralLedger.Permissions;
using AbpExt.BranchAuthority.Abstractions;
using AbpExt.BranchAuthority.Domain.Shared.Branching;
using Volo.Abp.AspNetCore.Mvc.UI.Layout;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.ChartOfAccountsImport;

public partial class IndexModel : GeneralLedgerPageModel
{
    public IndexModel(
        IWebModuleBehaviorService moduleBehaviorService,
        IBranchContextAccessor branchContextAccessor)
    {
        ModuleBehaviorService = moduleBehaviorService;
        BranchContextAccessor = branchContextAccessor;
    }

    public override async Task OnGetAsync()
    {
        await base.OnGetAsync();

        PageLayout.Content.Title = L["CoaImportTitle"];
        PageLayout.Content.MenuItemName = GeneralLedgerMenus.ChartOfAccountsImport;
        PageLayout.Content.BreadCrumb.Add(L["CoaImportTitle"]);

        // The lambda removes every heading link flagged as active from the module link menus.
        await this.ConfigureModuleLinkMenusAsync(
            ModuleBehaviorService,
            BranchContextAccessor,
            menu => menu.Heading.Links.RemoveAll(link => link.Active));

        // The list holds a single setting name, so the chart-of-accounts type is the only setting
        // requested here.
        await this.SetInitialSettings([GlSettingNames.ChartOfAccounts.ChartOfAccountsType]);
    }
}
