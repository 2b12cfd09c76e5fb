/*
 * Serves the receipt account creation page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.ReceiptAccounts;

[Authorize("GeneralLedger.ReceiptAccounts.Create")]
public class CreateModel : GeneralLedgerPageModel
{
    public void OnGet()
    {
    }
}
