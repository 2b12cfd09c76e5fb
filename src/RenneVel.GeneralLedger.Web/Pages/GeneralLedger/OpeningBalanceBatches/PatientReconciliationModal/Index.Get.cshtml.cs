/*
 * Prepares the patient reconciliation modal. GET sets PostingDate to 1 January of the clock's
 * current year and CutoffDate to the day before. It then loads role accounts, which come back
 * empty when the service call fails.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.OpeningBalanceBatches.PatientReconciliationModal;

[Authorize("GeneralLedger.OpeningBalances.Batches.Create")]
public partial class IndexModel(IOpeningBalanceBatchAppService openingBalanceBatchAppService) : GeneralLedgerPageModel
{
    private readonly IOpeningBalanceBatchAppService OpeningBalanceBatchAppService = openingBalanceBatchAppService;

    public DateTime CutoffDate { get; private set; }

    public DateTime PostingDate { get; private set; }

    public List<OpeningBalanceRoleAccountDto> RoleAccounts { get; private set; } = [];

    public async Task OnGetAsync()
    {
        PostingDate = new DateTime(Clock.Now.Year, 1, 1);
        CutoffDate = PostingDate.AddDays(-1);
        RoleAccounts = await RoleAccountOptions.LoadAsync(OpeningBalanceBatchAppService);
    }
}
