/*
 * Entry point for the ledger's HTTP API. MapGeneralLedgerApi builds the /api/general-ledger group,
 * requires a signed-in user on it and attaches HandleErrorsAsync, then lets each partial Map
 * method add its endpoints to that group. The chart-of-accounts import gets its own group with a
 * differently spelled prefix. ReadTextAsync and Posted are helpers shared by handlers in the other
 * files, and the query records turn nullable query values into service inputs.
 */
using AbpExt.BranchAuthority.Abstractions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using RenneVel.GeneralLedger.Accounts;
using RenneVel.GeneralLedger.Journals;
using RenneVel.GeneralLedger.Permissions;
using RenneVel.GeneralLedger.Settings;
using Volo.Abp.Authorization;
using Volo.Abp.Settings;

namespace RenneVel.GeneralLedger.Web.Api;

/// <summary>
/// The HTTP API the page scripts call, under /api/general-ledger: each endpoint hands on to an app
/// service; a write requires its permission (403 without it); a broken rule answers 400 with its message.
/// </summary>
public static partial class GeneralLedgerApi
{
    public static void MapGeneralLedgerApi(this IEndpointRouteBuilder endpoints)
    {
        // RequireAuthorization with no policy only demands authentication. Per-endpoint
        // permissions stack on top, so a request must pass both.
        var api = endpoints.MapGroup("/api/general-ledger").RequireAuthorization().AddEndpointFilter(HandleErrorsAsync);
        // Built from endpoints rather than from api, this group inherits neither the prefix nor
        // the sign-in rule; MapChartOfAccountsImport puts the Import permission on it instead.
        MapChartOfAccountsImport(endpoints.MapGroup("/api/generalledger/ChartOfAccountsImport").AddEndpointFilter(HandleErrorsAsync));
        MapLedger(api);
        MapExpenses(api);
        MapCashBank(api);
        MapReports(api);
        MapPayables(api);
        MapFixedAssets(api);
        MapOpeningBalanceBatches(api);
    }

    /// <summary>
    /// Only these two exception types are translated, and anything else propagates to the host.
    /// Both answer the shape { error: { message } }; for example, a LedgerQuery whose From is after
    /// To returns 400 with "The start date is after the end date."
    /// </summary>
    private static async ValueTask<object> HandleErrorsAsync(EndpointFilterInvocationContext context, EndpointFilterDelegate next)
    {
        try
        {
            return await next(context);
        }
        catch (GeneralLedgerException e)
        {
            return Results.BadRequest(new { error = new { message = e.Message } });
        }
        catch (AbpAuthorizationException e)
        {
            // A permission check failing inside an app service becomes a JSON 403 carrying the
            // message, instead of the framework's default forbid response.
            return Results.Json(new { error = new { message = e.Message } }, statusCode: 403);
        }
    }

    /// <summary>The text of an uploaded file; empty when none came.</summary>
    internal static async Task<string> ReadTextAsync(IFormFile file)
    {
        // With no upload, the reader reads from Stream.Null and yields an empty string instead of
        // throwing on a null stream.
        using var reader = new StreamReader(file?.OpenReadStream() ?? Stream.Null);
        return await reader.ReadToEndAsync();
    }

    /// <summary>The message a failed posting gives, as a 400; otherwise the journal's id.</summary>
    internal static IResult Posted(PostingResult result) =>
        result.IsSuccess ? Results.Ok(new { journalId = result.JournalId }) : Results.BadRequest(new { error = new { message = result.Message } });

    private static void MapLedger(RouteGroupBuilder api)
    {
        api.MapGet("/accounts", async ([AsParameters] AccountQuery query, IAccountsAppService service, ISettingProvider settings) =>
        {
            // Missing paging values default to every row from the start, and a missing active
            // filter means all accounts.
            var result = await service.GetListAsync(new GetAccountListRequestInput
            {
                ActiveFilter = query.ActiveFilter ?? AccountActiveFilter.All, OnlyLeaf = query.OnlyLeaf ?? false, Filter = query.Filter,
                MaxResultCount = query.MaxResultCount ?? int.MaxValue, SkipCount = query.SkipCount ?? 0
            });
            // The chart type setting is returned alongside the accounts and is null when the
            // setting has no value.
            return new { result.TotalCount, result.Items, chartOfAccountsType = await settings.GetOrNullAsync(GlSettingNames.ChartOfAccounts.ChartOfAccountsType) };
        });
        api.MapGet("/accounts/{id:guid}", (Guid id, IAccountsAppService service) => service.GetAsync(id));
        api.MapPost("/accounts", (CreateUpdateAccountDto input, IAccountsAppService service) => service.CreateAsync(input))
            .RequireAuthorization(GeneralLedgerPermissions.ChartOfAccounts.Create);
        api.MapPut("/accounts/{id:guid}", (Guid id, CreateUpdateAccountDto input, IAccountsAppService service) => service.UpdateAsync(id, input))
            .RequireAuthorization(GeneralLedgerPermissions.ChartOfAccounts.Edit);
        api.MapDelete("/accounts/{id:guid}", (Guid id, IAccountsAppService service) => service.DeleteAsync(id))
            .RequireAuthorization(GeneralLedgerPermissions.ChartOfAccounts.Delete);

        api.MapGet("/account-roles", (IAccountRolesAppService service) => service.GetListAsync());
        api.MapPut("/account-roles", (List<AccountRoleDto> roles, IAccountRolesAppService service) => service.UpdateAsync(roles))
            .RequireAuthorization(GeneralLedgerPermissions.ChartOfAccounts.Edit);

        api.MapGet("/journals", ([AsParameters] LedgerQuery query, IJournalsAppService service) => service.GetListAsync(query.ToInput()))
            .RequireAuthorization(GeneralLedgerPermissions.Journals.Default);
        api.MapGet("/ledger-transactions", ([AsParameters] LedgerQuery query, IJournalsAppService service) => service.GetLinesAsync(query.ToInput()))
            .RequireAuthorization(GeneralLedgerPermissions.LedgerTransactions.Default);
        api.MapPost("/opening-balance", async (JournalInput input, IJournalPostingService posting, ICurrentAuthorityBranch branch) =>
            {
                input.BranchId ??= branch.Id;
                // Source is forced to OpeningBalance whatever the body says, while the branch and
                // reference are filled in only when missing.
                input.Source = "OpeningBalance";
                input.Reference ??= "Opening balance";
                // A failed posting comes back as a result, not an exception, so the error filter
                // never sees it; Posted turns it into the 400 itself.
                return Posted(await posting.PostAsync(input));
            })
            .RequireAuthorization(GeneralLedgerPermissions.OpeningBalances.Post);
    }

    private record AccountQuery(AccountActiveFilter? ActiveFilter, bool? OnlyLeaf, string Filter, int? MaxResultCount, int? SkipCount);

    private record LedgerQuery(DateTime? From, DateTime? To, Guid? AccountId, Guid? BranchId)
    {
        public LedgerFilterInput ToInput()
        {
            // A lifted comparison on nullable dates is false when either bound is missing, so
            // open-ended ranges pass and only two bounds in the wrong order throw.
            if (From > To)
            {
                throw new GeneralLedgerException("The start date is after the end date.");
            }
            return new LedgerFilterInput { From = From, To = To, AccountId = AccountId, BranchId = BranchId };
        }
    }
}
