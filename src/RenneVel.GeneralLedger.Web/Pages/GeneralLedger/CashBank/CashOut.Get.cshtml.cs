/*
 * Serves the cash out page under the cash and bank reconcile policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.CashBank;

[Authorize("GeneralLedger.CashBank.Reconcile")]
public partial class CashOutModel : GeneralLedgerPageModel
{
    public void OnGet()
    {
    }
}
