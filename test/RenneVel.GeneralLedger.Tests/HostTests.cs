/*
 * Checks that the landing page renders the General Ledger menu and that the granted permissions
 * decide both access to a page and which menu items appear.
 */
using System.Net;

namespace RenneVel.GeneralLedger.Tests;

public class HostTests
{
    [Fact]
    public async Task Landing_page_shows_the_main_menu()
    {
        using var factory = new HostFactory();
        var html = await factory.Client().GetStringAsync("/GeneralLedger");

        Assert.Contains("General Ledger", html);
        // With every permission granted, both menu items must appear.
        Assert.Contains("data-menu-item=\"GeneralLedger.ChartOfAccounts\"", html);
        Assert.Contains("data-menu-item=\"GeneralLedger.Reports.TrialBalance\"", html);
    }

    [Fact]
    public async Task A_missing_permission_refuses_the_page_and_hides_its_menu_item()
    {
        // Only the Expenses permission is granted, so the chart of accounts page answers 403, and
        // its menu item is left out along with the trial balance item while the Expenses item
        // stays.
        using var factory = new HostFactory("GeneralLedger.Expenses");
        var client = factory.Client();

        var refused = await client.GetAsync("/GeneralLedger/ChartOfAccounts");
        var html = await client.GetStringAsync("/GeneralLedger");

        Assert.Equal(HttpStatusCode.Forbidden, refused.StatusCode);
        Assert.Contains("data-menu-item=\"GeneralLedger.Expenses\"", html);
        Assert.DoesNotContain("data-menu-item=\"GeneralLedger.ChartOfAccounts\"", html);
        Assert.DoesNotContain("data-menu-item=\"GeneralLedger.Reports.TrialBalance\"", html);
    }
}
