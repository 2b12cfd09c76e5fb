namespace RenneVel.GeneralLedger.CashBank;

/// <summary>A cash box, bank account or wallet, tied to the ledger account its money posts to.</summary>
public class CashBankAccount
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string ArabicName { get; set; }
    public string EnglishName { get; set; }
    public Guid AccountId { get; set; }
}

/// <summary>A statement balance recorded against the ledger balance on a date.</summary>
public class CashBankReconciliation
{
    public Guid Id { get; set; }
    public Guid CashBankAccountId { get; set; }
    public DateTime Date { get; set; }
    public decimal StatementBalance { get; set; }
    public decimal LedgerBalance { get; set; }
    public decimal Difference => StatementBalance - LedgerBalance;
}
