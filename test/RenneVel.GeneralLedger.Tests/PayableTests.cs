/*
 * Tests supplier payables: an opening import from CSV posts against an offset account, payables
 * are then settled from a cash/bank entry or a payment instrument, and refused calls carry
 * messages and leave payables and journals as they were. Setup creates the payable and equity
 * accounts, maps the AccountsPayable role, adds a cash/bank entry and imports two payables, Acme
 * for 300 and Zeta for 50. The last tests cover receipt accounts with the revenue collections
 * report, and the settle permission.
 */
using System.Text.Json;

namespace RenneVel.GeneralLedger.Tests;

public class PayableTests
{
    private static async Task<JsonElement> Import(HttpClient client, string csv, string offsetAccountId, int status = 200)
    {
        // A null offset account is sent as an empty field, so the form still carries the key.
        using var form = new MultipartFormDataContent { { new StringContent(csv), "file", "payables.csv" }, { new StringContent(offsetAccountId ?? ""), "offsetAccountId" } };
        var response = await client.PostAsync("/api/general-ledger/payables/import-opening", form);
        var text = await response.Content.ReadAsStringAsync();
        // The response text is the assertion message, so a wrong status shows what the host
        // answered.
        Assert.True(status == (int)response.StatusCode, text);
        return JsonDocument.Parse(text).RootElement;
    }

    /// <summary>Accounts payable 2, opening equity 3 and a bank; two opening payables imported.</summary>
    private static async Task<(string Payable, string Bank, string Equity)> Setup(HttpClient client)
    {
        var payables = await client.Account("2", 2);
        var equity = await client.Account("3", 3);
        await client.Send(HttpMethod.Put, "/account-roles", new[] { new { name = "AccountsPayable", accountId = payables } });
        // The bank is a cash/bank record, not a chart account; settlements refer to it by this id.
        var bank = (await client.Post("/cash-bank", new { code = "BK1", arabicName = "بنك", englishName = "Bank" })).GetProperty("id").GetString();
        // Both rows post in a single journal against equity; the second test finds exactly one
        // journal after Setup.
        await Import(client, "supplier,document,date,amount\nAcme,INV-1,2026-01-10,300\nZeta,INV-2,2026-02-01,50\n", equity);
        return (payables, bank, equity);
    }

    [Fact]
    public async Task Opening_import_then_settling_from_a_bank_and_an_instrument_lowers_the_open_balance()
    {
        using var factory = new HostFactory();
        var client = factory.Client();
        var (payables, bank, _) = await Setup(client);
        var card = await client.Account("11", 1);
        var instrument = await client.Post("/payment-instruments", new { instrumentType = "Card", displayName = "Company card", handle = "1234", settlementAccountId = card, isActive = true });
        var instrumentId = instrument.GetProperty("id").GetString();
        // The PUT renames the instrument to Card, and the list check below reads the new name.
        await client.Send(HttpMethod.Put, $"/payment-instruments/{instrumentId}", new { displayName = "Card", handle = "1234", settlementAccountId = card, isActive = true });
        var list = await client.Get("/payables");
        // Taken by position, so the list is expected to put Acme first.
        var (acme, zeta) = (list[0].GetProperty("id").GetString(), list[1].GetProperty("id").GetString());

        await client.Post("/payables/settle", new { ids = new[] { acme }, amount = 100m, cashBankAccountId = bank });
        // Acme has 200 left after the first 100, plus Zeta's 50, so 250 settles both in full.
        await client.Post("/payables/settle", new { ids = new[] { acme, zeta }, amount = 250m, paymentInstrumentId = instrumentId });

        Assert.Equal(2, list.GetArrayLength());
        Assert.Equal("Card", (await client.Get("/payment-instruments"))[0].GetProperty("displayName").GetString());
        Assert.Equal(0, (await client.Get("/payables?outstandingOnly=true")).GetArrayLength());
        Assert.Equal(2, (await client.Get("/payables?status=3")).GetArrayLength());
        // The import credited 350 to payables, and the two settlements debit 100 and 250, so the
        // balance ends at 0.
        Assert.Equal(0m, (await client.Get($"/accounts/{payables}")).GetProperty("balance").GetDecimal());
        // Only the instrument settlement touches the card account, crediting it 250.
        Assert.Equal(-250m, (await client.Get($"/accounts/{card}")).GetProperty("balance").GetDecimal());
        // One journal for the import and one for each settlement.
        Assert.Equal(3, (await client.Get("/journals")).GetArrayLength());
        foreach (var page in new[] { "Payables", "PayablesOpeningImport", "PaymentInstruments", "PaymentInstruments/Create", $"PaymentInstruments/Edit?Id={instrumentId}", $"Payables/Settle?Id={acme}" })
        {
            Assert.Equal(200, (int)(await client.GetAsync("/GeneralLedger/" + page)).StatusCode);
        }
    }

