/*
 * Turns journal lines into ledger reports. Lines come through LinesAsync, which checks the dates,
 * asks the journals service for every line up to the end date and keeps those of the chosen
 * branch. Reports that cover a period then split the lines at the start date: earlier lines form
 * the opening balance and the rest form the movement. BalancesAsync signs each account's figure by
 * its normal side for the balance sheet and the profit and loss, while the trial balance rolls
 * leaf accounts up the tree through RollUp. The receivables ageing feeds the doubtful claims
 * provision, and the posting method books the gap between the required and existing provision as a
 * two-line journal.
 */
using Microsoft.EntityFrameworkCore;
using RenneVel.GeneralLedger.Accounts;
using RenneVel.GeneralLedger.EntityFrameworkCore;
using RenneVel.GeneralLedger.Enums;
using RenneVel.GeneralLedger.Journals;
using Volo.Abp.DependencyInjection;

namespace RenneVel.GeneralLedger.Reports;

/// <summary>A report's period; <see cref="Branch"/> is empty for all branches, "unassigned" for journals of no branch, or a branch id.</summary>
public class ReportInput
{
    /// <summary>
    /// A null From makes every comparison with it false, so no line counts as opening and every
    /// line counts as movement.
    /// </summary>
    public DateTime? From { get; set; }
    public DateTime? To { get; set; }
    public string Branch { get; set; }
}

public class TrialBalanceInput : ReportInput
{
    /// <summary>The depth the accounts roll up to (1 = top level); empty for leaf accounts.</summary>
    public int? Level { get; set; }
    public bool ShowZeroRows { get; set; }
    /// <summary>
    /// The default of int.MaxValue lets every row through; only Items is cut, while Totals and
    /// Truncated are worked out from the full row list.
    /// </summary>
    public int MaxRows { get; set; } = int.MaxValue;
}

public class TrialBalanceRowDto
{
    public string AccountCode { get; set; }
    public string AccountName { get; set; }
    /// <summary>The row sums the accounts under it.</summary>
    public bool IsHeading { get; set; }
    public decimal OpeningDebit { get; set; }
    public decimal OpeningCredit { get; set; }
    public decimal MovementDebit { get; set; }
    public decimal MovementCredit { get; set; }
    public decimal ClosingDebit { get; set; }
    public decimal ClosingCredit { get; set; }
}

public class TrialBalanceDto
{
    public List<TrialBalanceRowDto> Items { get; set; }
    /// <summary>More rows than the max-rows setting allows; the totals still cover them all.</summary>
    public bool Truncated { get; set; }
    public TrialBalanceRowDto Totals { get; set; }
}

public class ReportRowDto
{
    public string AccountCode { get; set; }
    public string AccountName { get; set; }
    public AccountType Type { get; set; }
    public decimal Amount { get; set; }
}

public class BalanceSheetDto
{
    public List<ReportRowDto> Assets { get; set; }
    public List<ReportRowDto> Liabilities { get; set; }
    public List<ReportRowDto> Equity { get; set; }
    public decimal TotalAssets { get; set; }
    public decimal TotalLiabilities { get; set; }
    public decimal TotalEquity { get; set; }
    /// <summary>Revenue less expenses not yet closed to equity.</summary>
    public decimal CurrentResult { get; set; }
    /// <summary>
    /// Adding CurrentResult makes this equal TotalAssets whenever debits equal credits across the
    /// posted lines, because assets plus expenses then equal liabilities plus equity plus revenue.
    /// </summary>
    public decimal TotalLiabilitiesAndEquity => TotalLiabilities + TotalEquity + CurrentResult;
}

public class ProfitAndLossDto
{
    public List<ReportRowDto> Revenue { get; set; }
    public List<ReportRowDto> Expenses { get; set; }
    public decimal TotalRevenue { get; set; }
    public decimal TotalExpenses { get; set; }
    public decimal NetProfit => TotalRevenue - TotalExpenses;
}

