namespace RenneVel.GeneralLedger.Web.Menus;

/// <summary>
/// Menu item names. They must stay unique across the application, because the framework finds and
/// sorts items by these names.
/// </summary>
public class GeneralLedgerMenus
{
    public const string Prefix = "GeneralLedger";
    /// <summary>
    /// Root has the same value as Prefix, so the child names read as "GeneralLedger.&lt;Item&gt;",
    /// for example "GeneralLedger.CashBank".
    /// </summary>
    public const string Root = "GeneralLedger";
    public const string CashBank = Prefix + ".CashBank";
    public const string Expenses = Prefix + ".Expenses";
    public const string ExpenseCategories = Prefix + ".ExpenseCategories";
    public const string FixedAssets = Prefix + ".FixedAssets";
    public const string FixedAssetCategories = Prefix + ".FixedAssetCategories";
    public const string Payables = Prefix + ".Payables";
    public const string LedgerTransactions = Prefix + ".LedgerTransactions";
    public const string Journals = Prefix + ".Journals";
    public const string RevenueCutoff = Prefix + ".RevenueCutoff";
    public const string OpeningBalanceImport = Prefix + ".OpeningBalanceImport";
    public const string Reports = Prefix + ".Reports";
    /// <summary>
    /// Report names nest under ".Reports", for example "GeneralLedger.Reports.TrialBalance", which
    /// matches their place under the Reports group.
    /// </summary>
    public const string RevenueCollections = Prefix + ".Reports.RevenueCollections";
    public const string ProfitAndLoss = Prefix + ".Reports.ProfitAndLoss";
    public const string TrialBalance = Prefix + ".Reports.TrialBalance";
    public const string ArAging = Prefix + ".Reports.ArAging";
    public const string BankReconciliation = Prefix + ".Reports.BankReconciliation";
    public const string BalanceSheet = Prefix + ".Reports.BalanceSheet";
    public const string DoubtfulClaimsProvision = Prefix + ".Reports.DoubtfulClaimsProvision";
}
