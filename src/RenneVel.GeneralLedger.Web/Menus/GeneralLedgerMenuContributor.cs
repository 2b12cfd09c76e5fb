/*
 * Adds a General Ledger group to the application's main menu when ABP builds it. The group holds
 * flat entries for ledger pages and a nested Reports group. ConfigureMenuAsync picks the menu by
 * name and passes the localizer on to ConfigureMainMenuAsync. That method builds the whole tree in
 * memory and attaches it to the menu at the end. Each leaf entry pairs a label key, URL, icon and
 * order with a sign-in requirement and one permission name, which ABP checks for the current user
 * when it builds the menu.
 */
using System.Threading.Tasks;
using RenneVel.GeneralLedger.Localization;
using Microsoft.Extensions.Localization;
using Volo.Abp.Authorization.Permissions;
using Volo.Abp.UI.Navigation;

namespace RenneVel.GeneralLedger.Web.Menus;

public partial class GeneralLedgerMenuContributor : IMenuContributor
{
    /// <summary>
    /// ABP calls this for each menu it builds, not only the main one, so the name check keeps the
    /// ledger entries out of every other menu; for those menus the method adds nothing and
    /// completes.
    /// </summary>
    public async Task ConfigureMenuAsync(MenuConfigurationContext context)
    {
        // Labels are looked up by keys such as "Menu:Journals" in the GeneralLedgerResource texts;
        // a key with no translation comes back as the key text itself, so a missing entry shows as
        // "Menu:Journals" instead of failing.
        var l = context.GetLocalizer<GeneralLedgerResource>();

        // "Main" is the name of ABP's standard main menu; if this string does not match, the whole
        // group is dropped, since no other branch adds it.
        if (context.Menu.Name == "Main")
        {
            await ConfigureMainMenuAsync(context, l);
        }
    }

