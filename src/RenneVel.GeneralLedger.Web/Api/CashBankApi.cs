/*
 * Maps the cash and bank endpoints under /cash-bank on the ledger group, and each lambda forwards
 * to ICashBankAppService. Deposit and fund share TransferAsync and differ only by the string
 * passed as its second argument. The movement endpoints wrap the returned id as { journalId }.
 * Listing reconciliations needs only the group's sign-in rule, while settle, cash-out and
 * reconcile all require the Reconcile permission.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using RenneVel.GeneralLedger.CashBank;
using RenneVel.GeneralLedger.Permissions;

namespace RenneVel.GeneralLedger.Web.Api;

public static partial class GeneralLedgerApi
{
    private static void MapCashBank(RouteGroupBuilder api)
    {
        var cashBank = api.MapGroup("/cash-bank");
        cashBank.MapGet("", (string code, string arabicName, string englishName, ICashBankAppService service) => service.GetListAsync(code, arabicName, englishName));
        cashBank.MapPost("", (CashBankAccountDto input, ICashBankAppService service) => service.CreateAsync(input))
            .RequireAuthorization(GeneralLedgerPermissions.CashBank.Create);
        // The literal "Deposit" selects the transfer kind inside the service; /fund sends "Fund"
        // to the same method under a different permission.
        cashBank.MapPost("/deposit", async (CashBankMovementInput input, ICashBankAppService service) => new { journalId = await service.TransferAsync(input, "Deposit") })
            .RequireAuthorization(GeneralLedgerPermissions.CashBank.Deposit);
        cashBank.MapPost("/fund", async (CashBankMovementInput input, ICashBankAppService service) => new { journalId = await service.TransferAsync(input, "Fund") })
            .RequireAuthorization(GeneralLedgerPermissions.CashBank.Fund);
        cashBank.MapPost("/settle", async (CashBankMovementInput input, ICashBankAppService service) => new { journalId = await service.SettleCardBatchAsync(input) })
            .RequireAuthorization(GeneralLedgerPermissions.CashBank.Reconcile);
        cashBank.MapPost("/cash-out", async (CashBankMovementInput input, ICashBankAppService service) => new { journalId = await service.CashOutAsync(input) })
            .RequireAuthorization(GeneralLedgerPermissions.CashBank.Reconcile);
        cashBank.MapGet("/reconciliations", (ICashBankAppService service) => service.GetReconciliationsAsync());
        cashBank.MapPost("/reconciliations", (CashBankReconcileInput input, ICashBankAppService service) => service.ReconcileAsync(input))
            .RequireAuthorization(GeneralLedgerPermissions.CashBank.Reconcile);
    }
}
