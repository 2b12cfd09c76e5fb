/*
 * xUnit tests of the chart-of-accounts import, which takes an Excel workbook in a multipart form
 * and is first validated, then imported. Send builds the workbook with ClosedXML from a header row
 * plus the given rows and posts it with fixed form fields. Chart reads the accounts list into a
 * dictionary keyed by code. One test validates, imports and validates again, checking counts, the
 * moved account, parents, natures and the role mapping. The other checks that a duplicate code, a
 * missing parent and an unmapped account block the import, and that unmapped accounts can be
 * parked and closed.
 */
using System.Text.Json;
using ClosedXML.Excel;

namespace RenneVel.GeneralLedger.Tests;

public class ChartOfAccountsImportTests
{
    /// <summary>Posts a workbook of the rows (Code, Name, ParentCode, Type, PreviousCode, Role) to the page's url.</summary>
    private static async Task<(int Status, JsonElement Body)> Send(HttpClient client, string action, string[][] rows, bool parkUnmapped = false)
    {
        using var workbook = new XLWorkbook();
        var sheet = workbook.AddWorksheet("Accounts");
        // The header goes first, so data row i lands on sheet row i + 2; the import's messages
        // count rows this way, as the "Row 3" given for the second data row in the other test
        // shows.
        string[][] all = [["Code", "Name", "ParentCode", "Type", "PreviousCode", "Role"], .. rows];
        for (var r = 0; r < all.Length; r++)
        {
            for (var c = 0; c < all[r].Length; c++)
            {
                // ClosedXML counts rows and columns from 1.
                sheet.Cell(r + 1, c + 1).Value = all[r][c];
            }
        }
        using var stream = new MemoryStream();
        workbook.SaveAs(stream);
        // Every call sends the same extra fields: contraCodes of 41 and a roots list giving code 4
        // the type 4. The first test's rows leave the types of 4 and 41 empty, and after the
        // import 41 has type 4 with nature Debit while 4 has nature Credit.
        using var form = new MultipartFormDataContent
        {
            { new ByteArrayContent(stream.ToArray()), "file", "accounts.xlsx" }, { new StringContent(parkUnmapped.ToString()), "parkUnmapped" }, { new StringContent("41"), "contraCodes" },
            { new StringContent("""[{"code":"4","type":4}]"""), "roots" }
        };
        // This route is not under Api's /api/general-ledger prefix, so the form is posted here
        // directly rather than through Api.Send.
        var response = await client.PostAsync("/api/generalledger/ChartOfAccountsImport/" + action, form);
        // The body is read whatever the status, so a 400 reply can be checked too; an empty body
        // would make JsonDocument.Parse throw.
        return ((int)response.StatusCode, JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement);
    }

    private static async Task<Dictionary<string, JsonElement>> Chart(HttpClient client) =>
        (await client.Get("/accounts")).GetProperty("items").EnumerateArray().ToDictionary(a => a.GetProperty("code").GetString());

