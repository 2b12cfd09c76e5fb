/*
 * Serves the account roles page under the chart of accounts policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.AccountRoles;

[Authorize("GeneralLedger.ChartOfAccounts")]
public class IndexModel : GeneralLedgerPageModel
{
    public void OnGet()
    {
    }
}
