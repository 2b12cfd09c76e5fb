/*
 * Serves the trial balance page; GET fills the branch dropdown from the base class helper before
 * rendering.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.Reports;

[Authorize("GeneralLedger.Reports.TrialBalance")]
public partial class TrialBalanceModel : GeneralLedgerPageModel
{
}
