/*
 * Integration tests drive the general ledger's report endpoints over HTTP against a host built by
 * HostFactory, with each test creating its own host and client. Most tests seed accounts and
 * balanced two-line journals through the Post and Ledger helpers. They then read the JSON reports
 * and compare figures worked out by hand from those journals. Coverage includes the trial balance,
 * balance sheet, profit and loss, receivable aging with its doubtful-claims provision, bank
 * reconciliation, the row cap and the permission checks on report pages.
 */
using System.Text.Json;

namespace RenneVel.GeneralLedger.Tests;

public class ReportTests
{
    /// <summary>
    /// Posts a dated journal to the opening-balance endpoint with one debit line and one credit
    /// line of the same amount, so every seeded entry balances; the reference stays null unless
    /// given.
    /// </summary>
    private static Task Post(HttpClient client, string date, string debitAccount, string creditAccount, decimal amount, string reference = null) =>
        client.Post("/opening-balance", new
        {
            date, reference, lines = new object[] { new { accountId = debitAccount, debit = amount }, new { accountId = creditAccount, credit = amount } }
        });

    /// <summary>
    /// Reads the named JSON property as a decimal, so money values compare exactly.
    /// </summary>
    private static decimal Value(JsonElement element, string name) => element.GetProperty(name).GetDecimal();

    /// <summary>Assets 1 (11 cash, 12 receivable), equity 3, revenue 4, expenses 5: capital in January, a sale and an expense in February.</summary>
    private static async Task<(string Cash, string Receivable, string Equity, string Revenue, string Expense)> Ledger(HttpClient client)
    {
        var assets = await client.Account("1", 1);
        // 11 and 12 are created with the assets account as their parent, which is why a level-1
        // trial balance folds them into the single heading row for 1.
        var (cash, receivable) = (await client.Account("11", 1, assets), await client.Account("12", 1, assets));
        var (equity, revenue, expense) = (await client.Account("3", 3), await client.Account("4", 4), await client.Account("5", 5));
        // For a February window this January entry counts as opening balance, while the two later
        // entries are movements inside the window.
        await Post(client, "2026-01-01", cash, equity, 1000m);
        await Post(client, "2026-02-10", receivable, revenue, 300m);
        await Post(client, "2026-02-15", expense, cash, 100m);
        return (cash, receivable, equity, revenue, expense);
    }

    [Fact]
    public async Task Trial_balance_balance_sheet_and_profit_and_loss_follow_the_posted_journals()
    {
        using var factory = new HostFactory();
        var client = factory.Client();
        await Ledger(client);

        var trial = await client.Get("/reports/trial-balance?from=2026-02-01&to=2026-02-28&level=1");
        var leaves = await client.Get("/reports/trial-balance?to=2026-02-28");
        var sheet = await client.Get("/reports/balance-sheet?to=2026-02-28");
        var profit = await client.Get("/reports/profit-and-loss?from=2026-02-01&to=2026-02-28");
        var unassigned = await client.Get("/reports/profit-and-loss?branch=unassigned");

        // Assets row worked through: opening debit 1000 from the January cash entry, movement
        // debit 300 from the receivable, movement credit 100 from cash, closing 1000 + 300 - 100 =
        // 1200.
        var assets = trial.GetProperty("items")[0];
        Assert.Equal(["1", "3", "4", "5"], trial.GetProperty("items").EnumerateArray().Select(r => r.GetProperty("accountCode").GetString()));
        Assert.True(assets.GetProperty("isHeading").GetBoolean());
        Assert.Equal((1000m, 300m, 100m, 1200m), (Value(assets, "openingDebit"), Value(assets, "movementDebit"), Value(assets, "movementCredit"), Value(assets, "closingDebit")));
        var totals = trial.GetProperty("totals");
        // Movements are 300 + 100 = 400 on each side; closing debits are assets 1200 plus expense
        // 100 = 1300, and closing credits are equity 1000 plus revenue 300 = 1300.
        Assert.Equal((400m, 400m, 1300m, 1300m), (Value(totals, "movementDebit"), Value(totals, "movementCredit"), Value(totals, "closingDebit"), Value(totals, "closingCredit")));
        // Without a level, the report lists only the leaf accounts, and the heading 1 does not
        // appear.
        Assert.Equal(["11", "12", "3", "4", "5"], leaves.GetProperty("items").EnumerateArray().Select(r => r.GetProperty("accountCode").GetString()));
        // The current result is revenue 300 less expense 100 = 200, so equity 1000 + 200 matches
        // the 1200 of assets.
        Assert.Equal((1200m, 1000m, 200m, 1200m), (Value(sheet, "totalAssets"), Value(sheet, "totalEquity"), Value(sheet, "currentResult"), Value(sheet, "totalLiabilitiesAndEquity")));
        Assert.Equal((300m, 100m, 200m), (Value(profit, "totalRevenue"), Value(profit, "totalExpenses"), Value(profit, "netProfit")));
        Assert.Equal(0m, Value(unassigned, "totalRevenue"));
        // Each report page must load for the default client with status 200.
        foreach (var page in new[] { "TrialBalance", "BalanceSheet", "ProfitAndLoss", "ArAging", "BankReconciliation", "DoubtfulClaimsProvision" })
        {
            Assert.Equal(200, (int)(await client.GetAsync("/GeneralLedger/Reports/" + page)).StatusCode);
        }
    }

