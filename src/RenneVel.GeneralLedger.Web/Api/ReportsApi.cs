/*
 * Maps the report endpoints under /reports on the ledger group, each behind its own permission and
 * forwarding to IReportsAppService. Most reports take the shared ReportQuery of date bounds and a
 * branch string. The trial balance adds a level, a zero-row switch and a row cap read from
 * settings. The doubtful claims provision is previewed with GET and posted with POST under the
 * same permission.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using RenneVel.GeneralLedger.Common;
using RenneVel.GeneralLedger.Permissions;
using RenneVel.GeneralLedger.Reports;
using Volo.Abp.Settings;

namespace RenneVel.GeneralLedger.Web.Api;

public static partial class GeneralLedgerApi
{
    private static void MapReports(RouteGroupBuilder api)
    {
        var reports = api.MapGroup("/reports");
        reports.MapGet("/trial-balance", async ([AsParameters] TrialBalanceQuery query, IReportsAppService service, ISettingProvider settings) =>
            {
                // A missing or non-numeric TrialBalanceMaxRows setting falls back to 50000. For
                // example, "abc" fails TryParse and gives 50000, while "2000" caps the report at
                // 2000 rows.
                var maxRows = int.TryParse(await settings.GetOrNullAsync(GeneralLedgerSettings.TrialBalanceMaxRows), out var parsed) ? parsed : 50000;
                return await service.GetTrialBalanceAsync(new TrialBalanceInput
                {
                    From = query.From, To = query.To, Branch = query.Branch, Level = query.Level, ShowZeroRows = query.ShowZeroRows ?? false, MaxRows = maxRows
                });
            })
            .RequireAuthorization(GeneralLedgerPermissions.Reports.TrialBalance);
        reports.MapGet("/balance-sheet", ([AsParameters] ReportQuery query, IReportsAppService service) => service.GetBalanceSheetAsync(query.ToInput()))
            .RequireAuthorization(GeneralLedgerPermissions.Reports.BalanceSheet);
        reports.MapGet("/profit-and-loss", ([AsParameters] ReportQuery query, IReportsAppService service) => service.GetProfitAndLossAsync(query.ToInput()))
            .RequireAuthorization(GeneralLedgerPermissions.Reports.ProfitAndLoss);
        reports.MapGet("/ar-aging", (DateTime? asOf, IReportsAppService service) => service.GetArAgingAsync(asOf))
            .RequireAuthorization(GeneralLedgerPermissions.Reports.ArAging);
        reports.MapGet("/bank-reconciliation", ([AsParameters] ReportQuery query, Guid? cashBankAccountId, IReportsAppService service) =>
                service.GetBankReconciliationAsync(cashBankAccountId, query.ToInput()))
            .RequireAuthorization(GeneralLedgerPermissions.Reports.BankReconciliation);
        reports.MapGet("/revenue-collections", ([AsParameters] ReportQuery query, IReportsAppService service) => service.GetRevenueCollectionsAsync(query.ToInput()))
            .RequireAuthorization(GeneralLedgerPermissions.Reports.Revenue);
        // [AsParameters] binds the preview's input from the query string, while the POST below
        // reads the same type from the JSON body.
        reports.MapGet("/doubtful-claims-provision", ([AsParameters] DoubtfulClaimsProvisionInput input, IReportsAppService service) =>
                service.GetDoubtfulClaimsProvisionAsync(input))
            .RequireAuthorization(GeneralLedgerPermissions.Provisions.PostDoubtfulClaims);
        reports.MapPost("/doubtful-claims-provision", async (DoubtfulClaimsProvisionInput input, IReportsAppService service) =>
                new { journalId = await service.PostDoubtfulClaimsProvisionAsync(input) })
            .RequireAuthorization(GeneralLedgerPermissions.Provisions.PostDoubtfulClaims);
    }

    /// <summary>
    /// Unlike LedgerQuery, this record passes From and To on without checking their order.
    /// </summary>
    private record ReportQuery(DateTime? From, DateTime? To, string Branch)
    {
        public ReportInput ToInput() => new() { From = From, To = To, Branch = Branch };
    }

    private record TrialBalanceQuery(DateTime? From, DateTime? To, string Branch, int? Level, bool? ShowZeroRows);
}
