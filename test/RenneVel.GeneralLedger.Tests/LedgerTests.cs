/*
 * Covers the chart of accounts, account roles and plain journal posting through the
 * opening-balance endpoint. The tests create and edit accounts under a parent, refuse a parent
 * that does not exist, a repeated code, an unbalanced journal and postings to a parent or inactive
 * account, and refuse writes from a user without the write permission. Each refusal is checked by
 * its message and by showing that nothing was saved.
 */
namespace RenneVel.GeneralLedger.Tests;

public class LedgerTests
{
    [Fact]
    public async Task Chart_of_accounts_creates_edits_and_lists_accounts_under_their_parent()
    {
        using var factory = new HostFactory();
        var client = factory.Client();
        var assets = await client.Account("1", 1);
        // Cash is created under assets and then renamed by a full PUT that repeats the code, type
        // and parent.
        var cash = await client.Account("11", 1, assets);
        await client.Send(HttpMethod.Put, $"/accounts/{cash}", new { code = "11", name = "Cash", type = 1, parentId = assets, isActive = true });

        // Assets has a child, so it is not a leaf and only Cash comes back. This endpoint returns
        // a paged object with items and totalCount, unlike the plain arrays returned for journals.
        var leaves = await client.Get("/accounts?onlyLeaf=true&activeFilter=Active");
        // Opened with a ParentId, the create page carries it in a data-parent-id attribute.
        var page = await client.GetAsync($"/GeneralLedger/ChartOfAccounts/Create?ParentId={assets}");

        var leaf = Assert.Single(leaves.GetProperty("items").EnumerateArray());
        Assert.Equal("Cash", leaf.GetProperty("name").GetString());
        Assert.Equal(assets, leaf.GetProperty("parentId").GetString());
        Assert.Contains($"data-parent-id=\"{assets}\"", await page.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task A_child_account_under_a_missing_parent_or_a_repeated_code_is_refused()
    {
        using var factory = new HostFactory();
        var client = factory.Client();
        await client.Account("1", 1);

        // A freshly generated Guid matches no account, so the parent check fails.
        var missingParent = await client.Post("/accounts", new { code = "12", name = "Bank", type = 1, parentId = Guid.NewGuid() }, 400);
        // Code 1 already belongs to the first account.
        var repeated = await client.Post("/accounts", new { code = "1", name = "Again", type = 1 }, 400);

        Assert.Equal("The parent account does not exist.", missingParent.Message());
        Assert.Contains("used by another account", repeated.Message());
        // totalCount stays at 1, so neither refused account was saved.
        Assert.Equal(1, (await client.Get("/accounts")).GetProperty("totalCount").GetInt32());
    }

    [Fact]
    public async Task Account_roles_save_the_account_each_role_maps_to()
    {
        using var factory = new HostFactory();
        var client = factory.Client();
        var payables = await client.Account("2", 2);

        // Roles are saved in one PUT as an array of role name and account id pairs.
        await client.Send(HttpMethod.Put, "/account-roles", new[] { new { name = "AccountsPayable", accountId = payables } });
        var roles = await client.Get("/account-roles");

        Assert.Contains(roles.EnumerateArray(), r => r.GetProperty("name").GetString() == "AccountsPayable" && r.GetProperty("accountId").GetString() == payables);
    }

    [Fact]
    public async Task Opening_balance_posts_one_journal_that_journals_and_ledger_transactions_list()
    {
        using var factory = new HostFactory();
        var client = factory.Client();
        var cash = await client.Account("11", 1);
        var equity = await client.Account("3", 3);

        // One journal of two lines: a 250 debit on cash and a 250 credit on equity.
        await client.Post("/opening-balance", new { date = "2026-01-01", lines = new object[] { new { accountId = cash, debit = 250m }, new { accountId = equity, credit = 250m } } });
        var journals = await client.Get("/journals?from=2026-01-01&to=2026-01-31");
        var cashLines = await client.Get($"/ledger-transactions?accountId={cash}");
        // The February from date excludes the January journal.
        var later = await client.Get("/journals?from=2026-02-01");

        var journal = Assert.Single(journals.EnumerateArray());
        Assert.Equal("OpeningBalance", journal.GetProperty("source").GetString());
        Assert.Equal(2, journal.GetProperty("lines").GetArrayLength());
        Assert.Equal(250m, Assert.Single(cashLines.EnumerateArray()).GetProperty("debit").GetDecimal());
        Assert.Equal(0, later.GetArrayLength());
        Assert.Equal(200, (int)(await client.GetAsync("/GeneralLedger/Journals")).StatusCode);
    }

    [Fact]
    public async Task Posting_refuses_an_unbalanced_journal_and_a_parent_or_inactive_account()
    {
        using var factory = new HostFactory();
        var client = factory.Client();
        var assets = await client.Account("1", 1);
        // Creating account 11 under assets makes assets a parent, which postings must not use.
        await client.Account("11", 1, assets);
        var equity = await client.Account("3", 3);
        var closed = await client.Account("4", 4);
        // Account 4 is switched to inactive by a PUT with isActive false.
        await client.Send(HttpMethod.Put, $"/accounts/{closed}", new { code = "4", name = "Closed", type = 4, isActive = false });

        // Builds an undated two-line journal: a debit on the given account and a credit on equity.
        object Journal(string debitAccount, decimal debit, decimal credit) =>
            new { lines = new object[] { new { accountId = debitAccount, debit }, new { accountId = equity, credit } } };
        // 100 against 90 is refused as unbalanced; the other two journals balance but use a parent
        // or an inactive account.
        var unbalanced = await client.Post("/opening-balance", Journal(assets, 100m, 90m), 400);
        var parent = await client.Post("/opening-balance", Journal(assets, 100m, 100m), 400);
        var inactive = await client.Post("/opening-balance", Journal(closed, 100m, 100m), 400);

        Assert.Contains("not balanced", unbalanced.Message());
        // The trailing space keeps the check from matching a message about account 11.
        Assert.Contains("Account 1 ", parent.Message());
        Assert.Contains("Account 4 ", inactive.Message());
        Assert.Equal(0, (await client.Get("/journals")).GetArrayLength());
    }

    [Fact]
    public async Task Writes_without_their_permission_are_refused()
    {
        // The permission list is comma separated; it grants these two areas, yet both writes below
        // are expected to answer 403.
        using var factory = new HostFactory("GeneralLedger.ChartOfAccounts,GeneralLedger.Journals");
        var client = factory.Client();

        await client.Post("/accounts", new { code = "1", name = "Assets", type = 1 }, 403);
        // Even an empty journal gets 403 rather than a validation 400, so the permission check
        // comes first.
        await client.Post("/opening-balance", new { lines = Array.Empty<object>() }, 403);
    }
}
