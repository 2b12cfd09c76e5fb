using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using RenneVel.GeneralLedger.ChartOfAccountsImport;
using RenneVel.GeneralLedger.Permissions;

namespace RenneVel.GeneralLedger.Web.Api;

/// <summary>The chart of accounts import, at the urls its page names; the file and the page's options come as a form.</summary>
public static partial class GeneralLedgerApi
{
    private const string XlsxType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";

    private static void MapChartOfAccountsImport(RouteGroupBuilder import)
    {
        import.RequireAuthorization(GeneralLedgerPermissions.ChartOfAccounts.Import).DisableAntiforgery();
        import.MapPost("/Validate", async ([FromForm] CoaImportForm form, IChartOfAccountsImportAppService service) => await service.ValidateAsync(form.ToInput()));
        import.MapPost("/Import", async ([FromForm] CoaImportForm form, IChartOfAccountsImportAppService service) => await service.ImportAsync(form.ToInput()));
        import.MapPost("/CloseParked", async ([FromForm] CoaImportForm form, IChartOfAccountsImportAppService service) => new { closed = await service.CloseParkedAsync(form.ToInput()) });
        import.MapGet("/Template", async (IChartOfAccountsImportAppService service) => Results.File(await service.GetTemplateAsync(false), XlsxType, "chart-of-accounts-template.xlsx"));
        // The present chart in the import's format: the import page's setup link and the chart of accounts' export button.
        foreach (var url in new[] { "/TemplateSetup", "/Export" })
        {
            import.MapGet(url, async (IChartOfAccountsImportAppService service) => Results.File(await service.GetTemplateAsync(true), XlsxType, "chart-of-accounts.xlsx"));
        }
    }

    private class CoaImportForm
    {
        public IFormFile File { get; set; }
        public string ContraCodes { get; set; }
        public bool ParkUnmapped { get; set; }
        /// <summary>The root mappings as JSON: [{ code, type, nature }].</summary>
        public string Roots { get; set; }

        public CoaImportInput ToInput() => new()
        {
            File = File?.OpenReadStream(), ContraCodes = ContraCodes, ParkUnmapped = ParkUnmapped,
            Roots = string.IsNullOrEmpty(Roots) ? [] : JsonSerializer.Deserialize<List<CoaRootMapping>>(Roots, JsonSerializerOptions.Web)
        };
    }
}
