/*
 * Serves the profit and loss page; GET fills the branch dropdown from the base class helper before
 * rendering.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.Reports;

[Authorize("GeneralLedger.Reports.ProfitAndLoss")]
public class ProfitAndLossModel : GeneralLedgerPageModel
{
    public List<SelectListItem> BranchItems { get; private set; } = [];

    public async Task OnGetAsync()
    {
        BranchItems = await GetAuthorisedBranchItemsAsync();
    }
}
