/*
 * Serves the journals list; GET fills the branch dropdown from the base class helper before
 * rendering.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.Journals;

[Authorize("GeneralLedger.Journals")]
public partial class IndexModel : GeneralLedgerPageModel
{
    public List<SelectListItem> BranchItems { get; private set; } = [];

    public async Task OnGetAsync()
    {
        BranchItems = await GetAuthorisedBranchItemsAsync();
    }
}
