/*
 * Maps the fixed asset category and fixed asset endpoints onto the ledger group. Categories are
 * open to any signed-in user. Everything under /fixed-assets first needs the FixedAssets default
 * permission set on that subgroup, and each write adds its own permission on top. Each lambda
 * forwards to the category or asset app service.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using RenneVel.GeneralLedger.FixedAssets;
using RenneVel.GeneralLedger.Permissions;

namespace RenneVel.GeneralLedger.Web.Api;

/// <summary>Edit and dispose post to their pages' handlers; the rest of the fixed asset screens call these.</summary>
public static partial class GeneralLedgerApi
{
    private static void MapFixedAssets(RouteGroupBuilder api)
    {
        // MaxResultCount of int.MaxValue turns the paged call into a full list, and only Items is
        // returned, so the total count is dropped. An absent activeOnly lists all categories.
        api.MapGet("/fixed-asset-categories", async (bool? activeOnly, IFixedAssetCategoriesAppService service) =>
            (await service.GetListAsync(new FixedAssetCategoryGetListInput { ActiveOnly = activeOnly ?? false, MaxResultCount = int.MaxValue })).Items);
        api.MapPost("/fixed-asset-categories", (FixedAssetCategoryDto input, IFixedAssetCategoriesAppService service) => service.CreateAsync(input))
            .RequireAuthorization(GeneralLedgerPermissions.FixedAssetCategories.Create);
        api.MapPut("/fixed-asset-categories/{id:guid}", (Guid id, FixedAssetCategoryDto input, IFixedAssetCategoriesAppService service) => service.UpdateAsync(id, input))
            .RequireAuthorization(GeneralLedgerPermissions.FixedAssetCategories.Edit);

        var assets = api.MapGroup("/fixed-assets").RequireAuthorization(GeneralLedgerPermissions.FixedAssets.Default);
        assets.MapGet("", ([AsParameters] FixedAssetFilterInput input, IFixedAssetsAppService service) => service.GetListAsync(input));
        // A null from GetAsync becomes a GeneralLedgerException, which the shared error filter
        // answers as a 400 with this message rather than a 200 with an empty body.
        assets.MapGet("/{id:guid}", async (Guid id, IFixedAssetsAppService service) => await service.GetAsync(id) ?? throw new GeneralLedgerException("The fixed asset does not exist."));
        assets.MapPost("", (FixedAssetCreateDto input, IFixedAssetsAppService service) => service.CreateAsync(input))
            .RequireAuthorization(GeneralLedgerPermissions.FixedAssets.Create);
        // With no date in the body, the run uses the server's local date.
        assets.MapPost("/run-depreciation", async (DepreciationRun input, IFixedAssetsAppService service) => new { amount = await service.RunDepreciationAsync(input.AsOf ?? DateTime.Today) })
            .RequireAuthorization(GeneralLedgerPermissions.FixedAssets.RunDepreciation);
        assets.MapPost("/import", async (IFormFile file, [FromForm] string offsetAccountId, IFixedAssetsAppService service) =>
            {
                // An offset account id that is missing or not a GUID goes to the service as null
                // instead of failing the request, and a missing file is read as empty text.
                return await service.ImportAsync(await ReadTextAsync(file), Guid.TryParse(offsetAccountId, out var id) ? id : null);
            })
            .RequireAuthorization(GeneralLedgerPermissions.FixedAssets.Import).DisableAntiforgery();
    }

    private record DepreciationRun(DateTime? AsOf);
}
