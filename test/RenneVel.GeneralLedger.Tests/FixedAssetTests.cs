/*
 * Exercises fixed assets end to end: an asset is bought from a bank account, depreciated, edited
 * and disposed through the Razor page handlers, and the resulting balances, journals and statuses
 * are checked; other tests cover the stop at zero net book value and the CSV import. Setup and
 * Asset create the accounts, the category and one asset through the JSON API, while PostPage
 * submits the page forms, which need the antiforgery token taken from an Edit page. Balance reads
 * one account balance by blocking on the async call.
 */
using System.Text.Json;
using System.Text.RegularExpressions;

namespace RenneVel.GeneralLedger.Tests;

public class FixedAssetTests
{
    /// <summary>Posts the asset's fields to the Edit or Dispose page handler with the token of its modal form, as its script does; the errors the page shows, if any.</summary>
    private static async Task<string> PostPage(HttpClient client, string page, string id, Dictionary<string, string> fields)
    {
        // The token always comes from the Edit page, also for Dispose posts; the client keeps the
        // antiforgery cookie set by this GET, and the POST needs that cookie together with the
        // token.
        var html = await client.GetStringAsync($"/GeneralLedger/FixedAssets/Edit?id={id}");
        // Set after the caller's fields, so the id and token replace any same-named entries the
        // caller passed.
        fields["ViewModel.Id"] = id;
        fields["__RequestVerificationToken"] = Regex.Match(html, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
        var response = await client.PostAsync("/GeneralLedger/FixedAssets/" + page, new FormUrlEncodedContent(fields));
        var text = await response.Content.ReadAsStringAsync();
        // A 204 means the handler accepted the form, and null is returned. Otherwise the text
        // inside each element whose tag contains gl-errors, with an optional ul and li in front of
        // it, is collected and joined with spaces.
        return (int)response.StatusCode == 204 ? null : string.Join(" ", Regex.Matches(text, "gl-errors[^>]*>(?:<ul>)?(?:<li>)?([^<]*)<").Select(m => m.Groups[1].Value)).Trim();
    }

    private static decimal Balance(HttpClient client, string account) =>
        client.Get($"/accounts/{account}").Result.GetProperty("balance").GetDecimal();

    /// <summary>Equipment, accumulated depreciation, depreciation expense and bank accounts, and a category of the given useful life.</summary>
    private static async Task<(string Category, string Equipment, string Accumulated, string Expense, string Bank)> Setup(HttpClient client, int usefulLifeMonths)
    {
        // Codes 15, 159 and 11 are created with type 1 and code 65 with type 5; the category code
        // EQ is the one the import CSV refers to.
        var (equipment, accumulated, expense, bank) = (await client.Account("15", 1), await client.Account("159", 1), await client.Account("65", 5), await client.Account("11", 1));
        var category = await client.Post("/fixed-asset-categories", new
        {
            code = "EQ", name = "Equipment", assetAccountId = equipment, accumulatedDepreciationAccountId = accumulated,
            depreciationExpenseAccountId = expense, usefulLifeMonths, isActive = true
        });
        return (category.GetProperty("id").GetString(), equipment, accumulated, expense, bank);
    }

    private static async Task<string> Asset(HttpClient client, string category, string bank, decimal cost) =>
        (await client.Post("/fixed-assets", new { assetNumber = "FA-1", name = "Printer", assetCategoryId = category, acquisitionDate = "2026-01-15", cost, paidFromAccountId = bank }))
            .GetProperty("id").GetString();

    [Fact]
    public async Task An_asset_is_bought_depreciated_edited_and_disposed_with_its_loss_booked()
    {
        using var factory = new HostFactory();
        var client = factory.Client();
        // The branch id is read from the Head office option on the trial balance page and sent as
        // the BranchId cookie on every later call of this client.
        var headOffice = Regex.Match(await client.GetStringAsync("/GeneralLedger/Reports/TrialBalance"), "<option value=\"([^\"]+)\">Head office<").Groups[1].Value;
        client.DefaultRequestHeaders.Add("Cookie", "BranchId=" + headOffice);
        var (category, equipment, accumulated, expense, bank) = await Setup(client, 10);
        var id = await Asset(client, category, bank, 1000m);

        // Runs through a second client that has no BranchId cookie, yet the journal check below
        // still expects head office. Cost 1000 over 10 months is 100 a month, so the expected 300
        // means three months are charged up to 20 April.
        var depreciation = await factory.Client().Post("/fixed-assets/run-depreciation", new { asOf = "2026-04-20" });
        var edited = await PostPage(client, "Edit", id, new() { ["ViewModel.Name"] = "Laser printer", ["ViewModel.SelectedAssetCategoryId"] = category });
        // An empty name fails model validation, so the page returns its form with the error
        // instead of 204.
        var noName = await PostPage(client, "Edit", id, new() { ["ViewModel.Name"] = "" });
        Dictionary<string, string> Disposal(string account) => new() { ["ViewModel.DisposalDate"] = "2026-05-01", ["ViewModel.Proceeds"] = "500", ["ViewModel.SelectedAccountId"] = account, ["ViewModel.Notes"] = "Sold" };
        // A disposal with no receiving account is refused; the valid disposal follows, and then a
        // repeat of it.
        var noAccount = await PostPage(client, "Dispose", id, Disposal(null));
        var disposed = await PostPage(client, "Dispose", id, Disposal(bank));
        var again = await PostPage(client, "Dispose", id, Disposal(bank));
        // Once the asset is disposed, its Dispose page redirects; AllowAutoRedirect is off in
        // HostFactory, so the 302 itself reaches the test.
        var disposePage = await client.GetAsync($"/GeneralLedger/FixedAssets/Dispose?id={id}");

        var asset = await client.Get($"/fixed-assets/{id}");
        Assert.Equal(300m, depreciation.GetProperty("amount").GetDecimal());
        Assert.Null(edited);
        Assert.Contains("Name field is required", noName);
        Assert.Equal("Choose the account that receives the proceeds.", noAccount);
        Assert.Null(disposed);
        Assert.Equal("The fixed asset FA-1 is already disposed.", again);
        Assert.Equal(302, (int)disposePage.StatusCode);
        // Status 2 after disposal; the net book value of 700 is the cost of 1000 less the 300 of
        // depreciation.
        Assert.Equal(("Laser printer", 2, 700m), (asset.GetProperty("name").GetString(), asset.GetProperty("status").GetInt32(), asset.GetProperty("netBookValue").GetDecimal()));
        // Disposal clears the 1000 of equipment and the -300 of accumulated depreciation. The
        // expense account holds the 300 of depreciation plus a 200 loss (700 book value less 500
        // proceeds). The bank paid 1000 and got 500 back, so it ends at -500.
        Assert.Equal((0m, 0m, 500m, -500m), (Balance(client, equipment), Balance(client, accumulated), Balance(client, expense), Balance(client, bank)));
        // ToDictionary throws if two journals share a source, so this also expects one journal per
        // source.
        var journals = (await client.Get("/journals")).EnumerateArray().ToDictionary(j => j.GetProperty("source").GetString());
        Assert.Equal(headOffice, journals["FixedAssetDepreciation"].GetProperty("branchId").GetString());
        Assert.Equal("Sold", journals["FixedAssetDisposal"].GetProperty("description").GetString());
        // Each listed page must render with 200 for a user who holds every permission.
        foreach (var page in new[] { "FixedAssets", "FixedAssets/Create", "FixedAssetCategories", "FixedAssetCategories/Create", $"FixedAssetCategories/Edit?Id={category}", "FixedAssetImport" })
        {
            Assert.Equal(200, (int)(await client.GetAsync("/GeneralLedger/" + page)).StatusCode);
        }
    }

    [Fact]
    public async Task Depreciation_stops_at_a_net_book_value_of_zero()
    {
        using var factory = new HostFactory();
        var client = factory.Client();
        var (category, _, accumulated, _, bank) = await Setup(client, 3);
        var id = await Asset(client, category, bank, 100m);

        // A cost of 100 over 3 months is fully charged by the end of 2026, so the first run posts
        // exactly 100 and no more.
        var first = await client.Post("/fixed-assets/run-depreciation", new { asOf = "2026-12-31" });
        // With the book value at zero the asset is no longer active, so the second run is refused;
        // status 3 and -100 of accumulated depreciation show that depreciation stopped.
        var second = await client.Post("/fixed-assets/run-depreciation", new { asOf = "2027-12-31" }, 400);

        Assert.Equal(100m, first.GetProperty("amount").GetDecimal());
        Assert.Contains("No active asset", second.Message());
        Assert.Equal(3, (await client.Get($"/fixed-assets/{id}")).GetProperty("status").GetInt32());
        Assert.Equal(-100m, Balance(client, accumulated));
    }

    [Fact]
    public async Task Import_creates_the_valid_rows_and_lists_the_others()
    {
        using var factory = new HostFactory();
        var client = factory.Client();
        var (_, equipment, _, _, bank) = await Setup(client, 12);
        using var form = new MultipartFormDataContent
        {
            { new StringContent("number,name,category,date,cost\nFA-1,Desk,EQ,2026-01-01,250\nFA-2,Chair,XX,2026-01-01,80\nFA-3,Lamp,EQ,2026-01-01,0\n"), "file", "assets.csv" },
            { new StringContent(bank), "offsetAccountId" }
        };

        var response = await client.PostAsync("/api/general-ledger/fixed-assets/import", form);
        var result = JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;

        Assert.Equal(1, result.GetProperty("created").GetInt32());
        Assert.Equal(["Row 3: the category XX does not exist.", "Row 4: The cost must be more than zero."], result.GetProperty("errors").EnumerateArray().Select(e => e.GetString()));
        // Only the 250 of FA-1 reaches the equipment account, paid from the bank given as
        // offsetAccountId.
        Assert.Equal(250m, Balance(client, equipment));
    }
}
