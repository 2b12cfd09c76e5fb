/*
 * Serves the payables opening import page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.PayablesOpeningImport;

[Authorize("GeneralLedger.Payables.ImportOpening")]
public class IndexModel : GeneralLedgerPageModel
{
    public void OnGet()
    {
    }
}
