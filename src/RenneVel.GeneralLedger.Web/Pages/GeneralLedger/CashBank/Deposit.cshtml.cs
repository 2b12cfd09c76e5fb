/*
 * Serves the cash and bank deposit page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.CashBank;

[Authorize("GeneralLedger.CashBank.Deposit")]
public partial class DepositModel : GeneralLedgerPageModel
{
    public void OnGet()
    {
    }
}
