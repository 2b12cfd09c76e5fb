/*
 * Drives the general ledger host over HTTP to check that an expense posts a journal between its
 * category's account and the paying account, that an edit or a category move reposts it, that bad
 * input is refused with a message, and that the expenses page builds its supplier link from
 * configuration. Each test builds its own HostFactory, so every test runs on a fresh database and
 * no state carries over between tests.
 */
using System.Text.Json;

namespace RenneVel.GeneralLedger.Tests;

public class ExpenseTests
{
    /// <summary>
    /// Reads the balance field of one account; in these tests debits raise it and credits lower it,
    /// so a paid expense leaves the expense account positive and the paying cash account negative.
    /// </summary>
    private static async Task<decimal> Balance(HttpClient client, string accountId) =>
        (await client.Get($"/accounts/{accountId}")).GetProperty("balance").GetDecimal();

    [Fact]
    public async Task An_expense_posts_its_journal_in_the_current_branch_and_an_edit_posts_the_correction()
    {
        using var factory = new HostFactory();
        var client = factory.Client();
        var rent = await client.Account("5", 5);
        var cash = await client.Account("11", 1);
        var category = (await client.Post("/expense-categories", new { name = "Rent", accountId = rent, isActive = true })).GetProperty("id").GetString();

        // The expense is first booked at 40 in March, then edited to 50 in April.
        var id = (await client.Post("/expenses", new { date = "2026-03-15", categoryId = category, amount = 40m, payingAccountId = cash, note = "March" })).GetProperty("id").GetString();
        await client.Send(HttpMethod.Put, $"/expenses/{id}", new { date = "2026-04-15", categoryId = category, amount = 50m, payingAccountId = cash, note = "April" });
        var expense = await client.Get($"/expenses/{id}");

        // Only the edited 50 shows in the balances, so the original 40 no longer counts once the
        // edit is saved.
        Assert.Equal(50m, await Balance(client, rent));
        Assert.Equal(-50m, await Balance(client, cash));
        Assert.Equal(JsonValueKind.String, expense.GetProperty("branchId").ValueKind);
        // The edit leaves three journals, two with the March date and one with the April date.
        // [..10] keeps only the yyyy-MM-dd part and Order() sorts them, so neither a time part nor
        // the list order changes the result.
        Assert.Equal(["2026-03-15", "2026-03-15", "2026-04-15"], (await client.Get("/journals")).EnumerateArray().Select(j => j.GetProperty("date").GetString()[..10]).Order());
    }

    [Fact]
    public async Task A_category_moved_to_another_account_reposts_its_expenses_when_asked()
    {
        using var factory = new HostFactory();
        var client = factory.Client();
        var rent = await client.Account("5", 5);
        var office = await client.Account("6", 5);
        var cash = await client.Account("11", 1);
        var category = (await client.Post("/expense-categories", new { name = "Rent", accountId = rent, isActive = true })).GetProperty("id").GetString();
        await client.Post("/expenses", new { categoryId = category, amount = 40m, payingAccountId = cash });

        // repostExisting asks the update to move the existing 40 from rent to office; cash, the
        // paying side, stays at -40.
        await client.Send(HttpMethod.Put, $"/expense-categories/{category}", new { name = "Office", accountId = office, isActive = true, repostExisting = true });

        Assert.Equal(0m, await Balance(client, rent));
        Assert.Equal(40m, await Balance(client, office));
        Assert.Equal(-40m, await Balance(client, cash));
    }

    [Fact]
    public async Task An_expense_without_category_or_amount_gives_a_message_and_posts_nothing()
    {
        using var factory = new HostFactory();
        var client = factory.Client();
        var cash = await client.Account("11", 1);
        var category = (await client.Post("/expense-categories", new { name = "Rent", accountId = await client.Account("5", 5) })).GetProperty("id").GetString();

        var noCategory = await client.Post("/expenses", new { amount = 10m, payingAccountId = cash }, 400);
        var zero = await client.Post("/expenses", new { categoryId = category, amount = 0m, payingAccountId = cash }, 400);
        var noName = await client.Post("/expense-categories", new { name = "" }, 400);

        Assert.Equal("Choose the expense category.", noCategory.Message());
        Assert.Equal("The amount must be more than zero.", zero.Message());
        Assert.Equal("An expense category needs a name.", noName.Message());
        // None of the refused calls leaves an expense behind.
        Assert.Equal(0, (await client.Get("/expenses")).GetArrayLength());
    }

    [Fact]
    public async Task The_expenses_srm_link_follows_the_setting()
    {
        // Each Settings entry becomes a host configuration value, so the page builds the link from
        // /suppliers; the expected href carries a trailing slash.
        using var factory = new HostFactory { Settings = { ["Settings:Management.SrmPathBase"] = "/suppliers" } };

        var html = await factory.Client().GetStringAsync("/GeneralLedger/Expenses");

        Assert.Contains("id=\"srmLink\" class=\"btn btn-outline-secondary\" href=\"/suppliers/\"", html);
    }
}