    [Fact]
    public async Task Settling_more_than_the_open_balance_or_with_no_payer_and_a_bad_import_row_give_messages()
    {
        using var factory = new HostFactory();
        var client = factory.Client();
        var (_, bank, equity) = await Setup(client);
        var acme = (await client.Get("/payables"))[0].GetProperty("id").GetString();

        // 301 is more than Acme's open balance of 300.
        var over = await client.Post("/payables/settle", new { ids = new[] { acme }, amount = 301m, cashBankAccountId = bank }, 400);
        var noPayer = await client.Post("/payables/settle", new { ids = new[] { acme }, amount = 10m }, 400);
        // Rows are numbered by line in this file without a header, so the bad date on the second
        // line is reported as Row 2.
        var badRow = await Import(client, "Acme,INV-3,2026-01-10,300\nBeta,INV-4,not a date,20\n", equity, 400);
        var noOffset = await Import(client, "Acme,INV-3,2026-01-10,300\n", null, 400);

        Assert.Contains("more than the open balance", over.Message());
        Assert.Contains("Choose the cash/bank account or payment instrument", noPayer.Message());
        Assert.StartsWith("Row 2:", badRow.Message());
        Assert.Contains("Choose the account", noOffset.Message());
        // Both payables stay outstanding and only the Setup journal exists, so no refused call
        // saved anything, not even the valid first row of the failed import.
        Assert.Equal(2, (await client.Get("/payables?outstandingOnly=true")).GetArrayLength());
        Assert.Equal(1, (await client.Get("/journals")).GetArrayLength());
    }

    [Fact]
    public async Task Receipt_accounts_are_kept_and_revenue_collections_sums_their_receipts()
    {
        using var factory = new HostFactory();
        var client = factory.Client();
        // The till is a type 1 account and revenue a type 4 account.
        var (till, revenue) = (await client.Account("11", 1), await client.Account("4", 4));
        var receipt = await client.Post("/receipt-accounts", new { name = "Front desk", kind = "Cash", accountId = till, isActive = true });
        await client.Send(HttpMethod.Put, $"/receipt-accounts/{receipt.GetProperty("id").GetString()}", new { name = "Front desk till", kind = "Cash", accountId = till, isActive = true });
        var missing = await client.Post("/receipt-accounts", new { name = "", kind = "Cash", accountId = till }, 400);
        // Each pair posts a journal that debits the till and credits revenue; two fall in March
        // and one in April.
        foreach (var (date, amount) in new[] { ("2026-03-01", 40m), ("2026-03-05", 60m), ("2026-04-01", 70m) })
        {
            await client.Post("/opening-balance", new { date, lines = new object[] { new { accountId = till, debit = amount }, new { accountId = revenue, credit = amount } } });
        }

        var collections = await client.Get("/reports/revenue-collections?from=2026-03-01&to=2026-03-31");

        var row = Assert.Single(collections.EnumerateArray());
        // March holds 40 and 60, so there is one row under the renamed account, with a count of 2
        // and a total of 100; the April 70 falls outside the range.
        Assert.Equal(("Front desk till", 2, 100m), (row.GetProperty("name").GetString(), row.GetProperty("count").GetInt32(), row.GetProperty("total").GetDecimal()));
        Assert.Contains("needs a name", missing.Message());
        Assert.Equal(200, (int)(await client.GetAsync("/GeneralLedger/Reports/RevenueCollections")).StatusCode);
    }

    [Fact]
    public async Task A_user_without_the_settle_permission_is_refused()
    {
        // Only the Payables permission is granted, not the one for settling.
        using var factory = new HostFactory("GeneralLedger.Payables");
        var client = factory.Client();

        // The body has no ids, yet the answer is 403, so the permission check comes before
        // validation.
        await client.Post("/payables/settle", new { amount = 5m }, 403);
        Assert.Equal(403, (int)(await client.GetAsync("/GeneralLedger/Payables/Settle")).StatusCode);
    }
}
