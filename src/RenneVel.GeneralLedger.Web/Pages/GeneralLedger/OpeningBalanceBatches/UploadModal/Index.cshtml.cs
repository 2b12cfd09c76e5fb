/*
 * Prepares the opening balance upload modal. GET sets PostingDate to 1 January of the clock's
 * current year and AsOfDate to the day before, which is 31 December of the previous year. It then
 * loads role accounts for the view's choices. DefaultRoundingRole gives the view a fixed role name
 * to preselect.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.OpeningBalanceBatches.UploadModal;

[Authorize("GeneralLedger.OpeningBalances.Batches.Create")]
public class IndexModel(IOpeningBalanceBatchAppService openingBalanceBatchAppService) : GeneralLedgerPageModel
{
    private readonly IOpeningBalanceBatchAppService OpeningBalanceBatchAppService = openingBalanceBatchAppService;

    public DateTime AsOfDate { get; private set; }

    public DateTime PostingDate { get; private set; }

    public List<OpeningBalanceRoleAccountDto> RoleAccounts { get; private set; } = [];

    public string DefaultRoundingRole => "OpeningBalanceEquity";

    public async Task OnGetAsync()
    {
        PostingDate = new DateTime(Clock.Now.Year, 1, 1);
        AsOfDate = PostingDate.AddDays(-1);
        RoleAccounts = await RoleAccountOptions.LoadAsync(OpeningBalanceBatchAppService);
    }
}