/// <summary>The open receivable of one reference by age in days: 0-30, 31-60, 61-90 and over 90.</summary>
public class ArAgingRowDto
{
    public string Reference { get; set; }
    public decimal Current { get; set; }
    public decimal Days31To60 { get; set; }
    public decimal Days61To90 { get; set; }
    public decimal Over90 { get; set; }
    public decimal Total => Current + Days31To60 + Days61To90 + Over90;
}

public class ArAgingDto
{
    public List<ArAgingRowDto> Items { get; set; }
    public ArAgingRowDto Totals { get; set; }
}

public class BankReconciliationLineDto
{
    public DateTime Date { get; set; }
    public string Reference { get; set; }
    public string Description { get; set; }
    public string Source { get; set; }
    public decimal Debit { get; set; }
    public decimal Credit { get; set; }
    public decimal Balance { get; set; }
}

public class BankReconciliationDto
{
    public decimal OpeningBalance { get; set; }
    public List<BankReconciliationLineDto> Lines { get; set; }
    public decimal TotalDebit { get; set; }
    public decimal TotalCredit { get; set; }
    public decimal ClosingBalance { get; set; }
    /// <summary>The last statement balance recorded by the end of the period, if any.</summary>
    public decimal? StatementBalance { get; set; }
    public DateTime? StatementDate { get; set; }
    /// <summary>
    /// This is null when no statement was found, because subtracting from a null gives null.
    /// </summary>
    public decimal? Difference => StatementBalance - ClosingBalance;
}

/// <summary>What a receipt account collected over the period: the debits of its ledger account.</summary>
public class RevenueCollectionDto
{
    public string Name { get; set; }
    public string Kind { get; set; }
    public int Count { get; set; }
    public decimal Total { get; set; }
}

/// <summary>Percentages of each age bucket of the receivables to hold as provision, and the accounts it posts to.</summary>
public class DoubtfulClaimsProvisionInput
{
    public DateTime? AsOf { get; set; }
    public decimal? CurrentRate { get; set; }
    public decimal? Days31To60Rate { get; set; }
    public decimal? Days61To90Rate { get; set; }
    public decimal? Over90Rate { get; set; }
    public Guid? ExpenseAccountId { get; set; }
    public Guid? AllowanceAccountId { get; set; }
}

public class DoubtfulClaimsProvisionDto
{
    public ArAgingRowDto Receivables { get; set; }
    public decimal RequiredProvision { get; set; }
    /// <summary>The allowance account's credit balance already held.</summary>
    public decimal ExistingProvision { get; set; }
    /// <summary>
    /// A positive value means the allowance must grow and a negative one that it must shrink;
    /// PostDoubtfulClaimsProvisionAsync chooses the journal's debit and credit sides from this
    /// sign.
    /// </summary>
    public decimal Adjustment => RequiredProvision - ExistingProvision;
}

public interface IReportsAppService
{
    Task<TrialBalanceDto> GetTrialBalanceAsync(TrialBalanceInput input);
    Task<BalanceSheetDto> GetBalanceSheetAsync(ReportInput input);
    Task<ProfitAndLossDto> GetProfitAndLossAsync(ReportInput input);
    Task<ArAgingDto> GetArAgingAsync(DateTime? asOf);
    Task<BankReconciliationDto> GetBankReconciliationAsync(Guid? cashBankAccountId, ReportInput input);
    Task<List<RevenueCollectionDto>> GetRevenueCollectionsAsync(ReportInput input);
    Task<DoubtfulClaimsProvisionDto> GetDoubtfulClaimsProvisionAsync(DoubtfulClaimsProvisionInput input);
    /// <summary>Posts the adjustment that brings the allowance account to the required provision.</summary>
    Task<Guid> PostDoubtfulClaimsProvisionAsync(DoubtfulClaimsProvisionInput input);
}

