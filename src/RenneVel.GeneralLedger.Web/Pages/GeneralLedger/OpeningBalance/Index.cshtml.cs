/*
 * Serves the opening balance posting page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.OpeningBalance;

[Authorize("GeneralLedger.OpeningBalances.Post")]
public partial class IndexModel : GeneralLedgerPageModel
{
    public void OnGet()
    {
    }
}
