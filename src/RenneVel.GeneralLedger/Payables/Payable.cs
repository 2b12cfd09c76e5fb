namespace RenneVel.GeneralLedger.Payables;

public enum PayableStatus
{
    Open = 1,
    PartiallySettled = 2,
    Settled = 3
}

/// <summary>What is owed to a supplier for a document; settlements raise <see cref="Paid"/>.</summary>
public class Payable
{
    public Guid Id { get; set; }
    public string Supplier { get; set; }
    public string Document { get; set; }
    public DateTime Date { get; set; }
    public decimal Amount { get; set; }
    public decimal Paid { get; set; }
    public Guid? BranchId { get; set; }
}

/// <summary>A way of paying (card, wallet, transfer, ...) that settles through a ledger account.</summary>
public class PaymentInstrument
{
    public Guid Id { get; set; }
    public string InstrumentType { get; set; }
    public string DisplayName { get; set; }
    public string Handle { get; set; }
    public Guid SettlementAccountId { get; set; }
    public bool RequireProof { get; set; }
    public bool IsActive { get; set; } = true;
}

/// <summary>Where receipts are collected, and the ledger account they post to.</summary>
public class ReceiptAccount
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Kind { get; set; }
    public Guid AccountId { get; set; }
    public bool IsActive { get; set; } = true;
}
