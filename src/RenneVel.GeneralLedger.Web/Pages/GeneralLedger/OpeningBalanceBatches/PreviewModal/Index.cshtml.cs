/*
 * Loads a batch's detail for the preview modal and decides which actions to offer. On a failed
 * lookup it records an error and leaves Detail null. Otherwise it derives CanApprove and CanPost
 * from the batch state and the user's permissions.
 */
using System.Globalization;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.OpeningBalanceBatches.PreviewModal;

[Authorize("GeneralLedger.OpeningBalances.Batches")]
public class IndexModel(IOpeningBalanceBatchAppService openingBalanceBatchAppService) : GeneralLedgerPageModel
{
    private readonly IOpeningBalanceBatchAppService OpeningBalanceBatchAppService = openingBalanceBatchAppService;

    [BindProperty(SupportsGet = true)]
    public Guid Id { get; set; }

    public OpeningBalanceBatchDetailDto Detail { get; private set; }

    public string Error { get; private set; }

    public bool CanApprove { get; private set; }

    public bool CanPost { get; private set; }

    public async Task OnGetAsync()
    {
        var result = await OpeningBalanceBatchAppService.GetAsync(Id);
        if (!result.IsSuccess || result.Value == null)
        {
            // Stays null when the failed result has no errors or a null list, so the view may get
            // neither Detail nor a message.
            Error = result.Errors?.Count > 0 ? result.Errors[0].Message : null;
            return;
        }

        Detail = result.Value;
        var batch = Detail.Batch;
        var isDraft = batch.Status == OpeningBalanceBatchStatus.Draft;
        // The permission check is last, so && skips the call when the batch state already rules
        // approval out.
        CanApprove = isDraft &&
                     batch.RequiresApproval &&
                     !batch.ApprovedAt.HasValue &&
                     await AuthorizationService.IsGrantedAsync("GeneralLedger.OpeningBalances.Batches.Approve");
        CanPost = isDraft &&
                  Detail.CanPost &&
                  await AuthorizationService.IsGrantedAsync("GeneralLedger.OpeningBalances.Batches.Post");
    }

    /// <summary>
    /// Uses two decimals with group separators in invariant culture, so 1234.5 becomes "1,234.50".
    /// Null shows "-".
    /// </summary>
    public string Money(decimal? value)
    {
        return value.HasValue
            ? value.Value.ToString("N2", CultureInfo.InvariantCulture)
            : "-";
    }
}
