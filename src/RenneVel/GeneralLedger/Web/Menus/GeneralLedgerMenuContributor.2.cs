using System.Threading.Tasks;
using RenneVel.GeneralLedger.Localization;
using RenneVel.GeneralLedger.Permissions;
using Microsoft.Extensions.Localization;
using Volo.Abp.Authorization.Permissions;
using Volo.Abp.UI.Navigation;

namespace RenneVel.GeneralLedger.Web.Menus;

/// <summary>
/// Adds the general ledger tree to the main menu. Each leaf is hidden unless the user is signed in
/// and holds that leaf's permission.
/// </summary>
public class GeneralLedgerMenuContributor : IMenuContributor
{
    /// <summary>
    /// Called by the framework once for every menu being built, so anything other than the main
    /// menu must be left untouched.
    /// </summary>
    public async Task ConfigureMenuAsync(MenuConfigurationContext context)
    {
        var l = context.GetLocalizer<GeneralLedgerResource>();

        // Without this check the ledger entries would also be added to other menus, such as the
        // user menu.
        if (context.Menu.Name == StandardMenus.Main)
        {
            await ConfigureMainMenuAsync(context, l);
        }
    }

    private Task ConfigureMainMenuAsync(MenuConfigurationContext context, IStringLocalizer l)
    {
        // The root item has no URL and no permission of its own. It only groups the leaves, so
        // what a user can open depends on the leaf permissions alone.
        var glMenu = new ApplicationMenuItem(GeneralLedgerMenus.Root, l["Menu:GeneralLedger"]!, icon: "fa fa-book-open", order: 1000);

        // Every item shares order 1000. Equal orders leave the relative position to the
        // framework's sort, so give an item a different order to move it reliably.
        glMenu.AddItem(new ApplicationMenuItem(
            GeneralLedgerMenus.CashBank,
            l["Menu:CashBank"]!,
            url: "~/GeneralLedger/CashBank",
            icon: "fa fa-vault",
            order: 1000
        )
            .RequireAuthenticated()
            .RequirePermissions(GeneralLedgerPermissions.CashBank.Default));

        glMenu.AddItem(new ApplicationMenuItem(
            GeneralLedgerMenus.Expenses,
            l["Menu:Expenses"]!,
            url: "~/GeneralLedger/Expenses",
            icon: "fa fa-money-check",
            order: 1000
        )
            .RequireAuthenticated()
            .RequirePermissions(GeneralLedgerPermissions.Expenses.Default));

        glMenu.AddItem(new ApplicationMenuItem(
            GeneralLedgerMenus.ExpenseCategories,
            l["Menu:ExpenseCategories"]!,
            url: "~/GeneralLedger/ExpenseCategories",
            icon: "fa fa-tags",
            order: 1000
        )
            .RequireAuthenticated()
            .RequirePermissions(GeneralLedgerPermissions.ExpenseCategories.Default));

        glMenu.AddItem(new ApplicationMenuItem(
            GeneralLedgerMenus.FixedAssets,
            l["Menu:FixedAssets"]!,
            url: "~/GeneralLedger/FixedAssets",
            icon: "fa fa-building",
            order: 1000
        )
            .RequireAuthenticated()
            .RequirePermissions(GeneralLedgerPermissions.FixedAssets.Default));

        glMenu.AddItem(new ApplicationMenuItem(
            GeneralLedgerMenus.FixedAssetCategories,
            l["Menu:FixedAssetCategories"]!,
            url: "~/GeneralLedger/FixedAssetCategories",
            icon: "fa fa-layer-group",
            order: 1000
        )
            .RequireAuthenticated()
            .RequirePermissions(GeneralLedgerPermissions.FixedAssetCategories.Default));

        glMenu.AddItem(new ApplicationMenuItem(
            GeneralLedgerMenus.Payables,
            l["Menu:Payables"]!,
            url: "~/GeneralLedger/Payables",
            icon: "fa fa-file-invoice-dollar",
            order: 1000
        )
            .RequireAuthenticated()
            .RequirePermissions(GeneralLedgerPermissions.Payables.Default));

        glMenu.AddItem(new ApplicationMenuItem(
            GeneralLedgerMenus.Journals,
            l["Menu:Journals"]!,
            url: "~/GeneralLedger/Journals",
            icon: "fa fa-book",
            order: 1000
        )
            .RequireAuthenticated()
            .RequirePermissions(GeneralLedgerPermissions.Journals.Default));

        glMenu.AddItem(new ApplicationMenuItem(
            GeneralLedgerMenus.LedgerTransactions,
            l["Menu:LedgerTransactions"]!,
            url: "~/GeneralLedger/LedgerTransactions",
            icon: "fa fa-receipt",
            order: 1000
        )
            .RequireAuthenticated()
            .RequirePermissions(GeneralLedgerPermissions.LedgerTransactions.Default));

        // This leaf is gated by the period-management cutoff permission rather than a
        // RevenueCutoff Default permission, so granting the page alone will not show it.
        glMenu.AddItem(new ApplicationMenuItem(
            GeneralLedgerMenus.RevenueCutoff,
            l["Menu:RevenueCutoff"]!,
            url: "~/GeneralLedger/RevenueCutoff",
            icon: "fa fa-calendar-check",
            order: 1000
        )
            .RequireAuthenticated()
            .RequirePermissions(GeneralLedgerPermissions.PeriodManagement.RunRevenueCutoff));

        glMenu.AddItem(new ApplicationMenuItem(
            GeneralLedgerMenus.OpeningBalanceImport,
            l["Menu:OpeningBalanceImport"]!,
            url: "~/GeneralLedger/OpeningBalance",
            icon: "fa fa-file-import",
            order: 1000
        )
            .RequireAuthenticated()
            .RequirePermissions(GeneralLedgerPermissions.OpeningBalances.Default));

        // The reports group also has no URL or permission. Each report link below carries its own
        // permission check.
        var reports = new ApplicationMenuItem(GeneralLedgerMenus.Reports, l["Menu:Reports"]!, icon: "fa fa-chart-line", order: 1000);

        // The report links use root-relative paths, while the items above use the "~/"
        // application-relative form.
        reports.AddItem(new ApplicationMenuItem(GeneralLedgerMenus.RevenueCollections, l["Menu:RevenueCollections"]!, url: "/GeneralLedger/Reports/RevenueCollections", icon: "fa fa-coins", order: 1000)
            .RequireAuthenticated()
            .RequirePermissions(GeneralLedgerPermissions.Reports.Revenue));

        reports.AddItem(new ApplicationMenuItem(GeneralLedgerMenus.ProfitAndLoss, l["Menu:ProfitAndLoss"]!, url: "/GeneralLedger/Reports/ProfitAndLoss", icon: "fa fa-chart-pie", order: 1000)
            .RequireAuthenticated()
            .RequirePermissions(GeneralLedgerPermissions.Reports.ProfitAndLoss));

        reports.AddItem(new ApplicationMenuItem(GeneralLedgerMenus.TrialBalance, l["Menu:TrialBalance"]!, url: "/GeneralLedger/Reports/TrialBalance", icon: "fa fa-balance-scale", order: 1000)
            .RequireAuthenticated()
            .RequirePermissions(GeneralLedgerPermissions.Reports.TrialBalance));

        reports.AddItem(new ApplicationMenuItem(GeneralLedgerMenus.ArAging, l["Menu:ArAging"]!, url: "/GeneralLedger/Reports/ArAging", icon: "fa fa-hourglass-half", order: 1000)
            .RequireAuthenticated()
            .RequirePermissions(GeneralLedgerPermissions.Reports.ArAging));

        reports.AddItem(new ApplicationMenuItem(GeneralLedgerMenus.BankReconciliation, l["Menu:BankReconciliation"]!, url: "/GeneralLedger/Reports/BankReconciliation", icon: "fa fa-building-columns", order: 1000)
            .RequireAuthenticated()
            .RequirePermissions(GeneralLedgerPermissions.Reports.BankReconciliation));

        reports.AddItem(new ApplicationMenuItem(GeneralLedgerMenus.BalanceSheet, l["Menu:BalanceSheet"]!, url: "/GeneralLedger/Reports/BalanceSheet", icon: "fa fa-scale-balanced", order: 1000)
            .RequireAuthenticated()
            .RequirePermissions(GeneralLedgerPermissions.Reports.BalanceSheet));

        // This link is shown to users holding the permission to post doubtful-claims provisions,
        // not a Reports permission.
        reports.AddItem(new ApplicationMenuItem(GeneralLedgerMenus.DoubtfulClaimsProvision, l["Menu:DoubtfulClaimsProvision"]!, url: "/GeneralLedger/Reports/DoubtfulClaimsProvision", icon: "fa fa-shield-halved", order: 1000)
            .RequireAuthenticated()
            .RequirePermissions(GeneralLedgerPermissions.Provisions.PostDoubtfulClaims));

        // The group is attached only after all its children are added, so it goes into the tree
        // already filled.
        glMenu.AddItem(reports);

        // The root item is added last, once its whole subtree has been built.
        context.Menu.AddItem(glMenu);

        // Nothing here awaits, so a completed task is returned rather than marking the method
        // async.
        return Task.CompletedTask;
    }
}