    [Fact]
    public async Task Validate_then_import_creates_the_accounts_under_their_parents_and_moves_an_account()
    {
        using var factory = new HostFactory();
        var client = factory.Client();
        var cash = await client.Account("11", 1);
        // Row 101 names 11 as its previous code, so the existing account is moved and renamed
        // rather than a second one made.
        string[][] rows = [["1", "Assets", "", "1", "", ""], ["10", "Current assets", "1", "1", "", ""], ["101", "Cash", "10", "Asset", "11", "CashAndBank"],
            ["4", "Revenue", "", "", "", ""], ["41", "Sales", "4", "", "", ""]];

        var (_, preview) = await Send(client, "Validate", rows);
        var before = await Chart(client);
        var (status, _) = await Send(client, "Import", rows);
        var chart = await Chart(client);
        var (_, again) = await Send(client, "Validate", rows);
        await client.Send(HttpMethod.Put, "/accounts/" + chart["4"].GetProperty("id").GetString(), new { code = "4", name = "Revenue", type = 5 });
        await client.Send(HttpMethod.Put, "/accounts/" + chart["41"].GetProperty("id").GetString(), new { code = "41", name = "Returns", type = 4, parentId = chart["4"].GetProperty("id").GetString() });
        var edited = await Chart(client);

        Assert.True(preview.GetProperty("ready").GetBoolean());
        // Of the five rows, 1, 10, 4 and 41 are new and 101 updates the existing account 11,
        // giving 4 and 1.
        Assert.Equal((4, 1), (preview.GetProperty("willCreate").GetInt32(), preview.GetProperty("willUpdate").GetInt32()));
        Assert.Equal("11", preview.GetProperty("relocations")[0].GetProperty("previousCode").GetString());
        Assert.Equal("Change", preview.GetProperty("roles")[0].GetProperty("severity").GetString());
        // Validate changed nothing: the chart still holds only the account 11.
        Assert.Single(before);
        Assert.Equal(200, status);
        // The account 101 kept the id that account 11 was given.
        Assert.Equal(cash, chart["101"].GetProperty("id").GetString());
        Assert.Equal(chart["10"].GetProperty("id").GetString(), chart["101"].GetProperty("parentId").GetString());
        Assert.Equal(chart["4"].GetProperty("id").GetString(), chart["41"].GetProperty("parentId").GetString());
        Assert.Equal(4, chart["41"].GetProperty("type").GetInt32());
        Assert.Equal(("Debit", "Credit", "Debit"), (chart["41"].GetProperty("nature").GetString(), chart["4"].GetProperty("nature").GetString(), chart["101"].GetProperty("nature").GetString()));
        // After the edits through the accounts endpoint, 4 has type 5 and 41 type 4 under it, and
        // both read Debit, whereas 4 read Credit after the import.
        Assert.Equal(("Debit", "Debit"), (edited["4"].GetProperty("nature").GetString(), edited["41"].GetProperty("nature").GetString()));
        Assert.True(again.GetProperty("ready").GetBoolean());
        // The same file, validated again, finds all five accounts already in place.
        Assert.Equal(5, again.GetProperty("willKeep").GetInt32());
        // The Role column of row 101 gave the CashAndBank role to the moved account.
        Assert.Equal(cash, (await client.Get("/account-roles")).EnumerateArray().Single(r => r.GetProperty("name").GetString() == "CashAndBank").GetProperty("accountId").GetString());
        Assert.Equal(200, (int)(await client.GetAsync("/GeneralLedger/ChartOfAccountsImport")).StatusCode);
    }

    [Fact]
    public async Task A_duplicate_code_a_missing_parent_and_an_unmapped_account_block_the_import()
    {
        using var factory = new HostFactory();
        var client = factory.Client();
        // This account 9 is named by no row, neither by code nor by previous code.
        await client.Account("9", 1);
        // The code 1 appears twice, and the parent 7 of row 12 is not in the file or the chart.
        string[][] rows = [["1", "Assets", "", "1", "", ""], ["1", "Again", "", "1", "", ""], ["12", "Bank", "7", "1", "", ""]];

        var (_, preview) = await Send(client, "Validate", rows);
        var (status, refused) = await Send(client, "Import", rows);
        var (_, parked) = await Send(client, "Validate", [["1", "Assets", "", "1", "", ""]], parkUnmapped: true);
        var (_, closed) = await Send(client, "CloseParked", [["1", "Assets", "", "1", "", ""]]);

        Assert.Equal(["The code 1 appears more than once.", "The parent 7 does not exist.", "The account 9 is not in the file; map it by its code or previous code, or park unmapped accounts."],
            preview.GetProperty("issues").EnumerateArray().Select(i => i.GetProperty("message").GetString()));
        // The refused import answers 400.
        Assert.Equal(400, status);
        Assert.Contains("Row 3: The code 1 appears more than once.", refused.Message());
        // The refused import created nothing; the chart still holds only the account 9.
        Assert.Equal(["9"], (await Chart(client)).Keys);
        // With parkUnmapped set, the account 9 is listed under parked.
        Assert.Equal("9", Assert.Single(parked.GetProperty("parked").EnumerateArray()).GetProperty("code").GetString());
        // CloseParked is sent without parkUnmapped and reports one account closed.
        Assert.Equal(1, closed.GetProperty("closed").GetInt32());
    }
}