/// <summary>The reports, computed from the posted journals.</summary>
public class ReportsAppService(GeneralLedgerDbContext db, IAccountRolesAppService roles, IJournalPostingService posting, IJournalsAppService journals)
    : IReportsAppService, ITransientDependency
{
    public async Task<TrialBalanceDto> GetTrialBalanceAsync(TrialBalanceInput input)
    {
        var lines = await LinesAsync(input);
        var accounts = await db.Accounts.ToDictionaryAsync(a => a.Id);
        // Any account that is some account's parent counts as a heading. Rows are built only from
        // leaf accounts, so only the lines posted to leaves are summed.
        var parents = accounts.Values.Where(a => a.ParentId != null).Select(a => a.ParentId.Value).ToHashSet();
        // Leaves are grouped under the ancestor that RollUp picks, so each group becomes one row
        // named after that ancestor. With no level, each leaf is its own group. A row is dropped
        // only when all six of its columns are zero, unless ShowZeroRows is set.
        var rows = accounts.Values.Where(a => !parents.Contains(a.Id))
            .GroupBy(a => RollUp(a, accounts, input.Level))
            .Select(g =>
            {
                var ids = g.Select(a => a.Id).ToHashSet();
                var own = lines.Where(l => ids.Contains(l.AccountId)).ToList();
                // Example: lines before From that net to a 500 debit give OpeningDebit 500.
                // Movement of 200 debit and 900 credit then gives a closing balance of 500 + 200 -
                // 900 = -200, shown as ClosingCredit 200. A net balance always lands on one side
                // only.
                var opening = own.Where(l => l.Date < input.From).Sum(l => l.Debit - l.Credit);
                var moves = own.Where(l => !(l.Date < input.From)).ToList();
                var closing = opening + moves.Sum(l => l.Debit - l.Credit);
                return new TrialBalanceRowDto
                {
                    AccountCode = g.Key.Code, AccountName = g.Key.Name, IsHeading = parents.Contains(g.Key.Id),
                    OpeningDebit = Math.Max(opening, 0), OpeningCredit = Math.Max(-opening, 0),
                    MovementDebit = moves.Sum(l => l.Debit), MovementCredit = moves.Sum(l => l.Credit),
                    ClosingDebit = Math.Max(closing, 0), ClosingCredit = Math.Max(-closing, 0)
                };
            })
            .Where(r => input.ShowZeroRows || r.OpeningDebit + r.OpeningCredit + r.MovementDebit + r.MovementCredit + r.ClosingDebit + r.ClosingCredit != 0)
            .OrderBy(r => r.AccountCode, StringComparer.Ordinal)
            .ToList();
        return new TrialBalanceDto
        {
            Items = rows.Take(input.MaxRows).ToList(),
            Truncated = rows.Count > input.MaxRows,
            Totals = new TrialBalanceRowDto
            {
                OpeningDebit = rows.Sum(r => r.OpeningDebit), OpeningCredit = rows.Sum(r => r.OpeningCredit),
                MovementDebit = rows.Sum(r => r.MovementDebit), MovementCredit = rows.Sum(r => r.MovementCredit),
                ClosingDebit = rows.Sum(r => r.ClosingDebit), ClosingCredit = rows.Sum(r => r.ClosingCredit)
            }
        };
    }

    public async Task<BalanceSheetDto> GetBalanceSheetAsync(ReportInput input)
    {
        // Only To and Branch are passed on. With no From, every line up to the end date counts, so
        // the figures are cumulative balances rather than the period's movement.
        var rows = await BalancesAsync(new ReportInput { To = input.To, Branch = input.Branch });
        // Revenue and expense accounts get no rows here; their balances since the first journal
        // form CurrentResult instead.
        var revenue = rows.Where(r => r.Type == AccountType.Revenue).Sum(r => r.Amount);
        var expenses = rows.Where(r => r.Type == AccountType.Expense).Sum(r => r.Amount);
        List<ReportRowDto> Of(AccountType type) => rows.Where(r => r.Type == type && r.Amount != 0).ToList();
        var (assets, liabilities, equity) = (Of(AccountType.Asset), Of(AccountType.Liability), Of(AccountType.Equity));
        return new BalanceSheetDto
        {
            Assets = assets, Liabilities = liabilities, Equity = equity,
            TotalAssets = assets.Sum(r => r.Amount), TotalLiabilities = liabilities.Sum(r => r.Amount),
            TotalEquity = equity.Sum(r => r.Amount), CurrentResult = revenue - expenses
        };
    }

    public async Task<ProfitAndLossDto> GetProfitAndLossAsync(ReportInput input)
    {
        // Unlike the balance sheet, this uses the input's From, so amounts are the movement within
        // the period. A revenue account credited 1000 and debited 100 shows 900.
        var rows = (await BalancesAsync(input)).Where(r => r.Amount != 0).ToList();
        var revenue = rows.Where(r => r.Type == AccountType.Revenue).ToList();
        var expenses = rows.Where(r => r.Type == AccountType.Expense).ToList();
        return new ProfitAndLossDto { Revenue = revenue, Expenses = expenses, TotalRevenue = revenue.Sum(r => r.Amount), TotalExpenses = expenses.Sum(r => r.Amount) };
    }

    /// <summary>Per reference, collections settle the oldest charges first; what stays open is aged from its journal's date.</summary>
    public async Task<ArAgingDto> GetArAgingAsync(DateTime? asOf)
    {
        // Ages are counted from midnight of this date, and lines are read up to it from every
        // branch, since no branch is set.
        var date = (asOf ?? DateTime.Today).Date;
        var accountId = await roles.GetAccountIdAsync(AccountRoleNames.AccountsReceivable);
        var lines = (await LinesAsync(new ReportInput { To = date })).Where(l => l.AccountId == accountId).ToList();
        // Lines are grouped by reference, and lines with no reference share the empty key. A
        // reference whose credits cover all of its charges, or exceed them, totals zero and is
        // dropped, so any excess credit appears nowhere.
        var items = lines.GroupBy(l => l.Reference ?? "").Select(g =>
        {
            // All credits of a reference form one pool that settles its charges in date order.
            // Example: charges of 100 dated 70 days back and 50 dated 10 days back, with credits
            // of 120. The first charge is fully settled and 20 remains; the second keeps 30 open,
            // shown as Current 30.
            var paid = g.Sum(l => l.Credit);
            var row = new ArAgingRowDto { Reference = g.Key };
            foreach (var charge in g.Where(l => l.Debit > 0).OrderBy(l => l.Date))
            {
                var open = charge.Debit - Math.Min(paid, charge.Debit);
                paid -= charge.Debit - open;
                // Both dates are cut to midnight, so ages are whole days: an age of 30 is still
                // Current and 31 starts the 31-60 bucket.
                var age = (date - charge.Date.Date).TotalDays;
                if (age <= 30) row.Current += open;
                else if (age <= 60) row.Days31To60 += open;
                else if (age <= 90) row.Days61To90 += open;
                else row.Over90 += open;
            }
            return row;
        }).Where(r => r.Total != 0).OrderBy(r => r.Reference).ToList();
        return new ArAgingDto
        {
            Items = items,
            Totals = new ArAgingRowDto
            {
                Current = items.Sum(r => r.Current), Days31To60 = items.Sum(r => r.Days31To60),
                Days61To90 = items.Sum(r => r.Days61To90), Over90 = items.Sum(r => r.Over90)
            }
        };
    }

    public async Task<BankReconciliationDto> GetBankReconciliationAsync(Guid? cashBankAccountId, ReportInput input)
    {
        // A null id and an id that matches no cash/bank account end in the same error.
        var cashBank = (cashBankAccountId == null ? null : await db.CashBankAccounts.FindAsync(cashBankAccountId.Value))
            ?? throw new GeneralLedgerException("Choose the cash/bank account.");
        // No branch is passed on, so the account's lines from every branch are included.
        var lines = (await LinesAsync(new ReportInput { From = input.From, To = input.To })).Where(l => l.AccountId == cashBank.AccountId).ToList();
        var opening = lines.Where(l => l.Date < input.From).Sum(l => l.Debit - l.Credit);
        var balance = opening;
        // The running balance is updated inside the projection. This works because ToList runs the
        // projection once, in order, so each line's Balance is the total after that line. The
        // order is the one in which the journals service returns the lines, since nothing here
        // sorts them.
        var period = lines.Where(l => !(l.Date < input.From)).Select(l => new BankReconciliationLineDto
        {
            Date = l.Date, Reference = l.Reference, Description = l.Description, Source = l.Source, Debit = l.Debit, Credit = l.Credit,
            Balance = balance += l.Debit - l.Credit
        }).ToList();
        // All statements of the account are loaded and the date filter runs in memory. A null To
        // makes the comparison false, so the latest statement overall is then used.
        var statement = (await db.CashBankReconciliations.Where(r => r.CashBankAccountId == cashBank.Id).ToListAsync())
            .Where(r => !(r.Date > input.To)).OrderByDescending(r => r.Date).FirstOrDefault();
        return new BankReconciliationDto
        {
            OpeningBalance = opening, Lines = period, TotalDebit = period.Sum(l => l.Debit), TotalCredit = period.Sum(l => l.Credit),
            ClosingBalance = balance, StatementBalance = statement?.StatementBalance, StatementDate = statement?.Date
        };
    }

    public async Task<List<RevenueCollectionDto>> GetRevenueCollectionsAsync(ReportInput input)
    {
        // Only debits dated on or after From count as collections; credits to the same ledger
        // accounts are ignored.
        var receipts = (await LinesAsync(input)).Where(l => !(l.Date < input.From) && l.Debit > 0).ToList();
        // Every receipt account gets a row; one with no receipts shows a count and total of zero.
        return (await db.ReceiptAccounts.ToListAsync()).OrderBy(r => r.Name).Select(r =>
        {
            var own = receipts.Where(l => l.AccountId == r.AccountId).ToList();
            return new RevenueCollectionDto { Name = r.Name, Kind = r.Kind, Count = own.Count, Total = own.Sum(l => l.Debit) };
        }).ToList();
    }

    public async Task<DoubtfulClaimsProvisionDto> GetDoubtfulClaimsProvisionAsync(DoubtfulClaimsProvisionInput input)
    {
        // A missing rate counts as zero. Rates are percentages, so 2.5 means 2.5 percent.
        var rates = new[] { input.CurrentRate, input.Days31To60Rate, input.Days61To90Rate, input.Over90Rate }.Select(r => r ?? 0).ToArray();
        if (rates.Any(r => r < 0 || r > 100))
        {
            throw new GeneralLedgerException("A rate must be between 0 and 100.");
        }
        var receivables = (await GetArAgingAsync(input.AsOf)).Totals;
        // The existing allowance is read straight from the journals service, with no branch
        // filter, as its credit balance. With no allowance account chosen, it counts as zero.
        var existing = input.AllowanceAccountId == null ? 0
            : (await journals.GetLinesAsync(new LedgerFilterInput { To = input.AsOf, AccountId = input.AllowanceAccountId })).Sum(l => l.Credit - l.Debit);
        // Example: Current 1000 at rate 1 and Over90 500 at rate 50 give (1000 + 25000) / 100 =
        // 260.00. Math.Round on a decimal rounds midpoints to the even digit.
        return new DoubtfulClaimsProvisionDto
        {
            Receivables = receivables,
            ExistingProvision = existing,
            RequiredProvision = Math.Round((receivables.Current * rates[0] + receivables.Days31To60 * rates[1]
                + receivables.Days61To90 * rates[2] + receivables.Over90 * rates[3]) / 100, 2)
        };
    }

    public async Task<Guid> PostDoubtfulClaimsProvisionAsync(DoubtfulClaimsProvisionInput input)
    {
        // Preview accepts missing accounts, but posting needs both of them.
        if (input.ExpenseAccountId == null || input.AllowanceAccountId == null)
        {
            throw new GeneralLedgerException("Choose the provision expense account and the allowance account.");
        }
        var adjustment = (await GetDoubtfulClaimsProvisionAsync(input)).Adjustment;
        if (adjustment == 0)
        {
            throw new GeneralLedgerException("The allowance already holds the required provision; there is nothing to post.");
        }
        // A positive adjustment debits the expense and credits the allowance; a negative one swaps
        // the sides. Example: a required 260 against an existing 300 gives -40, so the allowance
        // is debited 40 and the expense credited 40.
        var (debit, credit) = adjustment > 0 ? (input.ExpenseAccountId.Value, input.AllowanceAccountId.Value) : (input.AllowanceAccountId.Value, input.ExpenseAccountId.Value);
        var result = await posting.PostAsync(new JournalInput
        {
            Date = (input.AsOf ?? DateTime.Today).Date, Reference = "Doubtful claims provision", Source = "DoubtfulClaimsProvision",
            Lines = [new() { AccountId = debit, Debit = Math.Abs(adjustment) }, new() { AccountId = credit, Credit = Math.Abs(adjustment) }]
        });
        // A null JournalId means the posting service did not create the journal, and its message
        // becomes the error.
        return result.JournalId ?? throw new GeneralLedgerException(result.Message);
    }

    /// <summary>Each account's balance over the period, signed so that its normal side is positive.</summary>
    private async Task<List<ReportRowDto>> BalancesAsync(ReportInput input)
    {
        // Dropping lines before From leaves the period's movement; with no From, the result is the
        // cumulative balance up to To.
        var lines = (await LinesAsync(input)).Where(l => !(l.Date < input.From)).ToList();
        return (await db.Accounts.ToListAsync())
            .Select(a =>
            {
                // Only lines on the account's own id are summed, so a parent account's figure does
                // not include its children.
                var balance = lines.Where(l => l.AccountId == a.Id).Sum(l => l.Debit - l.Credit);
                // Assets and expenses keep debit minus credit, and every other type is negated, so
                // a liability credited 300 shows 300.
                return new ReportRowDto
                {
                    AccountCode = a.Code, AccountName = a.Name, Type = a.Type,
                    Amount = a.Type is AccountType.Asset or AccountType.Expense ? balance : -balance
                };
            })
            .OrderBy(r => r.AccountCode, StringComparer.Ordinal).ToList();
    }

    /// <summary>The lines up to the end of the period, of the chosen branch.</summary>
    private async Task<List<LedgerLineDto>> LinesAsync(ReportInput input)
    {
        // The check fires only when both dates are set, because a null on either side makes the
        // comparison false.
        if (input.From > input.To)
        {
            throw new GeneralLedgerException("The start date is after the end date.");
        }
        // Only the end date is passed down, so lines before From still come back for the callers'
        // opening balances.
        var lines = await journals.GetLinesAsync(new LedgerFilterInput { To = input.To });
        // A branch text that is neither empty, "unassigned" nor a parseable id throws.
        return string.IsNullOrEmpty(input.Branch) ? lines
            : input.Branch == "unassigned" ? lines.Where(l => l.BranchId == null).ToList()
            : Guid.TryParse(input.Branch, out var branchId) ? lines.Where(l => l.BranchId == branchId).ToList()
            : throw new GeneralLedgerException("The branch is not known.");
    }

    /// <summary>The ancestor at the level (1 = top); the account itself when it lies at or above it, or when no level is chosen.</summary>
    private static Account RollUp(Account account, Dictionary<Guid, Account> accounts, int? level)
    {
        var path = new List<Account> { account };
        // Walking up through ParentId and inserting each parent at the front leaves path running
        // from the topmost known ancestor down to the account. A parent id that is not in the
        // dictionary stops the walk there.
        while (path[0].ParentId is Guid parentId && accounts.TryGetValue(parentId, out var parent))
        {
            path.Insert(0, parent);
        }
        // Example: 1110 under 1100 under 1000 gives the path [1000, 1100, 1110]. Level 1 returns
        // 1000, level 2 returns 1100, and level 3 or more returns 1110 itself. A level of 0 or
        // less indexes before the list and throws.
        return level == null || path.Count <= level ? account : path[level.Value - 1];
    }
}
