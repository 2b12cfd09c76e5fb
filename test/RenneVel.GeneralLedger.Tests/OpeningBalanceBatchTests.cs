/*
 * Tests opening balance batches. An uploaded CSV trial balance, a patient reconciliation and a
 * zeroing each create a batch that is posted later. The checks cover preview, posting only once,
 * approval, reversal, and the rounding difference that goes to the OpeningBalanceEquity role.
 * Upload sends the CSV as a multipart form with fixed as-of and posting dates, and Error turns the
 * returned result object into null on success or its joined error messages. Accounts creates four
 * accounts and maps the two roles the batches post to.
 */
using System.Text.Json;

namespace RenneVel.GeneralLedger.Tests;

public class OpeningBalanceBatchTests
{
    private const string Batches = "/opening-balance-batches";

    private static async Task<JsonElement> Upload(HttpClient client, string csv)
    {
        using var form = new MultipartFormDataContent
        {
            { new StringContent(csv), "file", "tb.csv" }, { new StringContent("2025-12-31"), "asOfDate" }, { new StringContent("2026-01-01"), "postingDate" },
            { new StringContent("OpeningBalanceEquity"), "roundingRole" }
        };
        // The upload goes to the /api/general-ledger route as multipart form data, while the other
        // calls use the JSON helpers.
        var response = await client.PostAsync("/api/general-ledger" + Batches + "/upload", form);
        return JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
    }

    /// <summary>
    /// Null means success; otherwise the message of every error, joined with spaces.
    /// </summary>
    private static string Error(JsonElement result) =>
        result.GetProperty("isSuccess").GetBoolean() ? null : string.Join(" ", result.GetProperty("errors").EnumerateArray().Select(e => e.GetProperty("message").GetString()));

    private static decimal Balance(HttpClient client, string account) => client.Get($"/accounts/{account}").Result.GetProperty("balance").GetDecimal();

    /// <summary>Cash 11, receivables 12, equity 3 and the opening balance equity role on 39.</summary>
    private static async Task<(string Cash, string Receivable, string Equity, string Clearing)> Accounts(HttpClient client)
    {
        var accounts = (await client.Account("11", 1), await client.Account("12", 1), await client.Account("3", 3), await client.Account("39", 3));
        // Account 39 takes the OpeningBalanceEquity role, where the rounding and zeroing
        // differences land in these tests; account 12 takes AccountsReceivable.
        await client.Send(HttpMethod.Put, "/account-roles", new[] { new { name = "OpeningBalanceEquity", accountId = accounts.Item4 }, new { name = "AccountsReceivable", accountId = accounts.Item2 } });
        return accounts;
    }

    [Fact]
    public async Task An_uploaded_trial_balance_is_previewed_posted_once_and_reversed()
    {
        using var factory = new HostFactory();
        var client = factory.Client();
        var (cash, _, equity, clearing) = await Accounts(client);

        // Debits of 1000.40 against credits of 1000 leave 0.40, which the batch adds as a third
        // line on the rounding role.
        var upload = await Upload(client, "code,debit,credit\n11,1000.40,\n3,,1000\n");
        var id = upload.GetProperty("value").GetString();
        var detail = (await client.Get($"{Batches}/{id}")).GetProperty("value");
        var posted = await client.Post($"{Batches}/{id}/post", null);
        // A posted batch is no longer a draft, so a second post is refused and nothing is posted
        // twice.
        var again = await client.Post($"{Batches}/{id}/post", null);
        // Balances are taken before the reversal: cash at 1000.40, equity at -1000, and the role
        // account at -0.40, the credit that balances the rounding.
        var balances = (Balance(client, cash), Balance(client, equity), Balance(client, clearing));
        // The reversal is dated 2026-02-01, after the posting date, and brings cash and equity
        // back to zero.
        var reversed = await client.Post($"{Batches}/{id}/reverse", new { date = "2026-02-01" });

        Assert.True(detail.GetProperty("canPost").GetBoolean());
        Assert.Equal(3, detail.GetProperty("lines").GetArrayLength());
        Assert.Equal(0.40m, detail.GetProperty("batch").GetProperty("clearingAmount").GetDecimal());
        Assert.Null(Error(posted));
        Assert.Equal("Only a draft batch can be posted.", Error(again));
        Assert.Equal((1000.40m, -1000m, -0.40m), balances);
        Assert.Null(Error(reversed));
        Assert.Equal((0m, 0m), (Balance(client, cash), Balance(client, equity)));
        // status=3 filters the list, and its first batch must have that status once reversed.
        Assert.Equal(3, (await client.Get($"{Batches}?status=3"))[0].GetProperty("status").GetInt32());
        // The empty entry checks the index page itself; the others are its modal pages, two of
        // them opened for this batch.
        foreach (var page in new[] { "", "/UploadModal", "/ZeroingModal", "/PatientReconciliationModal", $"/PreviewModal?Id={id}", $"/ReverseModal?Id={id}" })
        {
            Assert.Equal(200, (int)(await client.GetAsync("/GeneralLedger/OpeningBalanceBatches" + page)).StatusCode);
        }
    }

