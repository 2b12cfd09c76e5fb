namespace RenneVel.GeneralLedger.OpeningBalance;

/// <summary>Opening lines gathered as a draft, posted as one journal and reversible by its mirror.</summary>
public class OpeningBalanceBatch
{
    public Guid Id { get; set; }
    public OpeningBalanceBatchKind Kind { get; set; }
    public OpeningBalanceBatchStatus Status { get; set; } = OpeningBalanceBatchStatus.Draft;
    public DateTime AsOfDate { get; set; }
    public DateTime PostingDate { get; set; }
    public string Description { get; set; }
    public string SourceFileName { get; set; }
    public bool RequiresApproval { get; set; }
    public DateTime? ApprovedAt { get; set; }
    public Guid? JournalId { get; set; }
    public string PostedReference { get; set; }
    /// <summary>Regular debits less credits; the clearing line takes it when it is within the tolerance.</summary>
    public decimal RoundingDifference { get; set; }
    public decimal ClearingAmount { get; set; }
    public decimal? LedgerPatientReceivable { get; set; }
    public decimal? LedgerPatientCredit { get; set; }
    public decimal? ClientPatientRemainder { get; set; }
    public decimal? ClientPatientAdvance { get; set; }
    public List<OpeningBalanceBatchLine> Lines { get; set; } = [];
}

public class OpeningBalanceBatchLine
{
    public Guid Id { get; set; }
    public Guid BatchId { get; set; }
    public int LineNumber { get; set; }
    public Guid? AccountId { get; set; }
    public string AccountCode { get; set; }
    public decimal Debit { get; set; }
    public decimal Credit { get; set; }
    public OpeningBalanceBatchLineKind Kind { get; set; } = OpeningBalanceBatchLineKind.Regular;
}
