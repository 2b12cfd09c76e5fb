/*
 * Holds the permission names the module checks, built as dotted strings from one group prefix.
 * Each nested class starts from a Default name and adds actions to it, so ChartOfAccounts.Create
 * is "GeneralLedger.ChartOfAccounts.Create". The values are constants, so changing one changes the
 * name a grant must carry, and grants made under the old name stop matching it.
 */
namespace RenneVel.GeneralLedger.Permissions;

/// <summary>
/// Permission names of the module; each one is also an authorization policy of the same name.
/// </summary>
public static class GeneralLedgerPermissions
{
    /// <summary>
    /// Every name below begins with this prefix and a dot, including names nested more than one
    /// level deep.
    /// </summary>
    public const string GroupName = "GeneralLedger";

    public static class ChartOfAccounts
    {
        /// <summary>
        /// Default is the feature's own permission and the stem of its action names; Create, Edit,
        /// Delete and Import each extend it with one segment.
        /// </summary>
        public const string Default = GroupName + ".ChartOfAccounts";
        public const string Create = Default + ".Create";
        public const string Edit = Default + ".Edit";
        public const string Delete = Default + ".Delete";
        public const string Import = Default + ".Import";
    }

    public static class CashBank
    {
        public const string Default = GroupName + ".CashBank";
        public const string Create = Default + ".Create";
        public const string Deposit = Default + ".Deposit";
        public const string Fund = Default + ".Fund";
        public const string Reconcile = Default + ".Reconcile";
    }

    public static class ExpenseCategories
    {
        public const string Default = GroupName + ".ExpenseCategories";
        public const string Create = Default + ".Create";
        public const string Edit = Default + ".Edit";
    }

    public static class Expenses
    {
        public const string Default = GroupName + ".Expenses";
        public const string Create = Default + ".Create";
        public const string Edit = Default + ".Edit";
    }

    public static class FixedAssetCategories
    {
        public const string Default = GroupName + ".FixedAssetCategories";
        public const string Create = Default + ".Create";
        public const string Edit = Default + ".Edit";
    }

    public static class FixedAssets
    {
        public const string Default = GroupName + ".FixedAssets";
        public const string Create = Default + ".Create";
        public const string Edit = Default + ".Edit";
        public const string Dispose = Default + ".Dispose";
        public const string Import = Default + ".Import";
        public const string RunDepreciation = Default + ".RunDepreciation";
    }

    public static class Journals
    {
        /// <summary>
        /// Journals and LedgerTransactions define only their Default name, with no action names
        /// beneath it.
        /// </summary>
        public const string Default = GroupName + ".Journals";
    }

    public static class LedgerTransactions
    {
        public const string Default = GroupName + ".LedgerTransactions";
    }

    public static class OpeningBalances
    {
        public const string Default = GroupName + ".OpeningBalances";
        public const string Post = Default + ".Post";
    }

    public static class OpeningBalanceBatches
    {
        /// <summary>
        /// Built on OpeningBalances.Default rather than on the group, giving names such as
        /// "GeneralLedger.OpeningBalances.Batches.Post". That is a different permission from
        /// OpeningBalances.Post, "GeneralLedger.OpeningBalances.Post", so holding one does not
        /// grant the other.
        /// </summary>
        public const string Default = OpeningBalances.Default + ".Batches";
        public const string Create = Default + ".Create";
        public const string Update = Default + ".Update";
        public const string Approve = Default + ".Approve";
        public const string Post = Default + ".Post";
        public const string Reverse = Default + ".Reverse";
    }

    public static class Payables
    {
        public const string Default = GroupName + ".Payables";
        public const string Settle = Default + ".Settle";
        public const string ImportOpening = Default + ".ImportOpening";
    }

    public static class PaymentInstruments
    {
        public const string Default = GroupName + ".PaymentInstruments";
        public const string Create = Default + ".Create";
        public const string Edit = Default + ".Edit";
    }

    public static class ReceiptAccounts
    {
        public const string Default = GroupName + ".ReceiptAccounts";
        public const string Create = Default + ".Create";
        public const string Edit = Default + ".Edit";
    }

    public static class PeriodManagement
    {
        /// <summary>
        /// There is no Default here: the full dotted name is written out in one constant, so this
        /// class has no parent name of its own. Provisions below is built the same way.
        /// </summary>
        public const string RunRevenueCutoff = GroupName + ".PeriodManagement.RunRevenueCutoff";
    }

    public static class Provisions
    {
        public const string PostDoubtfulClaims = GroupName + ".Provisions.PostDoubtfulClaims";
    }

    public static class Reports
    {
        /// <summary>
        /// Each report has its own name one segment under this one, for example
        /// "GeneralLedger.Reports.TrialBalance".
        /// </summary>
        public const string Default = GroupName + ".Reports";
        public const string Revenue = Default + ".Revenue";
        public const string ProfitAndLoss = Default + ".ProfitAndLoss";
        public const string TrialBalance = Default + ".TrialBalance";
        public const string ArAging = Default + ".ArAging";
        public const string BankReconciliation = Default + ".BankReconciliation";
        public const string BalanceSheet = Default + ".BalanceSheet";
        public const string AccountTree = Default + ".AccountTree";
    }
}
