/*
 * Serves the cash and bank list page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.CashBank;

[Authorize("GeneralLedger.CashBank")]
public partial class IndexModel : GeneralLedgerPageModel
{
    public void OnGet()
    {
    }
}
