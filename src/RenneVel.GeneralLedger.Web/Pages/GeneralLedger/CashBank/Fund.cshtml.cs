/*
 * Serves the cash and bank fund page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.CashBank;

[Authorize("GeneralLedger.CashBank.Fund")]
public partial class FundModel : GeneralLedgerPageModel
{
    public void OnGet()
    {
    }
}
