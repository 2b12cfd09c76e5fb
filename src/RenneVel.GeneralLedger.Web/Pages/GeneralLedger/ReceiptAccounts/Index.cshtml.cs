/*
 * Serves the receipt accounts list page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.ReceiptAccounts;

[Authorize("GeneralLedger.ReceiptAccounts")]
public class IndexModel : GeneralLedgerPageModel
{
    public void OnGet()
    {
    }
}
