/*
 * Serves the cash and bank creation page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.CashBank;

[Authorize("GeneralLedger.CashBank.Create")]
public partial class CreateModel : GeneralLedgerPageModel
{
    public void OnGet()
    {
    }
}
