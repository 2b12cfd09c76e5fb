/*
 * Maps the payables, payment instrument and receipt account endpoints onto the ledger group.
 * Reading, settling and importing payables each need a payables permission. The instrument and
 * receipt account lists need only a signed-in user, while their writes need Create or Edit.
 * Settlement answers { journalId } and the opening import answers { imported }.
 */
using AbpExt.BranchAuthority.Abstractions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using RenneVel.GeneralLedger.Payables;
using RenneVel.GeneralLedger.Permissions;

namespace RenneVel.GeneralLedger.Web.Api;

public static partial class GeneralLedgerApi
{
    private static void MapPayables(RouteGroupBuilder api)
    {
        // OutstandingOnly defaults to false, so leaving it out lists payables without regard to
        // what is still open. Status and the date bounds pass through as null when absent.
        api.MapGet("/payables", ([AsParameters] PayableQuery query, IPayablesAppService service) =>
                service.GetListAsync(new PayableFilterInput { Status = query.Status, From = query.From, To = query.To, OutstandingOnly = query.OutstandingOnly ?? false }))
            .RequireAuthorization(GeneralLedgerPermissions.Payables.Default);
        api.MapPost("/payables/settle", async (PayableSettleInput input, IPayablesAppService service) => new { journalId = await service.SettleAsync(input) })
            .RequireAuthorization(GeneralLedgerPermissions.Payables.Settle);
        api.MapPost("/payables/import-opening", async (IFormFile file, [FromForm] string offsetAccountId, IPayablesAppService service, ICurrentAuthorityBranch branch) =>
            {
                // Unlike expense creation, the branch here is always the current authority branch,
                // and the request cannot name another. An empty or malformed offset account id
                // becomes null.
                return new { imported = await service.ImportOpeningAsync(await ReadTextAsync(file), Guid.TryParse(offsetAccountId, out var id) ? id : null, branch.Id) };
            })
            .RequireAuthorization(GeneralLedgerPermissions.Payables.ImportOpening).DisableAntiforgery();

        api.MapGet("/payment-instruments", (IPaymentInstrumentsAppService service) => service.GetListAsync());
        // Instruments and receipt accounts bind straight to their entity types rather than to
        // separate input DTOs.
        api.MapPost("/payment-instruments", (PaymentInstrument input, IPaymentInstrumentsAppService service) => service.CreateAsync(input))
            .RequireAuthorization(GeneralLedgerPermissions.PaymentInstruments.Create);
        api.MapPut("/payment-instruments/{id:guid}", (Guid id, PaymentInstrument input, IPaymentInstrumentsAppService service) => service.UpdateAsync(id, input))
            .RequireAuthorization(GeneralLedgerPermissions.PaymentInstruments.Edit);

        api.MapGet("/receipt-accounts", (IReceiptAccountsAppService service) => service.GetListAsync());
        api.MapPost("/receipt-accounts", (ReceiptAccount input, IReceiptAccountsAppService service) => service.CreateAsync(input))
            .RequireAuthorization(GeneralLedgerPermissions.ReceiptAccounts.Create);
        api.MapPut("/receipt-accounts/{id:guid}", (Guid id, ReceiptAccount input, IReceiptAccountsAppService service) => service.UpdateAsync(id, input))
            .RequireAuthorization(GeneralLedgerPermissions.ReceiptAccounts.Edit);
    }

    private record PayableQuery(PayableStatus? Status, DateTime? From, DateTime? To, bool? OutstandingOnly);
}
