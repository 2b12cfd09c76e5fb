/*
 * Serves the fixed asset category creation page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.FixedAssetCategories;

[Authorize("GeneralLedger.FixedAssetCategories.Create")]
public partial class CreateModel : GeneralLedgerPageModel
{
    public void OnGet()
    {
    }
}
