/*
 * Prepares the zeroing modal: GET sets CutoffDate to the day before 1 January of the clock's
 * current year, so any day in year Y gives 31 December of Y-1.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.OpeningBalanceBatches.ZeroingModal;

[Authorize("GeneralLedger.OpeningBalances.Batches.Create")]
public class IndexModel : GeneralLedgerPageModel
{
    public DateTime CutoffDate { get; private set; }

    public void OnGet()
    {
        var openingDate = new DateTime(Clock.Now.Year, 1, 1);
        CutoffDate = openingDate.AddDays(-1);
    }
}
