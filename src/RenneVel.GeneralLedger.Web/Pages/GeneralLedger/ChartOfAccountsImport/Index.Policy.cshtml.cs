/*
 * Serves the chart of accounts import page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.ChartOfAccountsImport;

[Authorize("GeneralLedger.ChartOfAccounts.Import")]
public partial class IndexModel : GeneralLedgerPageModel
{
}
