/*
 * Loads one opening balance batch for the reverse modal by the Id bound on GET. A failed lookup
 * leaves Batch null. So does a successful result whose value is null, because of the
 * null-conditional access.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.OpeningBalanceBatches.ReverseModal;

[Authorize("GeneralLedger.OpeningBalances.Batches.Reverse")]
public class IndexModel(IOpeningBalanceBatchAppService openingBalanceBatchAppService) : GeneralLedgerPageModel
{
    private readonly IOpeningBalanceBatchAppService OpeningBalanceBatchAppService = openingBalanceBatchAppService;

    [BindProperty(SupportsGet = true)]
    public Guid Id { get; set; }

    public OpeningBalanceBatchDto Batch { get; private set; }

    public async Task OnGetAsync()
    {
        var result = await OpeningBalanceBatchAppService.GetAsync(Id);
        Batch = result.IsSuccess ? result.Value?.Batch : null;
    }
}
