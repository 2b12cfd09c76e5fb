/*
 * Journals and their lines as the posting service stores them: each line carries either a debit or
 * a credit, never both, and the date has no time of day.
 */
namespace RenneVel.GeneralLedger.Journals;

/// <summary>A posted journal: its lines' debits equal its credits.</summary>
public class Journal
{
    public Guid Id { get; set; }
    public DateTime Date { get; set; }
    public Guid? BranchId { get; set; }
    public string Reference { get; set; }
    public string Description { get; set; }
    public string Source { get; set; }
    public List<JournalLine> Lines { get; set; } = [];
}

public class JournalLine
{
    public Guid Id { get; set; }
    public Guid JournalId { get; set; }
    public Guid AccountId { get; set; }
    public decimal Debit { get; set; }
    public decimal Credit { get; set; }
}
