/*
 * Reads posted journal lines joined with their journals and accounts, filtered in the database and
 * ordered by date, journal and account code. GetListAsync builds on GetLinesAsync and regroups the
 * lines into whole journals.
 */
using Microsoft.EntityFrameworkCore;
using RenneVel.GeneralLedger.EntityFrameworkCore;
using Volo.Abp.DependencyInjection;

namespace RenneVel.GeneralLedger.Journals;

public class LedgerFilterInput
{
    public DateTime? From { get; set; }
    public DateTime? To { get; set; }
    public Guid? AccountId { get; set; }
    public Guid? BranchId { get; set; }
}

public class LedgerLineDto
{
    public Guid JournalId { get; set; }
    public DateTime Date { get; set; }
    public Guid? BranchId { get; set; }
    public string Reference { get; set; }
    public string Description { get; set; }
    public string Source { get; set; }
    public Guid AccountId { get; set; }
    public string AccountCode { get; set; }
    public string AccountName { get; set; }
    public decimal Debit { get; set; }
    public decimal Credit { get; set; }
}

public class JournalDto
{
    public Guid Id { get; set; }
    public DateTime Date { get; set; }
    public Guid? BranchId { get; set; }
    public string Reference { get; set; }
    public string Description { get; set; }
    public string Source { get; set; }
    public decimal Total { get; set; }
    public List<LedgerLineDto> Lines { get; set; }
}

public interface IJournalsAppService
{
    Task<List<JournalDto>> GetListAsync(LedgerFilterInput input);
    Task<List<LedgerLineDto>> GetLinesAsync(LedgerFilterInput input);
}

/// <summary>What the posting service posted, filtered by date, account and branch.</summary>
public class JournalsAppService(GeneralLedgerDbContext db) : IJournalsAppService, ITransientDependency
{
    public async Task<List<JournalDto>> GetListAsync(LedgerFilterInput input)
    {
        // The account filter is left out of this query so that each journal keeps all its lines;
        // the account is applied below, by journal.
        var lines = await GetLinesAsync(new LedgerFilterInput { From = input.From, To = input.To, BranchId = input.BranchId });
        // With an account set, keeps the ids of journals that touch it. A journal debiting cash
        // and crediting sales is returned, with both lines, for either account.
        var journalIds = input.AccountId == null ? null : lines.Where(l => l.AccountId == input.AccountId).Select(l => l.JournalId).ToHashSet();
        return lines.Where(l => journalIds == null || journalIds.Contains(l.JournalId))
            .GroupBy(l => l.JournalId)
            .Select(g => new JournalDto
            {
                Id = g.Key, Date = g.First().Date, BranchId = g.First().BranchId, Reference = g.First().Reference,
                Description = g.First().Description, Source = g.First().Source, Total = g.Sum(l => l.Debit), Lines = g.ToList()
            })
            .ToList();
    }

    public async Task<List<LedgerLineDto>> GetLinesAsync(LedgerFilterInput input)
    {
        // Inner joins: a line whose journal or account is missing doesn't appear.
        var query = from line in db.JournalLines
                    join journal in db.Journals on line.JournalId equals journal.Id
                    join account in db.Accounts on line.AccountId equals account.Id
                    select new LedgerLineDto
                    {
                        JournalId = journal.Id, Date = journal.Date, BranchId = journal.BranchId, Reference = journal.Reference,
                        Description = journal.Description, Source = journal.Source, AccountId = account.Id,
                        AccountCode = account.Code, AccountName = account.Name, Debit = line.Debit, Credit = line.Credit
                    };
        // Both bounds are inclusive and compare whole days; journal dates are stored without a
        // time, so From and To on the same day return that day's journals.
        if (input.From != null) query = query.Where(l => l.Date >= input.From.Value.Date);
        if (input.To != null) query = query.Where(l => l.Date <= input.To.Value.Date);
        if (input.AccountId != null) query = query.Where(l => l.AccountId == input.AccountId);
        if (input.BranchId != null) query = query.Where(l => l.BranchId == input.BranchId);
        // Orders by date, then by journal id so each journal's lines stay together, then by
        // account code within a journal; GetListAsync's groups keep this order.
        return await query.OrderBy(l => l.Date).ThenBy(l => l.JournalId).ThenBy(l => l.AccountCode).ToListAsync();
    }
}
