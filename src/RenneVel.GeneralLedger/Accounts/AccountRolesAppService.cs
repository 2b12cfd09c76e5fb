using Microsoft.EntityFrameworkCore;
using RenneVel.GeneralLedger.EntityFrameworkCore;
using Volo.Abp.DependencyInjection;

namespace RenneVel.GeneralLedger.Accounts;

/// <summary>The roles of the ledger: the module's actions post to the account each role maps to.</summary>
public static class AccountRoleNames
{
    public const string AccountsPayable = "AccountsPayable";
    public const string AccountsReceivable = "AccountsReceivable";
    /// <summary>The parent of the ledger accounts that new cash/bank accounts get.</summary>
    public const string CashAndBank = "CashAndBank";
    public const string CardClearing = "CardClearing";
    public const string BankFees = "BankFees";
    /// <summary>Where opening balance batches put their rounding and reconciliation differences by default.</summary>
    public const string OpeningBalanceEquity = "OpeningBalanceEquity";

    public static readonly string[] All = [AccountsPayable, AccountsReceivable, CashAndBank, CardClearing, BankFees, OpeningBalanceEquity];
}

public class AccountRoleDto
{
    public string Name { get; set; }
    public Guid? AccountId { get; set; }
}

public interface IAccountRolesAppService
{
    Task<List<AccountRoleDto>> GetListAsync();
    Task UpdateAsync(List<AccountRoleDto> roles);
    /// <summary>The account the role maps to; a message when none is set.</summary>
    Task<Guid> GetAccountIdAsync(string role);
}

public class AccountRolesAppService(GeneralLedgerDbContext db) : IAccountRolesAppService, ITransientDependency
{
    public async Task<List<AccountRoleDto>> GetListAsync()
    {
        var saved = await db.AccountRoles.ToDictionaryAsync(r => r.Name, r => r.AccountId);
        return AccountRoleNames.All.Select(n => new AccountRoleDto { Name = n, AccountId = saved.GetValueOrDefault(n) }).ToList();
    }

    public async Task UpdateAsync(List<AccountRoleDto> roles)
    {
        foreach (var role in roles.Where(r => AccountRoleNames.All.Contains(r.Name)))
        {
            if (role.AccountId != null && !await db.Accounts.AnyAsync(a => a.Id == role.AccountId))
            {
                throw new GeneralLedgerException($"The account of role {role.Name} does not exist.");
            }
            var saved = await db.AccountRoles.FindAsync(role.Name);
            if (saved == null)
            {
                db.AccountRoles.Add(new AccountRole { Name = role.Name, AccountId = role.AccountId });
            }
            else
            {
                saved.AccountId = role.AccountId;
            }
        }
        await db.SaveChangesAsync();
    }

    public async Task<Guid> GetAccountIdAsync(string role) =>
        (await db.AccountRoles.FindAsync(role))?.AccountId
        ?? throw new GeneralLedgerException($"No account is set for the role {role}; set it under Account roles.");
}
