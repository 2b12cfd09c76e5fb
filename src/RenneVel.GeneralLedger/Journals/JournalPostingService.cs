/*
 * Checks a journal and, if it passes, writes it. Every failure comes back as a PostingResult
 * message rather than an exception, and callers decide whether to throw. The checks run in this
 * order: at least two nonzero lines, one positive side per line, equal totals, then accounts that
 * exist, are active and have no child accounts.
 */
using Microsoft.EntityFrameworkCore;
using RenneVel.GeneralLedger.EntityFrameworkCore;
using Volo.Abp.DependencyInjection;

namespace RenneVel.GeneralLedger.Journals;

public class JournalLineInput
{
    public Guid AccountId { get; set; }
    public decimal Debit { get; set; }
    public decimal Credit { get; set; }
}

public class JournalInput
{
    public DateTime Date { get; set; }
    public Guid? BranchId { get; set; }
    public string Reference { get; set; }
    public string Description { get; set; }
    public string Source { get; set; }
    public List<JournalLineInput> Lines { get; set; } = [];
}

public class PostingResult
{
    /// <summary>
    /// Success means there is no message; a successful result also carries the new journal's id.
    /// </summary>
    public bool IsSuccess => Message == null;
    public string Message { get; init; }
    public Guid? JournalId { get; init; }
}

/// <summary>The one way money enters the ledger: every module action posts its journal here.</summary>
public interface IJournalPostingService
{
    /// <summary>Posts the journal and saves, or returns the message that says why it can't be posted.</summary>
    Task<PostingResult> PostAsync(JournalInput input);
}

public class JournalPostingService(GeneralLedgerDbContext db) : IJournalPostingService, ITransientDependency
{
    public async Task<PostingResult> PostAsync(JournalInput input)
    {
        // Zero lines are dropped first, so they neither count toward the two-line minimum nor get
        // stored.
        var lines = input.Lines.Where(l => l.Debit != 0 || l.Credit != 0).ToList();
        if (lines.Count < 2)
        {
            return new PostingResult { Message = "A journal needs at least two lines with an amount." };
        }
        if (lines.Any(l => l.Debit < 0 || l.Credit < 0 || (l.Debit != 0 && l.Credit != 0)))
        {
            return new PostingResult { Message = "Each line takes either a positive debit or a positive credit." };
        }
        var debit = lines.Sum(l => l.Debit);
        var credit = lines.Sum(l => l.Credit);
        // Decimal totals are compared exactly, so debits of 100.00 against credits of 99.99 are
        // refused.
        if (debit != credit)
        {
            return new PostingResult { Message = $"The journal is not balanced: debits {debit:0.00}, credits {credit:0.00}." };
        }
        var accountIds = lines.Select(l => l.AccountId).Distinct().ToList();
        var accounts = await db.Accounts.Where(a => accountIds.Contains(a.Id)).ToListAsync();
        // Collects the ids among the journal's accounts that another account names as its parent;
        // these group accounts can't take postings.
        var parents = await db.Accounts.Where(a => a.ParentId != null && accountIds.Contains(a.ParentId.Value))
            .Select(a => a.ParentId.Value).Distinct().ToListAsync();
        foreach (var id in accountIds)
        {
            var account = accounts.FirstOrDefault(a => a.Id == id);
            if (account == null)
            {
                return new PostingResult { Message = "An account of the journal does not exist." };
            }
            if (!account.IsActive || parents.Contains(id))
            {
                return new PostingResult { Message = $"Account {account.Code} {account.Name} is not an active leaf account and can't be posted to." };
            }
        }
        var journal = new Journal
        {
            Id = Guid.NewGuid(),
            Date = input.Date == default ? DateTime.Today : input.Date.Date,
            BranchId = input.BranchId,
            Reference = input.Reference,
            Description = input.Description,
            Source = input.Source,
            Lines = lines.Select(l => new JournalLine { Id = Guid.NewGuid(), AccountId = l.AccountId, Debit = l.Debit, Credit = l.Credit }).ToList()
        };
        db.Journals.Add(journal);
        // Saves everything the context tracks, so entities a caller added or changed before
        // posting are written in this same save.
        await db.SaveChangesAsync();
        return new PostingResult { JournalId = journal.Id };
    }
}
