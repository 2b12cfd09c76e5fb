/*
 * Maps the opening balance batch workflow under /opening-balance-batches, where every endpoint
 * first needs the batches default permission set on the subgroup. Batches are listed and read;
 * they are created by upload, zeroing or patient reconciliation, then moved on by approve, post
 * and reverse. Each of those steps requires its own permission, and the lambdas return the
 * service's results unchanged.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using RenneVel.GeneralLedger.OpeningBalance;
using RenneVel.GeneralLedger.Permissions;

namespace RenneVel.GeneralLedger.Web.Api;

/// <summary>The batch calls answer their result as it is: <c>isSuccess</c>, <c>value</c> and <c>errors[].message</c>.</summary>
public static partial class GeneralLedgerApi
{
    private static void MapOpeningBalanceBatches(RouteGroupBuilder api)
    {
        var batches = api.MapGroup("/opening-balance-batches").RequireAuthorization(GeneralLedgerPermissions.OpeningBalanceBatches.Default);
        batches.MapGet("", (OpeningBalanceBatchKind? kind, OpeningBalanceBatchStatus? status, IOpeningBalanceBatchAppService service) => service.GetListAsync(kind, status));
        batches.MapGet("/{id:guid}", (Guid id, IOpeningBalanceBatchAppService service) => service.GetAsync(id));
        batches.MapGet("/patient-ledger", (DateTime cutoffDate, IOpeningBalanceBatchAppService service) => service.GetLedgerPatientBalanceAsync(cutoffDate));
        // The upload arrives as a multipart form, so antiforgery is switched off here. asOfDate
        // and postingDate are non-nullable, so a form lacking either fails binding before the
        // handler runs.
        batches.MapPost("/upload", async (IFormFile file, [FromForm] DateTime asOfDate, [FromForm] DateTime postingDate, [FromForm] string roundingRole,
                [FromForm] string description, IOpeningBalanceBatchAppService service) =>
            {
                return await service.UploadAsync(new OpeningBalanceUploadInput
                {
                    FileName = file?.FileName, Content = await ReadTextAsync(file), AsOfDate = asOfDate, PostingDate = postingDate, RoundingRole = roundingRole, Description = description
                });
            })
            .RequireAuthorization(GeneralLedgerPermissions.OpeningBalanceBatches.Create).DisableAntiforgery();
        batches.MapPost("/zeroing", (OpeningBalanceZeroingInput input, IOpeningBalanceBatchAppService service) => service.CreateZeroingAsync(input))
            .RequireAuthorization(GeneralLedgerPermissions.OpeningBalanceBatches.Create);
        // Passing two policy names requires both, so this call needs Create and Update together.
        batches.MapPost("/patient-reconciliation", (PatientReconciliationInput input, IOpeningBalanceBatchAppService service) => service.CreatePatientReconciliationAsync(input))
            .RequireAuthorization(GeneralLedgerPermissions.OpeningBalanceBatches.Create, GeneralLedgerPermissions.OpeningBalanceBatches.Update);
        batches.MapPost("/{id:guid}/approve", (Guid id, IOpeningBalanceBatchAppService service) => service.ApproveAsync(id))
            .RequireAuthorization(GeneralLedgerPermissions.OpeningBalanceBatches.Approve);
        batches.MapPost("/{id:guid}/post", (Guid id, IOpeningBalanceBatchAppService service) => service.PostAsync(id))
            .RequireAuthorization(GeneralLedgerPermissions.OpeningBalanceBatches.Post);
        // A body without a date passes null straight through; no default date is filled in here.
        batches.MapPost("/{id:guid}/reverse", (Guid id, ReverseInput input, IOpeningBalanceBatchAppService service) => service.ReverseAsync(id, input.Date))
            .RequireAuthorization(GeneralLedgerPermissions.OpeningBalanceBatches.Reverse);
    }

    private record ReverseInput(DateTime? Date);
}
