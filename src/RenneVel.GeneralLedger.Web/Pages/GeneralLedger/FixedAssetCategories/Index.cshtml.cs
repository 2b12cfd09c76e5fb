/*
 * Serves the fixed asset categories list page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.FixedAssetCategories;

[Authorize("GeneralLedger.FixedAssetCategories")]
public partial class IndexModel : GeneralLedgerPageModel
{
    public void OnGet()
    {
    }
}
