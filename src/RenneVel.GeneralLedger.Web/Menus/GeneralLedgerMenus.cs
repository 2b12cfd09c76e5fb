/*
 * Collects the menu item names used by the general ledger menu as string constants, each made by
 * appending a dotted suffix to one shared prefix. The contributor spells these same names as
 * literals, so renaming one here does not change the menu; both must be kept in step.
 */
namespace RenneVel.GeneralLedger.Web.Menus;

public partial class GeneralLedgerMenus
{
    /// <summary>
    /// Every other name begins with this value, so changing it renames all of them at once, for
    /// example ChartOfAccounts becomes the new prefix plus ".ChartOfAccounts".
    /// </summary>
    public const string Prefix = "GeneralLedger";

    public const string Root = Prefix;
    public const string ChartOfAccounts = Prefix + ".ChartOfAccounts";
    public const string AccountRoles = Prefix + ".AccountRoles";
    public const string RevenueMaps = Prefix + ".RevenueMaps";
    public const string ChartOfAccountsImport = Prefix + ".ChartOfAccountsImport";
    public const string CashBank = Prefix + ".CashBank";
    public const string Expenses = Prefix + ".Expenses";
    public const string ExpenseCategories = Prefix + ".ExpenseCategories";
    public const string FixedAssets = Prefix + ".FixedAssets";
    public const string FixedAssetCategories = Prefix + ".FixedAssetCategories";
    public const string Payables = Prefix + ".Payables";
    public const string PayablesOpeningImport = Prefix + ".PayablesOpeningImport";
    public const string PaymentInstruments = Prefix + ".PaymentInstruments";
    public const string ReceiptAccounts = Prefix + ".ReceiptAccounts";
    public const string LedgerTransactions = Prefix + ".LedgerTransactions";
    public const string Journals = Prefix + ".Journals";
    public const string RevenueCutoff = Prefix + ".RevenueCutoff";
    public const string OpeningBalanceImport = Prefix + ".OpeningBalanceImport";
    public const string OpeningBalanceBatches = Prefix + ".OpeningBalanceBatches";
    public const string Reports = Prefix + ".Reports";
    /// <summary>
    /// Report names append ".Reports." to Prefix directly rather than building on Reports, yet give
    /// the same text, for example "GeneralLedger.Reports.TrialBalance".
    /// </summary>
    public const string RevenueCollections = Prefix + ".Reports.RevenueCollections";
    public const string ProfitAndLoss = Prefix + ".Reports.ProfitAndLoss";
    public const string TrialBalance = Prefix + ".Reports.TrialBalance";
    public const string ArAging = Prefix + ".Reports.ArAging";
    public const string BankReconciliation = Prefix + ".Reports.BankReconciliation";
    public const string BalanceSheet = Prefix + ".Reports.BalanceSheet";
    public const string DoubtfulClaimsProvision = Prefix + ".Reports.DoubtfulClaimsProvision";
    public const string AccountTree = Prefix + ".Reports.AccountTree";
}
