/*
 * Serves the expenses list and resolves SrmBasePath from a setting. A blank setting falls back to
 * "/srm/".
 */
using Volo.Abp.Settings;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.Expenses;

[Authorize("GeneralLedger.Expenses")]
public partial class IndexModel : GeneralLedgerPageModel
{
    public string SrmBasePath { get; private set; } = "/srm/";

    protected ISettingProvider SettingProvider => LazyServiceProvider.LazyGetRequiredService<ISettingProvider>();

    public async Task OnGetAsync()
    {
        var path = await SettingProvider.GetOrNullAsync("Management.SrmPathBase");

        if (string.IsNullOrWhiteSpace(path))
        {
            path = "/srm/";
        }

        // Ensures a trailing slash: "/x" becomes "/x/", while "/x/" is kept as is.
        SrmBasePath = path.EndsWith('/') ? path : path + "/";
    }
}
