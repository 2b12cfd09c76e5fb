/*
 * Serves the balance sheet report page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.Reports;

[Authorize("GeneralLedger.Reports.BalanceSheet")]
public class BalanceSheetModel : GeneralLedgerPageModel
{
    public void OnGet()
    {
    }
}
