/*
 * Serves the bank reconciliation report page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.Reports;

[Authorize("GeneralLedger.Reports.BankReconciliation")]
public partial class BankReconciliationModel : GeneralLedgerPageModel
{
}
