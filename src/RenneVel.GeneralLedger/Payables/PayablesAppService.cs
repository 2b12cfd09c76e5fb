/*
 * Lists, settles and imports supplier payables. SettleAsync spreads one amount over the chosen
 * payables, oldest first, by raising Paid, then posts one journal that debits the AccountsPayable
 * role's account and credits the paying account. ImportOpeningAsync builds payables from CSV rows
 * and posts one journal for their total, debiting the offset account and crediting
 * AccountsPayable. Open balance and status are not stored but are derived in PayableDto from
 * Amount and Paid.
 */
using Microsoft.EntityFrameworkCore;
using RenneVel.GeneralLedger.Accounts;
using RenneVel.GeneralLedger.EntityFrameworkCore;
using RenneVel.GeneralLedger.Journals;
using Volo.Abp.DependencyInjection;

namespace RenneVel.GeneralLedger.Payables;

public class PayableDto
{
    public Guid Id { get; set; }
    public string Supplier { get; set; }
    public string Document { get; set; }
    public DateTime Date { get; set; }
    public decimal Amount { get; set; }
    public decimal Paid { get; set; }
    public decimal OpenBalance => Amount - Paid;
    /// <summary>
    /// Paid of 0 is Open, a Paid below Amount is PartiallySettled, and anything else is Settled:
    /// Amount 100 with Paid 40 is PartiallySettled with 60 open.
    /// </summary>
    public PayableStatus Status => Paid == 0 ? PayableStatus.Open : Paid < Amount ? PayableStatus.PartiallySettled : PayableStatus.Settled;
    public Guid? BranchId { get; set; }
}

public class PayableFilterInput
{
    /// <summary>
    /// Each null or false filter leaves its condition out.
    /// </summary>
    public PayableStatus? Status { get; set; }
    public DateTime? From { get; set; }
    public DateTime? To { get; set; }
    public bool OutstandingOnly { get; set; }
}

/// <summary>Pays the payables, oldest first, from a cash/bank account or a payment instrument.</summary>
public class PayableSettleInput
{
    public List<Guid> Ids { get; set; } = [];
    public decimal Amount { get; set; }
    public DateTime? Date { get; set; }
    /// <summary>
    /// When both are set, the cash/bank account is used.
    /// </summary>
    public Guid? CashBankAccountId { get; set; }
    public Guid? PaymentInstrumentId { get; set; }
    public string Notes { get; set; }
}

public interface IPayablesAppService
{
    Task<List<PayableDto>> GetListAsync(PayableFilterInput input);
    Task<Guid> SettleAsync(PayableSettleInput input);
    /// <summary>Creates the payables of a CSV file (supplier, document, date, amount) and posts their opening journal against the offset account.</summary>
    Task<int> ImportOpeningAsync(string csv, Guid? offsetAccountId, Guid? branchId);
}

public class PayablesAppService(GeneralLedgerDbContext db, IJournalPostingService posting, IAccountRolesAppService roles) : IPayablesAppService, ITransientDependency
{
    /// <summary>
    /// All payables are loaded and filtered in memory, since Status and OpenBalance exist only on
    /// the DTO.
    /// </summary>
    public async Task<List<PayableDto>> GetListAsync(PayableFilterInput input) =>
        (await db.Payables.ToListAsync())
            .Select(p => new PayableDto { Id = p.Id, Supplier = p.Supplier, Document = p.Document, Date = p.Date, Amount = p.Amount, Paid = p.Paid, BranchId = p.BranchId })
            .Where(p => (input.Status == null || p.Status == input.Status) && !(p.Date < input.From) && !(p.Date > input.To)
                && (!input.OutstandingOnly || p.OpenBalance > 0))
            .OrderBy(p => p.Date).ThenBy(p => p.Supplier).ToList();

