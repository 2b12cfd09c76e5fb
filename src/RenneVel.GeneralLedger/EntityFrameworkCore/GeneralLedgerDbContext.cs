/*
 * Exposes the general ledger's tables as sets on one Entity Framework context, each property
 * returning Set<T>() for its entity. The model adds two rules beyond the conventions: account
 * codes are unique, and account roles are keyed by their name.
 */
using AbpExt.BranchAuthority.Domain.Shared.Branching;
using Microsoft.EntityFrameworkCore;
using RenneVel.GeneralLedger.Accounts;
using RenneVel.GeneralLedger.CashBank;
using RenneVel.GeneralLedger.Expenses;
using RenneVel.GeneralLedger.FixedAssets;
using RenneVel.GeneralLedger.Journals;
using RenneVel.GeneralLedger.OpeningBalance;
using RenneVel.GeneralLedger.Payables;

namespace RenneVel.GeneralLedger.EntityFrameworkCore;

/// <summary>
/// The module's SQLite database; the host creates it on start.
/// </summary>
public class GeneralLedgerDbContext(DbContextOptions<GeneralLedgerDbContext> options) : DbContext(options)
{
    public DbSet<Branch> Branches => Set<Branch>();
    public DbSet<Account> Accounts => Set<Account>();
    public DbSet<AccountRole> AccountRoles => Set<AccountRole>();
    public DbSet<Journal> Journals => Set<Journal>();
    public DbSet<JournalLine> JournalLines => Set<JournalLine>();
    public DbSet<ExpenseCategory> ExpenseCategories => Set<ExpenseCategory>();
    public DbSet<Expense> Expenses => Set<Expense>();
    public DbSet<CashBankAccount> CashBankAccounts => Set<CashBankAccount>();
    public DbSet<CashBankReconciliation> CashBankReconciliations => Set<CashBankReconciliation>();
    public DbSet<Payable> Payables => Set<Payable>();
    public DbSet<PaymentInstrument> PaymentInstruments => Set<PaymentInstrument>();
    public DbSet<ReceiptAccount> ReceiptAccounts => Set<ReceiptAccount>();
    public DbSet<FixedAssetCategory> FixedAssetCategories => Set<FixedAssetCategory>();
    public DbSet<FixedAsset> FixedAssets => Set<FixedAsset>();
    public DbSet<OpeningBalanceBatch> OpeningBalanceBatches => Set<OpeningBalanceBatch>();

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // The unique code lets imports and cash/bank creation look accounts up by code, and saving
        // a second account with an existing code fails.
        modelBuilder.Entity<Account>().HasIndex(a => a.Code).IsUnique();
        // With the name as key, FindAsync takes the role name, and each role names at most one
        // account.
        modelBuilder.Entity<AccountRole>().HasKey(r => r.Name);
    }
}