    /// <summary>
    /// Builds the tree without awaiting anything, so it returns an already completed task instead
    /// of being marked async.
    /// </summary>
    private Task ConfigureMainMenuAsync(MenuConfigurationContext context, IStringLocalizer l)
    {
        // Group header only: it has no URL and carries no sign-in or permission rule of its own;
        // it exists to hold the entries below.
        var glMenu = new ApplicationMenuItem(
            "GeneralLedger",
            l["Menu:GeneralLedger"],
            icon: "fa fa-book-open",
            order: 1000);

        // Every entry repeats one pattern: the chained calls require a signed-in user and the
        // named permission, and the user must meet both for ABP to keep the item. The first
        // argument is the item name, which matches a constant in GeneralLedgerMenus.
        glMenu.AddItem(new ApplicationMenuItem(
            "GeneralLedger.ChartOfAccounts",
            l["Menu:ChartOfAccounts"],
            url: "~/GeneralLedger/ChartOfAccounts",
            icon: "fa fa-sitemap",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.ChartOfAccounts"));

        // Import needs the finer "GeneralLedger.ChartOfAccounts.Import" permission, so a user
        // holding only the chart-of-accounts permission does not see this entry.
        glMenu.AddItem(new ApplicationMenuItem(
            "GeneralLedger.ChartOfAccountsImport",
            l["Menu:ChartOfAccountsImport"],
            url: "~/GeneralLedger/ChartOfAccountsImport",
            icon: "fa fa-file-import",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.ChartOfAccounts.Import"));

        // Points under "~/Ris" rather than "~/GeneralLedger", but is gated by the same
        // chart-of-accounts permission as the entries before and after it, so that one grant shows
        // all three.
        glMenu.AddItem(new ApplicationMenuItem(
            "GeneralLedger.RevenueMaps",
            l["Menu:RevenueMaps"],
            url: "~/Ris/RevenueAccountMaps",
            icon: "fa fa-diagram-project",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.ChartOfAccounts"));

        glMenu.AddItem(new ApplicationMenuItem(
            "GeneralLedger.AccountRoles",
            l["Menu:AccountRoles"],
            url: "~/GeneralLedger/AccountRoles",
            icon: "fa fa-link",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.ChartOfAccounts"));

        glMenu.AddItem(new ApplicationMenuItem(
            "GeneralLedger.CashBank",
            l["Menu:CashBank"],
            url: "~/GeneralLedger/CashBank",
            icon: "fa fa-vault",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.CashBank"));

        glMenu.AddItem(new ApplicationMenuItem(
            "GeneralLedger.Expenses",
            l["Menu:Expenses"],
            url: "~/GeneralLedger/Expenses",
            icon: "fa fa-money-check",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.Expenses"));

        // Categories have their own permission, separate from "GeneralLedger.Expenses", so either
        // page can be shown without the other.
        glMenu.AddItem(new ApplicationMenuItem(
            "GeneralLedger.ExpenseCategories",
            l["Menu:ExpenseCategories"],
            url: "~/GeneralLedger/ExpenseCategories",
            icon: "fa fa-tags",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.ExpenseCategories"));

        glMenu.AddItem(new ApplicationMenuItem(
            "GeneralLedger.FixedAssets",
            l["Menu:FixedAssets"],
            url: "~/GeneralLedger/FixedAssets",
            icon: "fa fa-building",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.FixedAssets"));

        glMenu.AddItem(new ApplicationMenuItem(
            "GeneralLedger.FixedAssetCategories",
            l["Menu:FixedAssetCategories"],
            url: "~/GeneralLedger/FixedAssetCategories",
            icon: "fa fa-layer-group",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.FixedAssetCategories"));

        glMenu.AddItem(new ApplicationMenuItem(
            "GeneralLedger.Payables",
            l["Menu:Payables"],
            url: "~/GeneralLedger/Payables",
            icon: "fa fa-file-invoice-dollar",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.Payables"));

        // Uses the dotted sub-permission "GeneralLedger.Payables.ImportOpening", granted
        // independently of the plain payables permission above.
        glMenu.AddItem(new ApplicationMenuItem(
            "GeneralLedger.PayablesOpeningImport",
            l["Menu:PayablesOpeningImport"],
            url: "~/GeneralLedger/PayablesOpeningImport",
            icon: "fa fa-file-import",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.Payables.ImportOpening"));

        glMenu.AddItem(new ApplicationMenuItem(
            "GeneralLedger.PaymentInstruments",
            l["Menu:PaymentInstruments"],
            url: "~/GeneralLedger/PaymentInstruments",
            icon: "fa fa-credit-card",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.PaymentInstruments"));

        glMenu.AddItem(new ApplicationMenuItem(
            "GeneralLedger.ReceiptAccounts",
            l["Menu:ReceiptAccounts"],
            url: "~/GeneralLedger/ReceiptAccounts",
            icon: "fa fa-hand-holding-dollar",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.ReceiptAccounts"));

        glMenu.AddItem(new ApplicationMenuItem(
            "GeneralLedger.Journals",
            l["Menu:Journals"],
            url: "~/GeneralLedger/Journals",
            icon: "fa fa-book",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.Journals"));

        glMenu.AddItem(new ApplicationMenuItem(
            "GeneralLedger.LedgerTransactions",
            l["Menu:LedgerTransactions"],
            url: "~/GeneralLedger/LedgerTransactions",
            icon: "fa fa-receipt",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.LedgerTransactions"));

        // The permission sits under a "PeriodManagement" name rather than the entry's own name, so
        // menu names and permission names cannot be derived from one another.
        glMenu.AddItem(new ApplicationMenuItem(
            "GeneralLedger.RevenueCutoff",
            l["Menu:RevenueCutoff"],
            url: "~/GeneralLedger/RevenueCutoff",
            icon: "fa fa-calendar-check",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.PeriodManagement.RunRevenueCutoff"));

        // The item name says OpeningBalanceImport but the URL ends in "OpeningBalance"; the name
        // is what the GeneralLedgerMenus constant matches, the URL is what the browser follows.
        glMenu.AddItem(new ApplicationMenuItem(
            "GeneralLedger.OpeningBalanceImport",
            l["Menu:OpeningBalanceImport"],
            url: "~/GeneralLedger/OpeningBalance",
            icon: "fa fa-file-import",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.OpeningBalances"));

        glMenu.AddItem(new ApplicationMenuItem(
            "GeneralLedger.OpeningBalanceBatches",
            l["Menu:OpeningBalanceBatches"],
            url: "~/GeneralLedger/OpeningBalanceBatches",
            icon: "fa fa-scale-balanced",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.OpeningBalances.Batches"));

        // Nested group for reports, filled separately and attached to the ledger header near the
        // end; like that header it has no URL and no rule of its own.
        var reports = new ApplicationMenuItem(
            "GeneralLedger.Reports",
            l["Menu:Reports"],
            icon: "fa fa-chart-line",
            order: 1000);

        // Report URLs start with "/" rather than the "~/" used above, which marks a path relative
        // to the application root; these are used as written.
        reports.AddItem(new ApplicationMenuItem(
            "GeneralLedger.Reports.RevenueCollections",
            l["Menu:RevenueCollections"],
            url: "/GeneralLedger/Reports/RevenueCollections",
            icon: "fa fa-coins",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.Reports.Revenue"));

        reports.AddItem(new ApplicationMenuItem(
            "GeneralLedger.Reports.ProfitAndLoss",
            l["Menu:ProfitAndLoss"],
            url: "/GeneralLedger/Reports/ProfitAndLoss",
            icon: "fa fa-chart-pie",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.Reports.ProfitAndLoss"));

        reports.AddItem(new ApplicationMenuItem(
            "GeneralLedger.Reports.TrialBalance",
            l["Menu:TrialBalance"],
            url: "/GeneralLedger/Reports/TrialBalance",
            icon: "fa fa-balance-scale",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.Reports.TrialBalance"));

        reports.AddItem(new ApplicationMenuItem(
            "GeneralLedger.Reports.ArAging",
            l["Menu:ArAging"],
            url: "/GeneralLedger/Reports/ArAging",
            icon: "fa fa-hourglass-half",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.Reports.ArAging"));

        reports.AddItem(new ApplicationMenuItem(
            "GeneralLedger.Reports.BankReconciliation",
            l["Menu:BankReconciliation"],
            url: "/GeneralLedger/Reports/BankReconciliation",
            icon: "fa fa-building-columns",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.Reports.BankReconciliation"));

        reports.AddItem(new ApplicationMenuItem(
            "GeneralLedger.Reports.BalanceSheet",
            l["Menu:BalanceSheet"],
            url: "/GeneralLedger/Reports/BalanceSheet",
            icon: "fa fa-scale-balanced",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.Reports.BalanceSheet"));

        reports.AddItem(new ApplicationMenuItem(
            "GeneralLedger.Reports.AccountTree",
            l["Menu:AccountTree"],
            url: "/GeneralLedger/Reports/AccountTree",
            icon: "fa fa-sitemap",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.Reports.AccountTree"));

        // Listed under Reports but guarded by "GeneralLedger.Provisions.PostDoubtfulClaims", so
        // only users granted that permission see it.
        reports.AddItem(new ApplicationMenuItem(
            "GeneralLedger.Reports.DoubtfulClaimsProvision",
            l["Menu:DoubtfulClaimsProvision"],
            url: "/GeneralLedger/Reports/DoubtfulClaimsProvision",
            icon: "fa fa-shield-halved",
            order: 1000)
            .RequireAuthenticated()
            .RequirePermissions("GeneralLedger.Provisions.PostDoubtfulClaims"));

        glMenu.AddItem(reports);

        // The ledger group joins the main menu only here, once fully built; every item shares
        // order 1000, so the order value does not separate any of these entries from one another.
        context.Menu.AddItem(glMenu);
        return Task.CompletedTask;
    }
}
