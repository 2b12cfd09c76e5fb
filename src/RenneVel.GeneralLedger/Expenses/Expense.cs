namespace RenneVel.GeneralLedger.Expenses;

/// <summary>A kind of expense and the expense account it posts to.</summary>
public class ExpenseCategory
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public Guid? AccountId { get; set; }
    public bool IsActive { get; set; } = true;
}

/// <summary>An expense paid from a cash/bank or payable account; <see cref="JournalId"/> is its posting.</summary>
public class Expense
{
    public Guid Id { get; set; }
    public DateTime Date { get; set; }
    public Guid CategoryId { get; set; }
    public decimal Amount { get; set; }
    public Guid PayingAccountId { get; set; }
    public string Note { get; set; }
    public Guid? BranchId { get; set; }
    public Guid JournalId { get; set; }
}
