using RenneVel.GeneralLedger.Enums;

namespace RenneVel.GeneralLedger.Accounts;

/// <summary>An account of the chart; journals post only to active accounts that have no children.</summary>
public class Account
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public AccountType Type { get; set; }
    public Guid? ParentId { get; set; }
    public bool IsActive { get; set; } = true;
    /// <summary>Debit or Credit as the chart of accounts import set it; null takes the type's.</summary>
    public string Nature { get; set; }
    public string Side => Nature ?? (IsDebit(Type) ? "Debit" : "Credit");
    /// <summary>Asset and expense accounts are debit by nature, the rest credit.</summary>
    public static bool IsDebit(AccountType type) => type is AccountType.Asset or AccountType.Expense;
}

/// <summary>The account that a role of the ledger (payables, receivables, ...) posts to.</summary>
public class AccountRole
{
    public string Name { get; set; }
    public Guid? AccountId { get; set; }
}
