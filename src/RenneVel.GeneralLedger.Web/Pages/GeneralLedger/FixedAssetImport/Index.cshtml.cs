/*
 * Serves the fixed asset import page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.FixedAssetImport;

[Authorize("GeneralLedger.FixedAssets.Import")]
public class IndexModel : GeneralLedgerPageModel
{
    public void OnGet()
    {
    }
}
