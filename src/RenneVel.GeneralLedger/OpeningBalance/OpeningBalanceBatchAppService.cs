/*
 * Builds opening balance batches and posts them as journals. UploadAsync turns CSV rows into
 * lines, CreateZeroingAsync turns each chosen account's balance at the cutoff into an opposite
 * line, and CreatePatientReconciliationAsync adds the gap between the client's and the ledger's
 * patient net; each can add a BalancingClearing line to a role's account and saves a Draft through
 * SaveAsync. DetailAsync finds the issues (unknown, inactive or parent accounts, unequal sides, no
 * lines) that PostAsync checks again before PostJournalAsync hands the lines to the posting
 * service. ReverseAsync posts the same lines with debit and credit swapped.
 */
using Microsoft.EntityFrameworkCore;
using RenneVel.GeneralLedger.Accounts;
using RenneVel.GeneralLedger.EntityFrameworkCore;
using RenneVel.GeneralLedger.Journals;
using Volo.Abp.DependencyInjection;

namespace RenneVel.GeneralLedger.OpeningBalance;

/// <summary>
/// Opening balance batches: drafts from a trial balance file, a cutover to zero or a patient reconciliation; a draft posts
/// as one balanced journal once its lines are sound and, where it requires approval, it is approved.
/// </summary>
public class OpeningBalanceBatchAppService(GeneralLedgerDbContext db, IJournalPostingService posting, IJournalsAppService journals)
    : IOpeningBalanceBatchAppService, ITransientDependency
{
    /// <summary>The largest difference of an upload that its rounding role's account takes.</summary>
    public const decimal RoundingTolerance = 1m;

    public async Task<Result<OpeningBalanceBatchDetailDto>> GetAsync(Guid id)
    {
        var batch = await FindAsync(id);
        return batch == null
            ? Result<OpeningBalanceBatchDetailDto>.Failure("The opening balance batch was not found.")
            : Result<OpeningBalanceBatchDetailDto>.Success(await DetailAsync(batch));
    }

    /// <summary>The batch with its lines' accounts, and the issues that keep it from being posted.</summary>
    private async Task<OpeningBalanceBatchDetailDto> DetailAsync(OpeningBalanceBatch batch)
    {
        // Every account is loaded, keyed by id, so each line is resolved in memory.
        var accounts = await db.Accounts.ToDictionaryAsync(a => a.Id);
        // An account that any account names as its ParentId is a parent, and a line on it is an
        // issue.
        var parents = accounts.Values.Where(a => a.ParentId != null).Select(a => a.ParentId.Value).ToHashSet();
        var lines = batch.Lines.OrderBy(l => l.LineNumber).Select(l =>
        {
            // A line with no AccountId, as from an upload code that matched no account, is
            // reported as not existing, under its stored code.
            var account = l.AccountId == null ? null : accounts.GetValueOrDefault(l.AccountId.Value);
            return new OpeningBalanceBatchLineDto
            {
                LineNumber = l.LineNumber, AccountId = l.AccountId, AccountCode = account?.Code ?? l.AccountCode, AccountName = account?.Name,
                Debit = l.Debit, Credit = l.Credit, Kind = l.Kind,
                Issue = account == null ? $"Account {l.AccountCode} does not exist."
                    : !account.IsActive || parents.Contains(account.Id) ? $"Account {account.Code} is not an active leaf account." : null
            };
        }).ToList();
        var issues = lines.Where(l => l.Issue != null).Select(l => $"Line {l.LineNumber}: {l.Issue}").ToList();
        // The sum runs over every line, the clearing line included: an upload whose debits exceed
        // its credits by 0.40 got a 0.40 clearing credit and sums to 0, while one over by 1.50 got
        // none and shows a 1.50 difference.
        var difference = lines.Sum(l => l.Debit - l.Credit);
        if (difference != 0)
        {
            issues.Add($"Debits and credits differ by {difference:0.00}.");
        }
        // An empty batch has a zero difference, so it needs its own issue to keep CanPost false.
        if (lines.Count == 0)
        {
            issues.Add("The batch has no lines.");
        }
        return new OpeningBalanceBatchDetailDto
        {
            Batch = ToDto(batch), Lines = lines, Issues = issues, RoundingTolerance = RoundingTolerance,
            CanPost = issues.Count == 0 && (!batch.RequiresApproval || batch.ApprovedAt != null)
        };
    }

    public async Task<Result<List<OpeningBalanceRoleAccountDto>>> GetRoleAccountsAsync()
    {
        var roles = await db.AccountRoles.ToDictionaryAsync(r => r.Name, r => r.AccountId);
        var accounts = await db.Accounts.ToDictionaryAsync(a => a.Id);
        // Every name in AccountRoleNames.All is listed, in that order, whether or not it has an
        // account.
        return Result<List<OpeningBalanceRoleAccountDto>>.Success(AccountRoleNames.All.Select(name =>
        {
            // A role with no row, or an id that no account has, gives null account fields.
            var account = roles.GetValueOrDefault(name) is Guid id ? accounts.GetValueOrDefault(id) : null;
            return new OpeningBalanceRoleAccountDto { Identifier = name, AccountId = account?.Id, AccountCode = account?.Code, AccountName = account?.Name };
        }).ToList());
    }

    /// <summary>
    /// Every batch is loaded with its lines and filtered in memory; the lines are needed for
    /// ToDto's totals.
    /// </summary>
    public async Task<List<OpeningBalanceBatchDto>> GetListAsync(OpeningBalanceBatchKind? kind, OpeningBalanceBatchStatus? status) =>
        (await db.OpeningBalanceBatches.Include(b => b.Lines).ToListAsync())
            .Where(b => (kind == null || b.Kind == kind) && (status == null || b.Status == status))
            .OrderByDescending(b => b.PostingDate).Select(ToDto).ToList();

    public async Task<Result<Guid>> UploadAsync(OpeningBalanceUploadInput input)
    {
        var batch = New(OpeningBalanceBatchKind.TrialBalanceUpload, input.AsOfDate, input.PostingDate, input.Description);
        batch.SourceFileName = input.FileName;
        // Codes must match the account codes exactly, case included; an unknown code still becomes
        // a line with no account id, which DetailAsync reports instead of the file being refused.
        var accounts = await db.Accounts.ToDictionaryAsync(a => a.Code, a => a.Id);
        var rows = CsvRows.Read(input.Content);
        // Rows are numbered from 1 for the messages.
        foreach (var (cells, number) in rows.Select((cells, i) => (cells, i + 1)))
        {
            decimal debit = 0, credit = 0;
            // A row counts only with exactly three cells, each amount empty (taken as 0) or a
            // decimal in the current culture; for example cells 4000, empty and 125.50 give debit
            // 0 and credit 125.50.
            var amounts = cells.Length == 3 && (cells[1].Length == 0 || decimal.TryParse(cells[1], out debit)) && (cells[2].Length == 0 || decimal.TryParse(cells[2], out credit));
            // A first row that does not parse is taken as a header; any later bad row fails the
            // whole upload and saves nothing.
            if (number == 1 && !amounts)
            {
                continue;
            }
            if (!amounts || debit < 0 || credit < 0)
            {
                return Result<Guid>.Failure($"Row {number}: a row holds an account code, a debit and a credit.");
            }
            // Only the net goes in: a row with debit 100 and credit 30 becomes one debit line of
            // 70, and a row with both zero becomes a line of zero on both sides.
            AddLine(batch, accounts.TryGetValue(cells[0], out var id) ? id : null, cells[0], debit - credit);
        }
        if (batch.Lines.Count == 0)
        {
            return Result<Guid>.Failure("The file holds no lines.");
        }
        // Taken before any clearing line, so it is the difference of the regular lines alone.
        batch.RoundingDifference = batch.Lines.Sum(l => l.Debit - l.Credit);
        var roundingAccount = await RoleAccountAsync(input.RoundingRole);
        // Clearing needs a non-zero difference of at most RoundingTolerance and a role with an
        // account: debits of 1000.40 against credits of 1000 give 0.40, cleared by a credit of
        // 0.40 to the rounding account.
        if (batch.RoundingDifference != 0 && Math.Abs(batch.RoundingDifference) <= RoundingTolerance && roundingAccount != null)
        {
            batch.ClearingAmount = batch.RoundingDifference;
            AddLine(batch, roundingAccount, null, -batch.RoundingDifference, OpeningBalanceBatchLineKind.BalancingClearing);
        }
        return await SaveAsync(batch);
    }

    public async Task<Result<Guid>> CreateZeroingAsync(OpeningBalanceZeroingInput input)
    {
        var offset = await RoleAccountAsync(input.Role);
        if (offset == null || input.AccountIds.Count == 0)
        {
            return Result<Guid>.Failure("Choose the accounts to bring to zero and a role that has an account.");
        }
        var batch = New(OpeningBalanceBatchKind.CutoverZero, input.CutoffDate, input.CutoffDate, input.Description);
        // Only accounts with a non-zero balance come back, and each line reverses its balance: a
        // debit balance of 500 becomes a credit line of 500.
        foreach (var (accountId, balance) in await BalancesAsync(input.CutoffDate, input.AccountIds))
        {
            AddLine(batch, accountId, null, -balance);
        }
        // Credits less debits of the zeroing lines equals the sum of the balances: balances of 500
        // and -200 give a credit of 500 and a debit of 200, so 300, which the offset line takes as
        // a debit to balance the batch.
        batch.ClearingAmount = batch.Lines.Sum(l => l.Credit - l.Debit);
        // Checked after the sum, which is 0 when there are no lines.
        if (batch.Lines.Count == 0)
        {
            return Result<Guid>.Failure("The chosen accounts are already at zero.");
        }
        AddLine(batch, offset, null, batch.ClearingAmount, OpeningBalanceBatchLineKind.BalancingClearing);
        return await SaveAsync(batch);
    }

    public async Task<Result<OpeningBalanceBatchDto>> GetLedgerPatientBalanceAsync(DateTime cutoffDate)
    {
        var receivable = await RoleAccountAsync(AccountRoleNames.AccountsReceivable);
        if (receivable == null)
        {
            return Result<OpeningBalanceBatchDto>.Failure("No account is set for the role AccountsReceivable; set it under Account roles.");
        }
        // The filter names the receivable account and takes the cutoff as its upper bound.
        var lines = await journals.GetLinesAsync(new LedgerFilterInput { To = cutoffDate, AccountId = receivable });
        // This batch is never saved; it only carries the two sums through ToDto, which derives
        // LedgerPatientNet from them.
        return Result<OpeningBalanceBatchDto>.Success(ToDto(new OpeningBalanceBatch
        {
            LedgerPatientReceivable = lines.Sum(l => l.Debit), LedgerPatientCredit = lines.Sum(l => l.Credit)
        }));
    }

    public async Task<Result<Guid>> CreatePatientReconciliationAsync(PatientReconciliationInput input)
    {
        var ledger = await GetLedgerPatientBalanceAsync(input.CutoffDate);
        var offset = await RoleAccountAsync(input.Role);
        // A ledger failure passes on its own first message.
        if (!ledger.IsSuccess || offset == null)
        {
            return Result<Guid>.Failure(ledger.IsSuccess ? "Choose a reconciliation role that has an account." : ledger.Errors[0].Message);
        }
        // A reconciliation always requires approval, so PostAsync refuses it until ApproveAsync
        // has run.
        var batch = New(OpeningBalanceBatchKind.ClientPatientReconciliation, input.CutoffDate, input.PostingDate, input.Description);
        (batch.RequiresApproval, batch.ClientPatientRemainder, batch.ClientPatientAdvance, batch.LedgerPatientReceivable, batch.LedgerPatientCredit) =
            (true, input.ClientPatientRemainder, input.ClientPatientAdvance, ledger.Value.LedgerPatientReceivable, ledger.Value.LedgerPatientCredit);
        // LedgerPatientNet is never null here, as both sums were set; a remainder of 12000 and an
        // advance of 2000 against ledger debits of 15000 and credits of 6000 give 10000 less 9000,
        // so 1000, a receivable debit and an offset credit of 1000; a negative difference swaps
        // the sides.
        var difference = input.ClientPatientRemainder - input.ClientPatientAdvance - ledger.Value.LedgerPatientNet.Value;
        if (difference == 0)
        {
            return Result<Guid>.Failure("The client's patient balances already match the ledger.");
        }
        // The receivable role is read again here.
        AddLine(batch, await RoleAccountAsync(AccountRoleNames.AccountsReceivable), null, difference, OpeningBalanceBatchLineKind.SupplementalPatient);
        AddLine(batch, offset, null, -difference, OpeningBalanceBatchLineKind.BalancingClearing);
        batch.ClearingAmount = difference;
        return await SaveAsync(batch);
    }

    public async Task<Result<Guid>> ApproveAsync(Guid id)
    {
        var batch = await FindAsync(id);
        if (batch == null || batch.Status != OpeningBalanceBatchStatus.Draft || !batch.RequiresApproval || batch.ApprovedAt != null)
        {
            return Result<Guid>.Failure("Only a draft batch that awaits approval can be approved.");
        }
        // Approval stamps local time and leaves the status Draft.
        batch.ApprovedAt = DateTime.Now;
        await db.SaveChangesAsync();
        return Result<Guid>.Success(id);
    }

    public async Task<Result<Guid>> PostAsync(Guid id)
    {
        var batch = await FindAsync(id);
        if (batch == null || batch.Status != OpeningBalanceBatchStatus.Draft)
        {
            return Result<Guid>.Failure("Only a draft batch can be posted.");
        }
        if (batch.RequiresApproval && batch.ApprovedAt == null)
        {
            return Result<Guid>.Failure("The batch must be approved before it is posted.");
        }
        // The issues are found again at posting time, so an account made inactive or made a parent
        // since the draft was created blocks posting.
        var detail = await DetailAsync(batch);
        if (detail.Issues.Count > 0)
        {
            return Result<Guid>.Failure([.. detail.Issues]);
        }
        // The reference is OB-, then the posting date as yyyyMMdd, then the first eight characters
        // of the batch id.
        batch.PostedReference = $"OB-{batch.PostingDate:yyyyMMdd}-{batch.Id.ToString()[..8]}";
        return await PostJournalAsync(batch, batch.PostingDate, OpeningBalanceBatchStatus.Posted, batch.PostedReference, false);
    }

    public async Task<Result<Guid>> ReverseAsync(Guid id, DateTime? date)
    {
        var batch = await FindAsync(id);
        if (batch == null || batch.Status != OpeningBalanceBatchStatus.Posted)
        {
            return Result<Guid>.Failure("Only a posted batch can be reversed.");
        }
        // The reversal date defaults to today and keeps only its date part; its reference names
        // the posted one.
        return await PostJournalAsync(batch, (date ?? DateTime.Today).Date, OpeningBalanceBatchStatus.Reversed, "Reversal of " + batch.PostedReference, true);
    }

    private async Task<Result<Guid>> PostJournalAsync(OpeningBalanceBatch batch, DateTime date, OpeningBalanceBatchStatus status, string reference, bool mirror)
    {
        // The status is set on the tracked batch before posting, and this method saves it only
        // after the journal posts.
        batch.Status = status;
        var result = await posting.PostAsync(new JournalInput
        {
            Date = date, Reference = reference, Description = batch.Description, Source = "OpeningBalanceBatch",
            Lines = batch.Lines.Select(l => new JournalLineInput { AccountId = l.AccountId.Value, Debit = mirror ? l.Credit : l.Debit, Credit = mirror ? l.Debit : l.Credit }).ToList()
        });
        if (!result.IsSuccess)
        {
            return Result<Guid>.Failure(result.Message);
        }
        // The ??= keeps the first journal's id, so a reversal's journal id is returned but not
        // stored.
        batch.JournalId ??= result.JournalId;
        await db.SaveChangesAsync();
        return Result<Guid>.Success(result.JournalId.Value);
    }

    /// <summary>
    /// Lines are always included, as the details, the totals and the journal all need them.
    /// </summary>
    private Task<OpeningBalanceBatch> FindAsync(Guid id) => db.OpeningBalanceBatches.Include(b => b.Lines).FirstOrDefaultAsync(b => b.Id == id);

    /// <summary>
    /// A null role gives null without a query; otherwise the role row is found by its key and its
    /// account id is returned.
    /// </summary>
    private async Task<Guid?> RoleAccountAsync(string role) => role == null ? null : (await db.AccountRoles.FindAsync(role))?.AccountId;

    /// <summary>The non-zero balances (debit less credit) of the accounts at the date.</summary>
    private async Task<List<(Guid, decimal)>> BalancesAsync(DateTime date, List<Guid> accountIds) =>
        (await (from line in db.JournalLines
                join journal in db.Journals on line.JournalId equals journal.Id
                where accountIds.Contains(line.AccountId) && journal.Date <= date.Date
                select new { line.AccountId, line.Debit, line.Credit }).ToListAsync())
            .GroupBy(l => l.AccountId).Select(g => (g.Key, g.Sum(l => l.Debit - l.Credit))).Where(b => b.Item2 != 0).ToList();

    /// <summary>
    /// Both dates keep only their date part, and the batch starts as Draft.
    /// </summary>
    private static OpeningBalanceBatch New(OpeningBalanceBatchKind kind, DateTime asOf, DateTime postingDate, string description) =>
        new() { Id = Guid.NewGuid(), Kind = kind, AsOfDate = asOf.Date, PostingDate = postingDate.Date, Description = description };

    /// <summary>Adds a line of the amount: positive is a debit, negative a credit.</summary>
    private static void AddLine(OpeningBalanceBatch batch, Guid? accountId, string code, decimal amount, OpeningBalanceBatchLineKind kind = OpeningBalanceBatchLineKind.Regular) =>
        batch.Lines.Add(new OpeningBalanceBatchLine
        {
            Id = Guid.NewGuid(), BatchId = batch.Id, LineNumber = batch.Lines.Count + 1, AccountId = accountId, AccountCode = code,
            Debit = Math.Max(amount, 0), Credit = Math.Max(-amount, 0), Kind = kind
        });

    private async Task<Result<Guid>> SaveAsync(OpeningBalanceBatch batch)
    {
        // The batch and its lines are added and saved in one call.
        db.OpeningBalanceBatches.Add(batch);
        await db.SaveChangesAsync();
        return Result<Guid>.Success(batch.Id);
    }

    /// <summary>
    /// A net is null when either of its amounts is null, and the totals sum every line.
    /// </summary>
    private static OpeningBalanceBatchDto ToDto(OpeningBalanceBatch b) => new()
    {
        Id = b.Id, Kind = b.Kind, Status = b.Status, AsOfDate = b.AsOfDate, PostingDate = b.PostingDate, Description = b.Description,
        SourceFileName = b.SourceFileName, RequiresApproval = b.RequiresApproval, ApprovedAt = b.ApprovedAt, PostedReference = b.PostedReference,
        TotalDebit = b.Lines.Sum(l => l.Debit), TotalCredit = b.Lines.Sum(l => l.Credit), RoundingDifference = b.RoundingDifference, ClearingAmount = b.ClearingAmount,
        LedgerPatientReceivable = b.LedgerPatientReceivable, LedgerPatientCredit = b.LedgerPatientCredit, LedgerPatientNet = b.LedgerPatientReceivable - b.LedgerPatientCredit,
        ClientPatientRemainder = b.ClientPatientRemainder, ClientPatientAdvance = b.ClientPatientAdvance, ClientPatientNet = b.ClientPatientRemainder - b.ClientPatientAdvance
    };
}
