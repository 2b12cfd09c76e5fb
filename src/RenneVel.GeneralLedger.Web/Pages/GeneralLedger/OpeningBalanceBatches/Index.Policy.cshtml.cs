/*
 * Serves the opening balance batches list page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.OpeningBalanceBatches;

[Authorize("GeneralLedger.OpeningBalances.Batches")]
public partial class IndexModel : GeneralLedgerPageModel
{
}