    public async Task<Guid> SettleAsync(PayableSettleInput input)
    {
        // Ordered by date so that the oldest payable is paid first.
        var payables = (await db.Payables.Where(p => input.Ids.Contains(p.Id)).ToListAsync()).OrderBy(p => p.Date).ToList();
        // An id that matches no payable fails the count; repeated ids are counted once.
        if (payables.Count == 0 || payables.Count != input.Ids.Distinct().Count())
        {
            throw new GeneralLedgerException("Choose the payables to settle.");
        }
        if (input.Amount <= 0)
        {
            throw new GeneralLedgerException("The amount must be more than zero.");
        }
        // Open balances of 60 and 40 refuse an amount of 120.
        if (input.Amount > payables.Sum(p => p.Amount - p.Paid))
        {
            throw new GeneralLedgerException($"The amount is more than the open balance of {payables.Sum(p => p.Amount - p.Paid):0.00}.");
        }
        // An unknown cash/bank account, or an unknown or inactive instrument, leaves no paying
        // account.
        var payingAccountId = input.CashBankAccountId != null
            ? (await db.CashBankAccounts.FindAsync(input.CashBankAccountId.Value))?.AccountId
            : input.PaymentInstrumentId != null ? (await db.PaymentInstruments.FirstOrDefaultAsync(i => i.Id == input.PaymentInstrumentId && i.IsActive))?.SettlementAccountId : null;
        if (payingAccountId == null)
        {
            throw new GeneralLedgerException("Choose the cash/bank account or payment instrument that pays.");
        }
        var left = input.Amount;
        // An amount of 80 over open balances of 60 (older) and 40 pays 60 and then 20; as the
        // amount never exceeds the open total, nothing is left over.
        foreach (var payable in payables)
        {
            var part = Math.Min(left, payable.Amount - payable.Paid);
            payable.Paid += part;
            left -= part;
        }
        // The journal takes the oldest payable's branch and names every payable in its reference.
        var result = await posting.PostAsync(new JournalInput
        {
            Date = (input.Date ?? DateTime.Today).Date, BranchId = payables[0].BranchId, Source = "PayableSettlement",
            Reference = string.Join(", ", payables.Select(p => p.Supplier + " " + p.Document)), Description = input.Notes,
            Lines = [new() { AccountId = await roles.GetAccountIdAsync(AccountRoleNames.AccountsPayable), Debit = input.Amount }, new() { AccountId = payingAccountId.Value, Credit = input.Amount }]
        });
        // A failed posting throws its message.
        return result.JournalId ?? throw new GeneralLedgerException(result.Message);
    }

    public async Task<int> ImportOpeningAsync(string csv, Guid? offsetAccountId, Guid? branchId)
    {
        if (offsetAccountId == null)
        {
            throw new GeneralLedgerException("Choose the account the opening payables are set against.");
        }
        var payables = new List<Payable>();
        var rows = CsvRows.Read(csv);
        foreach (var (cells, number) in rows.Select((cells, i) => (cells, i + 1)))
        {
            // Only a first row with four cells and a non-numeric amount is skipped as a header.
            if (number == 1 && cells.Length == 4 && !decimal.TryParse(cells[3], out _))
            {
                continue;
            }
            // Any bad row fails the whole import before anything is added; the document may be
            // empty, and dates and amounts parse in the current culture.
            if (cells.Length != 4 || cells[0].Length == 0 || !DateTime.TryParse(cells[2], out var date) || !decimal.TryParse(cells[3], out var amount) || amount <= 0)
            {
                throw new GeneralLedgerException($"Row {number}: a row holds supplier, document, date and an amount more than zero.");
            }
            // Imported payables start with Paid at 0 and all take the given branch.
            payables.Add(new Payable { Id = Guid.NewGuid(), Supplier = cells[0], Document = cells[1], Date = date.Date, Amount = amount, BranchId = branchId });
        }
        if (payables.Count == 0)
        {
            throw new GeneralLedgerException("The file holds no payables.");
        }
        var total = payables.Sum(p => p.Amount);
        db.Payables.AddRange(payables);
        // The journal is dated at the latest payable's date and posts the total once.
        var result = await posting.PostAsync(new JournalInput
        {
            Date = payables.Max(p => p.Date), BranchId = branchId, Source = "OpeningPayables", Reference = "Opening payables",
            Lines = [new() { AccountId = offsetAccountId.Value, Debit = total }, new() { AccountId = await roles.GetAccountIdAsync(AccountRoleNames.AccountsPayable), Credit = total }]
        });
        // Success returns how many payables were created.
        return result.IsSuccess ? payables.Count : throw new GeneralLedgerException(result.Message);
    }
}
