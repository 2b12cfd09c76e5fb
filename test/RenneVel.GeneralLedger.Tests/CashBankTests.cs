/*
 * xUnit tests of the cash/bank endpoints, each starting its own HostFactory and client. One runs
 * settle, fund, deposit and cash-out in turn, then checks the balances, the fee account, the
 * journal count, the reconciliation difference and the code filter. One checks the 400 messages
 * for a bad amount, a missing account and an unset role, and that no journal was posted. One
 * checks that a user without the deposit permission gets 403 from both the endpoint and the page.
 */
using System.Text.Json;

namespace RenneVel.GeneralLedger.Tests;

public class CashBankTests
{
    private static async Task<string> CashBank(HttpClient client, string code) =>
        (await client.Post("/cash-bank", new { code, arabicName = "حساب " + code, englishName = "Account " + code })).GetProperty("id").GetString();

    /// <summary>
    /// Single throws unless exactly one entry of the list carries the id.
    /// </summary>
    private static decimal Balance(JsonElement list, string id) =>
        list.EnumerateArray().Single(c => c.GetProperty("id").GetString() == id).GetProperty("balance").GetDecimal();

    [Fact]
    public async Task Settle_fund_deposit_and_cash_out_post_journals_that_move_the_balances_and_reconcile_shows_the_difference()
    {
        using var factory = new HostFactory();
        var client = factory.Client();
        var bank = await CashBank(client, "BK1");
        var cash = await CashBank(client, "CB1");
        var clearing = await client.Account("12", 1);
        var fees = await client.Account("6", 5);
        await client.Send(HttpMethod.Put, "/account-roles", new[] { new { name = "CardClearing", accountId = clearing }, new { name = "BankFees", accountId = fees } });

        await client.Post("/cash-bank/settle", new { toId = bank, amount = 100m, fee = 2m });
        await client.Post("/cash-bank/fund", new { fromId = bank, toId = cash, amount = 30m });
        await client.Post("/cash-bank/deposit", new { fromId = cash, toId = bank, amount = 10m });
        await client.Post("/cash-bank/cash-out", new { fromId = cash, toId = bank, amount = 10m, fee = 1m });
        var list = await client.Get("/cash-bank");
        var reconciliation = await client.Post("/cash-bank/reconciliations", new { cashBankAccountId = bank, statementBalance = 90m });

        // Bank: the 100 settled less its 2 fee gives 98, less 30 funded to cash is 68, plus the 10
        // deposit is 78, plus 9 from the cash-out of 10 less its 1 fee is 87. Cash: 30 funded,
        // less 10 deposited, less 10 cashed out, leaves 10.
        Assert.Equal(87m, Balance(list, bank));
        Assert.Equal(10m, Balance(list, cash));
        // The BankFees account holds the 2 from the settle plus the 1 from the cash-out.
        Assert.Equal(3m, (await client.Get($"/accounts/{fees}")).GetProperty("balance").GetDecimal());
        // The statement balance of 90 less the book balance of 87.
        Assert.Equal(3m, reconciliation.GetProperty("difference").GetDecimal());
        Assert.Contains("id=\"reconcileForm\"", await client.GetStringAsync("/GeneralLedger/CashBank/Reconcile"));
        // One journal for each of the four operations.
        Assert.Equal(4, (await client.Get("/journals")).GetArrayLength());
        // The code filter CB keeps CB1 and leaves out BK1.
        Assert.Single((await client.Get("/cash-bank?code=CB")).EnumerateArray());
    }

    [Fact]
    public async Task A_zero_or_negative_amount_a_missing_account_or_an_unset_role_gives_a_message()
    {
        using var factory = new HostFactory();
        var client = factory.Client();
        var bank = await CashBank(client, "BK1");
        var cash = await CashBank(client, "CB1");

        var zero = await client.Post("/cash-bank/deposit", new { fromId = cash, toId = bank, amount = 0m }, 400);
        var negative = await client.Post("/cash-bank/fund", new { fromId = cash, toId = bank, amount = -5m }, 400);
        // The call omits fromId.
        var missing = await client.Post("/cash-bank/deposit", new { toId = bank, amount = 5m }, 400);
        // No account roles are set in this test, so the settle has no CardClearing account.
        var noRole = await client.Post("/cash-bank/settle", new { toId = bank, amount = 5m }, 400);

        Assert.Equal("The amount must be more than zero.", zero.Message());
        Assert.Equal("The amount must be more than zero.", negative.Message());
        Assert.Equal("Choose the cash/bank account.", missing.Message());
        Assert.Contains("CardClearing", noRole.Message());
        // None of the refused calls posted a journal.
        Assert.Equal(0, (await client.Get("/journals")).GetArrayLength());
    }

    [Fact]
    public async Task A_user_without_the_deposit_permission_is_refused()
    {
        // The host starts with this permission list, which holds no deposit permission.
        using var factory = new HostFactory("GeneralLedger.CashBank,GeneralLedger.CashBank.Create");
        var client = factory.Client();

        // The body names no accounts, which would give a 400 in the test above, so the 403 shows
        // that the permission is checked before the input.
        await client.Post("/cash-bank/deposit", new { amount = 5m }, 403);
        Assert.Equal(403, (int)(await client.GetAsync("/GeneralLedger/CashBank/Deposit")).StatusCode);
    }
}
