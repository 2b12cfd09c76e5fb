/*
 * Serves the fixed assets list page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.FixedAssets;

[Authorize("GeneralLedger.FixedAssets")]
public partial class IndexModel : GeneralLedgerPageModel
{
    public void OnGet()
    {
    }
}
