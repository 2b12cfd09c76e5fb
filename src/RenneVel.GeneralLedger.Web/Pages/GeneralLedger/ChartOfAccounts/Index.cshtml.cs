/*
 * Serves the chart of accounts list page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.ChartOfAccounts;

[Authorize("GeneralLedger.ChartOfAccounts")]
public class IndexModel : GeneralLedgerPageModel
{
    public void OnGet()
    {
    }
}
