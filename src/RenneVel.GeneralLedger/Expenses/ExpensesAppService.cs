/*
 * Keeps expense categories and expenses, and posts each expense as a two-line journal that debits
 * the category's account and credits the paying account for the amount. ApplyAsync checks the
 * input and copies it onto the entity, returning the account to debit. PostAsync posts the
 * journal, stores its id on the expense and saves. Changes never edit a posted journal:
 * RepostAsync posts a reversing journal with debits and credits swapped, then a fresh one. It does
 * this both for a single expense update and for moving a category's expenses to a new account.
 */
using Microsoft.EntityFrameworkCore;
using RenneVel.GeneralLedger.EntityFrameworkCore;
using RenneVel.GeneralLedger.Journals;
using Volo.Abp.DependencyInjection;

namespace RenneVel.GeneralLedger.Expenses;

public class ExpenseCategoryDto
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public Guid? AccountId { get; set; }
    public bool IsActive { get; set; } = true;
    /// <summary>On update: also move the category's posted expenses to the new account.</summary>
    public bool RepostExisting { get; set; }
}

public class ExpenseDto
{
    public Guid Id { get; set; }
    public DateTime Date { get; set; }
    public Guid? CategoryId { get; set; }
    public string CategoryName { get; set; }
    public decimal Amount { get; set; }
    public Guid? PayingAccountId { get; set; }
    public string Note { get; set; }
    public Guid? BranchId { get; set; }
}

public class ExpenseFilterInput
{
    public DateTime? From { get; set; }
    public DateTime? To { get; set; }
    public Guid? CategoryId { get; set; }
}

public interface IExpensesAppService
{
    Task<List<ExpenseCategoryDto>> GetCategoriesAsync();
    Task<ExpenseCategoryDto> CreateCategoryAsync(ExpenseCategoryDto input);
    Task UpdateCategoryAsync(Guid id, ExpenseCategoryDto input);
    Task<List<ExpenseDto>> GetListAsync(ExpenseFilterInput input);
    Task<ExpenseDto> GetAsync(Guid id);
    Task<Guid> CreateAsync(ExpenseDto input);
    Task UpdateAsync(Guid id, ExpenseDto input);
}

/// <summary>Expense categories and expenses; saving an expense posts expense debit, paying account credit.</summary>
public class ExpensesAppService(GeneralLedgerDbContext db, IJournalPostingService posting) : IExpensesAppService, ITransientDependency
{
    public async Task<List<ExpenseCategoryDto>> GetCategoriesAsync() =>
        (await db.ExpenseCategories.ToListAsync()).OrderBy(c => c.Name)
            .Select(c => new ExpenseCategoryDto { Id = c.Id, Name = c.Name, AccountId = c.AccountId, IsActive = c.IsActive }).ToList();

    public async Task<ExpenseCategoryDto> CreateCategoryAsync(ExpenseCategoryDto input)
    {
        var category = new ExpenseCategory { Id = Guid.NewGuid() };
        await ApplyCategoryAsync(category, input);
        db.ExpenseCategories.Add(category);
        await db.SaveChangesAsync();
        input.Id = category.Id;
        return input;
    }

    public async Task UpdateCategoryAsync(Guid id, ExpenseCategoryDto input)
    {
        var category = await db.ExpenseCategories.FindAsync(id) ?? throw new GeneralLedgerException("The expense category does not exist.");
        // The old account is captured before ApplyCategoryAsync overwrites it, so a move can be
        // detected.
        var oldAccountId = category.AccountId;
        await ApplyCategoryAsync(category, input);
        // Reposting happens only on request, and only when the old and new accounts are both set
        // and differ.
        if (input.RepostExisting && oldAccountId != null && category.AccountId != null && oldAccountId != category.AccountId)
        {
            foreach (var expense in await db.Expenses.Where(e => e.CategoryId == id).ToListAsync())
            {
                // Each expense's own journal lines are mirrored, then a new journal debits the new
                // account; the date, amount and paying account stay the same.
                await RepostAsync(expense, await db.JournalLines.Where(l => l.JournalId == expense.JournalId).ToListAsync(), category.AccountId.Value);
            }
        }
        await db.SaveChangesAsync();
    }

    public async Task<List<ExpenseDto>> GetListAsync(ExpenseFilterInput input)
    {
        // A comparison of nullable dates is false when either date is null, so only a real
        // inverted range fails.
        if (input.From > input.To)
        {
            throw new GeneralLedgerException("The start date is after the end date.");
        }
        var query = db.Expenses.AsQueryable();
        // Both bounds use the date part and are inclusive; ApplyAsync stores expense dates without
        // a time, so a To date covers that whole day.
        if (input.From != null) query = query.Where(e => e.Date >= input.From.Value.Date);
        if (input.To != null) query = query.Where(e => e.Date <= input.To.Value.Date);
        if (input.CategoryId != null) query = query.Where(e => e.CategoryId == input.CategoryId);
        var categories = await db.ExpenseCategories.ToDictionaryAsync(c => c.Id, c => c.Name);
        // Ordering runs in the database and mapping in memory; an expense whose category row is
        // gone shows a null name.
        return (await query.OrderByDescending(e => e.Date).ToListAsync()).Select(e => new ExpenseDto
        {
            Id = e.Id, Date = e.Date, CategoryId = e.CategoryId, CategoryName = categories.GetValueOrDefault(e.CategoryId),
            Amount = e.Amount, PayingAccountId = e.PayingAccountId, Note = e.Note, BranchId = e.BranchId
        }).ToList();
    }