    [Fact]
    public async Task An_unbalanced_batch_and_an_unapproved_reconciliation_are_not_posted()
    {
        using var factory = new HostFactory();
        var client = factory.Client();
        var (cash, receivable, equity, _) = await Accounts(client);
        // The receivable starts at 300, posted before the cutoff.
        await client.Post("/opening-balance", new { date = "2025-12-01", lines = new object[] { new { accountId = receivable, debit = 300m }, new { accountId = equity, credit = 300m } } });

        // This CSV has no header row. 500 against 400 differs by 100, which, unlike the 0.40
        // above, is not absorbed, so the post is refused.
        var unbalanced = (await Upload(client, "11,500,\n3,,400\n")).GetProperty("value").GetString();
        var unbalancedPost = await client.Post($"{Batches}/{unbalanced}/post", null);
        var reconciliation = await client.Post($"{Batches}/patient-reconciliation",
            new { cutoffDate = "2025-12-31", postingDate = "2026-01-01", clientPatientRemainder = 380m, clientPatientAdvance = 30m, role = "OpeningBalanceEquity" });
        var id = reconciliation.GetProperty("value").GetString();
        // A reconciliation batch must be approved before it can be posted.
        var unapproved = await client.Post($"{Batches}/{id}/post", null);
        var approved = await client.Post($"{Batches}/{id}/approve", null);
        var posted = await client.Post($"{Batches}/{id}/post", null);

        Assert.Equal("Debits and credits differ by 100.00.", Error(unbalancedPost));
        Assert.Equal("The batch must be approved before it is posted.", Error(unapproved));
        Assert.Null(Error(approved));
        Assert.Null(Error(posted));
        // The receivable ends at 350, which equals the 380 remainder less the 30 advance, up from
        // the 300 posted before.
        Assert.Equal(350m, Balance(client, receivable));
        Assert.Equal(0m, Balance(client, cash));
    }

    [Fact]
    public async Task Zeroing_brings_the_chosen_accounts_to_zero()
    {
        using var factory = new HostFactory();
        var client = factory.Client();
        var (cash, _, equity, clearing) = await Accounts(client);
        await client.Post("/opening-balance", new { date = "2025-06-01", lines = new object[] { new { accountId = cash, debit = 75m }, new { accountId = equity, credit = 75m } } });

        // Zeroing cash as of the cutoff creates a batch that still has to be posted.
        var zeroing = await client.Post($"{Batches}/zeroing", new { cutoffDate = "2025-12-31", accountIds = new[] { cash }, role = "OpeningBalanceEquity" });
        await client.Post($"{Batches}/{zeroing.GetProperty("value").GetString()}/post", null);
        // Cash is already at zero after the posting, so no batch is created and an error comes
        // back.
        var none = await client.Post($"{Batches}/zeroing", new { cutoffDate = "2025-12-31", accountIds = new[] { cash }, role = "OpeningBalanceEquity" });

        // Cash drops from 75 to 0 and the role account takes the 75 as a debit.
        Assert.Equal((0m, 75m), (Balance(client, cash), Balance(client, clearing)));
        Assert.Equal("The chosen accounts are already at zero.", Error(none));
    }
}
