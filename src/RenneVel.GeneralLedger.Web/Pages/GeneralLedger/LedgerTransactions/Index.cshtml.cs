/*
 * Serves the ledger transactions list page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.LedgerTransactions;

[Authorize("GeneralLedger.LedgerTransactions")]
public partial class IndexModel : GeneralLedgerPageModel
{
    public void OnGet()
    {
    }
}