    /// <summary>
    /// Loads the whole unfiltered list and picks the id, so an unknown id throws the not-found
    /// message.
    /// </summary>
    public async Task<ExpenseDto> GetAsync(Guid id) =>
        (await GetListAsync(new ExpenseFilterInput())).FirstOrDefault(e => e.Id == id) ?? throw new GeneralLedgerException("The expense does not exist.");

    public async Task<Guid> CreateAsync(ExpenseDto input)
    {
        var expense = new Expense { Id = Guid.NewGuid() };
        var accountId = await ApplyAsync(expense, input);
        db.Expenses.Add(expense);
        // PostAsync calls SaveChanges only after the posting succeeds and the journal id is set,
        // which also saves the new expense.
        await PostAsync(expense, "Expense", accountId, expense.PayingAccountId);
        return expense.Id;
    }

    public async Task UpdateAsync(Guid id, ExpenseDto input)
    {
        var expense = await db.Expenses.FindAsync(id) ?? throw new GeneralLedgerException("The expense does not exist.");
        // The old lines are read before ApplyAsync and the repost, while JournalId still points at
        // the journal to undo.
        var old = await db.JournalLines.Where(l => l.JournalId == expense.JournalId).ToListAsync();
        await RepostAsync(expense, old, await ApplyAsync(expense, input));
    }

    /// <summary>Posts the mirror of the expense's last journal on that journal's date and branch, then the journal of its present values.</summary>
    private async Task RepostAsync(Expense expense, List<JournalLine> old, Guid accountId)
    {
        var journal = await db.Journals.FindAsync(expense.JournalId);
        var reversal = await posting.PostAsync(new JournalInput
        {
            Date = journal.Date, BranchId = journal.BranchId, Reference = "Expense correction", Description = expense.Note, Source = "Expense",
            Lines = old.Select(l => new JournalLineInput { AccountId = l.AccountId, Debit = l.Credit, Credit = l.Debit }).ToList()
        });
        if (!reversal.IsSuccess)
        {
            throw new GeneralLedgerException(reversal.Message);
        }
        // The new journal's id replaces the old one on the expense, so a later repost reverses
        // this journal rather than the first.
        await PostAsync(expense, "Expense", accountId, expense.PayingAccountId);
    }

    private async Task PostAsync(Expense expense, string reference, Guid debitAccountId, Guid creditAccountId)
    {
        var result = await posting.PostAsync(new JournalInput
        {
            Date = expense.Date, BranchId = expense.BranchId, Reference = reference, Description = expense.Note, Source = "Expense",
            Lines = [new() { AccountId = debitAccountId, Debit = expense.Amount }, new() { AccountId = creditAccountId, Credit = expense.Amount }]
        });
        if (!result.IsSuccess)
        {
            throw new GeneralLedgerException(result.Message);
        }
        expense.JournalId = result.JournalId.Value;
        // This save stores the expense, its new journal id and any earlier tracked changes
        // together.
        await db.SaveChangesAsync();
    }

    private async Task ApplyCategoryAsync(ExpenseCategory category, ExpenseCategoryDto input)
    {
        if (string.IsNullOrWhiteSpace(input.Name))
        {
            throw new GeneralLedgerException("An expense category needs a name.");
        }
        // A null account is allowed, but ApplyAsync then refuses expenses in that category.
        if (input.AccountId != null && !await db.Accounts.AnyAsync(a => a.Id == input.AccountId))
        {
            throw new GeneralLedgerException("The account of the category does not exist.");
        }
        category.Name = input.Name.Trim();
        category.AccountId = input.AccountId;
        category.IsActive = input.IsActive;
    }

    /// <summary>Checks and copies the input; returns the expense account the category posts to.</summary>
    private async Task<Guid> ApplyAsync(Expense expense, ExpenseDto input)
    {
        // A null id and an unknown id give the same message.
        var category = input.CategoryId == null ? null : await db.ExpenseCategories.FindAsync(input.CategoryId.Value);
        if (category == null)
        {
            throw new GeneralLedgerException("Choose the expense category.");
        }
        if (category.AccountId == null)
        {
            throw new GeneralLedgerException($"The category {category.Name} has no expense account.");
        }
        if (input.Amount <= 0)
        {
            throw new GeneralLedgerException("The amount must be more than zero.");
        }
        if (input.PayingAccountId == null)
        {
            throw new GeneralLedgerException("Choose the paying account.");
        }
        // An unset date means today, and any time part is dropped.
        expense.Date = input.Date == default ? DateTime.Today : input.Date.Date;
        expense.CategoryId = category.Id;
        expense.Amount = input.Amount;
        expense.PayingAccountId = input.PayingAccountId.Value;
        expense.Note = input.Note;
        // An update without a branch keeps the expense's branch; a new expense without one has
        // none.
        expense.BranchId = input.BranchId ?? expense.BranchId;
        return category.AccountId.Value;
    }
}