    [Fact]
    public async Task Trial_balance_caps_its_rows_at_the_setting_and_a_start_after_the_end_gives_a_message()
    {
        // Caps the trial balance at two rows, while the ledger has five leaf accounts.
        using var factory = new HostFactory { Settings = { ["Settings:GeneralLedger.TrialBalanceMaxRows"] = "2" } };
        var client = factory.Client();
        await Ledger(client);

        var trial = await client.Get("/reports/trial-balance?to=2026-02-28");
        var reversed = await client.Send(HttpMethod.Get, "/reports/trial-balance?from=2026-03-01&to=2026-02-01", status: 400);

        // Only two of the five rows come back and the truncated flag is set, yet the
        // closing-credit total still reads 1300, so the totals are summed over all rows.
        Assert.Equal(2, trial.GetProperty("items").GetArrayLength());
        Assert.True(trial.GetProperty("truncated").GetBoolean());
        Assert.Equal(1300m, Value(trial.GetProperty("totals"), "closingCredit"));
        Assert.Equal("The start date is after the end date.", reversed.Message());
    }

    [Fact]
    public async Task Ar_aging_buckets_open_receivables_and_the_provision_posts_only_what_the_allowance_lacks()
    {
        using var factory = new HostFactory();
        var client = factory.Client();
        var (cash, receivable, _, revenue, expense) = await Ledger(client);
        var allowance = await client.Account("19", 1);
        // Marks account 12 as the receivables account, which the aging report reads.
        await client.Send(HttpMethod.Put, "/account-roles", new[] { new { name = "AccountsReceivable", accountId = receivable } });
        // The 100 received on 1 March reduces the 300 receivable from 10 February to 200; the 50
        // of 1 May is a new open item.
        await Post(client, "2026-03-01", cash, receivable, 100m);
        await Post(client, "2026-05-01", receivable, revenue, 50m, "P2");

        var aging = await client.Get("/reports/ar-aging?asOf=2026-06-01");
        var query = $"?asOf=2026-06-01&over90Rate=50&days31To60Rate=10&expenseAccountId={expense}&allowanceAccountId={allowance}";
        var provision = await client.Get("/reports/doubtful-claims-provision" + query);
        var input = new { asOf = "2026-06-01", over90Rate = 50m, days31To60Rate = 10m, expenseAccountId = expense, allowanceAccountId = allowance };
        await client.Post("/reports/doubtful-claims-provision", input);
        // Once the first post covers the requirement, a second identical post is rejected with
        // 400.
        var again = await client.Post("/reports/doubtful-claims-provision", input, 400);
        var noAccounts = await client.Post("/reports/doubtful-claims-provision", new { asOf = "2026-06-01", over90Rate = 50m }, 400);

        var totals = aging.GetProperty("totals");
        // As of 1 June, the 200 left from 10 February is over 90 days old. The 50 from 1 May is 31
        // days old and lands in 31 to 60, giving a total of 250 over two items.
        Assert.Equal((0m, 50m, 200m, 250m), (Value(totals, "current"), Value(totals, "days31To60"), Value(totals, "over90"), Value(totals, "total")));
        Assert.Equal(2, aging.GetProperty("items").GetArrayLength());
        // Required provision is 50% of 200 plus 10% of 50, which is 100 + 5 = 105.
        Assert.Equal((105m, 0m), (Value(provision, "requiredProvision"), Value(provision, "existingProvision")));
        // The posted provision credits the allowance, so its balance reads as -105.
        Assert.Equal(-105m, (await client.Get($"/accounts/{allowance}")).GetProperty("balance").GetDecimal());
        Assert.Contains("nothing to post", again.Message());
        Assert.Contains("Choose", noAccounts.Message());
    }

    [Fact]
    public async Task Bank_reconciliation_sets_the_ledger_of_one_account_against_its_statement()
    {
        using var factory = new HostFactory();
        var client = factory.Client();
        var bank = await client.Post("/cash-bank", new { code = "BK1", arabicName = "بنك", englishName = "Bank" });
        var (bankId, ledger) = (bank.GetProperty("id").GetString(), bank.GetProperty("accountId").GetString());
        var equity = await client.Account("3", 3);
        await Post(client, "2026-01-05", ledger, equity, 500m);
        await Post(client, "2026-02-05", ledger, equity, 200m);
        await Post(client, "2026-02-20", equity, ledger, 50m);
        await client.Post("/cash-bank/reconciliations", new { cashBankAccountId = bankId, date = "2026-02-28", statementBalance = 640m });

        var report = await client.Get($"/reports/bank-reconciliation?cashBankAccountId={bankId}&from=2026-02-01&to=2026-02-28");
        var noAccount = await client.Send(HttpMethod.Get, "/reports/bank-reconciliation", status: 400);

        // Opening is 500 from January; February adds 200 and removes 50, closing at 650. Against
        // the statement's 640, the difference is 640 - 650 = -10.
        Assert.Equal((500m, 650m, -10m), (Value(report, "openingBalance"), Value(report, "closingBalance"), Value(report, "difference")));
        // Each line carries the running balance after it: 500 + 200 = 700, then 700 - 50 = 650.
        Assert.Equal([700m, 650m], report.GetProperty("lines").EnumerateArray().Select(l => Value(l, "balance")));
        Assert.Equal("Choose the cash/bank account.", noAccount.Message());
    }

    [Fact]
    public async Task Ar_aging_asks_for_both_report_permissions()
    {
        // This host grants only the ArAging permission.
        using var factory = new HostFactory("GeneralLedger.Reports.ArAging");
        var client = factory.Client();

        Assert.Equal(403, (int)(await client.GetAsync("/GeneralLedger/Reports/ArAging")).StatusCode);
        // The body lacks the accounts that otherwise give a 400, so the expected 403 shows that
        // the permission check comes before validation.
        await client.Post("/reports/doubtful-claims-provision", new { over90Rate = 50m }, 403);
    }
}
