/*
 * Manages cash, bank and wallet accounts and posts their money movements as journals. Each
 * cash/bank record is paired with its own asset ledger account, and every balance shown or
 * reconciled is that ledger account's debits less credits. Transfers, card settlements and wallet
 * cash-outs all go through PostAsync, which checks amount and fee, builds balanced lines and hands
 * them to the journal posting service, turning a failed posting into an exception. Reconciliation
 * stores the statement balance beside the ledger balance summed from journal lines up to the
 * chosen date.
 */
using AbpExt.BranchAuthority.Abstractions;
using Microsoft.EntityFrameworkCore;
using RenneVel.GeneralLedger.Accounts;
using RenneVel.GeneralLedger.EntityFrameworkCore;
using RenneVel.GeneralLedger.Enums;
using RenneVel.GeneralLedger.Journals;
using Volo.Abp.DependencyInjection;

namespace RenneVel.GeneralLedger.CashBank;

public class CashBankAccountDto
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string ArabicName { get; set; }
    public string EnglishName { get; set; }
    public Guid AccountId { get; set; }
    public decimal Balance { get; set; }
}

/// <summary>A movement of money: <see cref="FromId"/> pays <see cref="ToId"/>; a fee goes to bank fees.</summary>
public class CashBankMovementInput
{
    public Guid? FromId { get; set; }
    public Guid? ToId { get; set; }
    public decimal Amount { get; set; }
    public decimal Fee { get; set; }
    public string ReferenceId { get; set; }
    public string Notes { get; set; }
}

public class CashBankReconcileInput
{
    public Guid? CashBankAccountId { get; set; }
    public DateTime Date { get; set; }
    public decimal StatementBalance { get; set; }
}

public interface ICashBankAppService
{
    Task<List<CashBankAccountDto>> GetListAsync(string code, string arabicName, string englishName);
    Task<CashBankAccountDto> CreateAsync(CashBankAccountDto input);
    /// <summary>Deposit from a branch's account, or fund one account from another.</summary>
    Task<Guid> TransferAsync(CashBankMovementInput input, string source);
    /// <summary>A card batch settled into a bank account: the card clearing account is credited.</summary>
    Task<Guid> SettleCardBatchAsync(CashBankMovementInput input);
    /// <summary>A wallet's balance cashed out into a bank account.</summary>
    Task<Guid> CashOutAsync(CashBankMovementInput input);
    Task<CashBankReconciliation> ReconcileAsync(CashBankReconcileInput input);
    Task<List<CashBankReconciliation>> GetReconciliationsAsync();
}

public class CashBankAppService(GeneralLedgerDbContext db, IJournalPostingService posting, IAccountRolesAppService roles, ICurrentAuthorityBranch branch,
    IJournalsAppService journals)
    : ICashBankAppService, ITransientDependency
{
    public async Task<List<CashBankAccountDto>> GetListAsync(string code, string arabicName, string englishName)
    {
        // Loads each journal line's account and amounts once, then sums debit minus credit per
        // linked ledger account in memory, with no date filter.
        var lines = await db.JournalLines.Select(l => new { l.AccountId, l.Debit, l.Credit }).ToListAsync();
        return (await db.CashBankAccounts.ToListAsync())
            .Where(c => Matches(c.Code, code) && Matches(c.ArabicName, arabicName) && Matches(c.EnglishName, englishName))
            .OrderBy(c => c.Code)
            .Select(c => new CashBankAccountDto
            {
                Id = c.Id, Code = c.Code, ArabicName = c.ArabicName, EnglishName = c.EnglishName, AccountId = c.AccountId,
                Balance = lines.Where(l => l.AccountId == c.AccountId).Sum(l => l.Debit - l.Credit)
            }).ToList();
    }

    /// <summary>Creates the account with its own leaf ledger account, under the CashAndBank role's account when that is set.</summary>
    public async Task<CashBankAccountDto> CreateAsync(CashBankAccountDto input)
    {
        if (string.IsNullOrWhiteSpace(input.Code) || string.IsNullOrWhiteSpace(input.ArabicName) || string.IsNullOrWhiteSpace(input.EnglishName))
        {
            throw new GeneralLedgerException("A cash/bank account needs a code, an Arabic name and an English name.");
        }
        var code = input.Code.Trim();
        // The code must be free in both tables because the new ledger account reuses it, and
        // Account codes carry a unique index.
        if (await db.CashBankAccounts.AnyAsync(c => c.Code == code) || await db.Accounts.AnyAsync(a => a.Code == code))
        {
            throw new GeneralLedgerException($"The code {code} is already used.");
        }
        // With no CashAndBank role saved, the parent stays null and the ledger account is created
        // at the root.
        var parent = (await db.AccountRoles.FindAsync(AccountRoleNames.CashAndBank))?.AccountId;
        // The ledger account takes the trimmed English name, which the cash/bank record then
        // copies, so both names match.
        var account = new Account { Id = Guid.NewGuid(), Code = code, Name = input.EnglishName.Trim(), Type = AccountType.Asset, ParentId = parent };
        var cashBank = new CashBankAccount { Id = Guid.NewGuid(), Code = code, ArabicName = input.ArabicName.Trim(), EnglishName = account.Name, AccountId = account.Id };
        db.Accounts.Add(account);
        db.CashBankAccounts.Add(cashBank);
        // One SaveChanges writes the ledger account and the cash/bank record together, so neither
        // is stored without the other.
        await db.SaveChangesAsync();
        input.Id = cashBank.Id;
        input.AccountId = account.Id;
        return input;
    }

    public async Task<Guid> TransferAsync(CashBankMovementInput input, string source)
    {
        var (from, to) = (await FindAsync(input.FromId), await FindAsync(input.ToId));
        if (from.Id == to.Id)
        {
            throw new GeneralLedgerException("Money can't move from an account to itself.");
        }
        // Transfers never carry a fee, so the receiver is debited the full amount: moving 500
        // posts debit 500 to the receiver and credit 500 to the payer.
        input.Fee = 0;
        return await PostAsync(input, source, to.AccountId, from.AccountId);
    }

    /// <summary>
    /// Only ToId is read here; the credit side is the CardClearing role's account, resolved by the
    /// roles service.
    /// </summary>
    public async Task<Guid> SettleCardBatchAsync(CashBankMovementInput input) =>
        await PostAsync(input, "CardSettlement", (await FindAsync(input.ToId)).AccountId, await roles.GetAccountIdAsync(AccountRoleNames.CardClearing));

    /// <summary>
    /// Credits the wallet's ledger account and debits the bank's; unlike TransferAsync, any fee is
    /// kept and posted to bank fees.
    /// </summary>
    public async Task<Guid> CashOutAsync(CashBankMovementInput input) =>
        await PostAsync(input, "WalletCashOut", (await FindAsync(input.ToId)).AccountId, (await FindAsync(input.FromId)).AccountId);

    public async Task<CashBankReconciliation> ReconcileAsync(CashBankReconcileInput input)
    {
        var cashBank = await FindAsync(input.CashBankAccountId);
        // An unset date becomes today and any time part is dropped; that date is both stored and
        // used as the upper bound of the lines summed.
        var date = input.Date == default ? DateTime.Today : input.Date.Date;
        // No From is set, so the ledger balance is the running total of this ledger account's
        // lines up to the date.
        var lines = await journals.GetLinesAsync(new LedgerFilterInput { To = date, AccountId = cashBank.AccountId });
        var reconciliation = new CashBankReconciliation
        {
            Id = Guid.NewGuid(), CashBankAccountId = cashBank.Id, Date = date, StatementBalance = input.StatementBalance,
            LedgerBalance = lines.Sum(l => l.Debit - l.Credit)
        };
        // Each call adds a new record, so reconciling the same account on the same date twice
        // keeps both.
        db.CashBankReconciliations.Add(reconciliation);
        await db.SaveChangesAsync();
        return reconciliation;
    }

    public async Task<List<CashBankReconciliation>> GetReconciliationsAsync() =>
        (await db.CashBankReconciliations.ToListAsync()).OrderByDescending(r => r.Date).ToList();

    /// <summary>
    /// A blank filter matches everything; otherwise this is a case-insensitive substring test on
    /// the trimmed filter, with a null value treated as empty.
    /// </summary>
    private static bool Matches(string value, string filter) =>
        string.IsNullOrWhiteSpace(filter) || (value ?? "").Contains(filter.Trim(), StringComparison.OrdinalIgnoreCase);

    private async Task<CashBankAccount> FindAsync(Guid? id) =>
        (id == null ? null : await db.CashBankAccounts.FindAsync(id.Value)) ?? throw new GeneralLedgerException("Choose the cash/bank account.");

    /// <summary>Debits the receiving account with the amount less the fee, the bank fees account with the fee, and credits the paying account.</summary>
    private async Task<Guid> PostAsync(CashBankMovementInput input, string source, Guid debitAccountId, Guid creditAccountId)
    {
        if (input.Amount <= 0)
        {
            throw new GeneralLedgerException("The amount must be more than zero.");
        }
        // A fee equal to the amount is refused, so the receiving account always gets a positive
        // debit.
        if (input.Fee < 0 || input.Fee >= input.Amount)
        {
            throw new GeneralLedgerException("The fee must be zero or more and less than the amount.");
        }
        // Example: amount 1000 with fee 15 debits the receiver 985, debits bank fees 15 and
        // credits the payer 1000, so debits equal credits.
        List<JournalLineInput> lines = [new() { AccountId = debitAccountId, Debit = input.Amount - input.Fee }, new() { AccountId = creditAccountId, Credit = input.Amount }];
        if (input.Fee > 0)
        {
            lines.Add(new() { AccountId = await roles.GetAccountIdAsync(AccountRoleNames.BankFees), Debit = input.Fee });
        }
        // Journals are dated today and tagged with the current authority branch, not with any date
        // from the input.
        var result = await posting.PostAsync(new JournalInput
        {
            Date = DateTime.Today, BranchId = branch.Id, Reference = input.ReferenceId, Description = input.Notes, Source = source, Lines = lines
        });
        // A posting that returns no journal id counts as a failure, and its message is surfaced.
        return result.JournalId ?? throw new GeneralLedgerException(result.Message);
    }
}
