/*
 * Chart of accounts service over the EF context that lists, reads, creates, updates and deletes
 * accounts. Every read goes through ToDtosAsync, which adds each account's leaf flag and posted
 * balance. Create and update both run ApplyAsync's checks before saving and then read the account
 * back. Delete refuses accounts that have children or journal lines.
 */
using Microsoft.EntityFrameworkCore;
using RenneVel.GeneralLedger.EntityFrameworkCore;
using Volo.Abp.Application.Dtos;
using Volo.Abp.DependencyInjection;

namespace RenneVel.GeneralLedger.Accounts;

public class AccountsAppService(GeneralLedgerDbContext db) : IAccountsAppService, ITransientDependency
{
    public async Task<PagedResultDto<AccountDto>> GetListAsync(GetAccountListRequestInput input)
    {
        // All accounts and their balances are loaded, then filtered, sorted by code and paged in
        // memory.
        var all = await ToDtosAsync(await db.Accounts.ToListAsync());
        var items = all.Where(a => input.ActiveFilter switch
            {
                AccountActiveFilter.Active => a.IsActive,
                AccountActiveFilter.Inactive => !a.IsActive,
                _ => true
            })
            .Where(a => !input.OnlyLeaf || a.IsLeaf)
            .Where(a => input.ParentId == null || a.ParentId == input.ParentId)
            .Where(a => string.IsNullOrWhiteSpace(input.Filter)
                        || a.Code.Contains(input.Filter, StringComparison.OrdinalIgnoreCase)
                        || a.Name.Contains(input.Filter, StringComparison.OrdinalIgnoreCase))
            .OrderBy(a => a.Code, StringComparer.Ordinal)
            .ToList();
        // The total is the filtered count before paging, e.g. 120 matches with SkipCount 100 and
        // MaxResultCount 50 give 120 and 20 items.
        return new PagedResultDto<AccountDto>(items.Count, items.Skip(input.SkipCount).Take(input.MaxResultCount).ToList());
    }

    /// <summary>
    /// A missing id throws in FindAsync before any mapping.
    /// </summary>
    public async Task<AccountDto> GetAsync(Guid id) => (await ToDtosAsync([await FindAsync(id)])).Single();

    public async Task<AccountDto> CreateAsync(CreateUpdateAccountDto input)
    {
        var account = new Account { Id = Guid.NewGuid() };
        await ApplyAsync(account, input);
        db.Accounts.Add(account);
        await db.SaveChangesAsync();
        return await GetAsync(account.Id);
    }

    public async Task<AccountDto> UpdateAsync(Guid id, CreateUpdateAccountDto input)
    {
        var account = await FindAsync(id);
        await ApplyAsync(account, input);
        await db.SaveChangesAsync();
        return await GetAsync(id);
    }

    public async Task DeleteAsync(Guid id)
    {
        var account = await FindAsync(id);
        // Children are checked before postings, so an account that has both gets the sub account
        // message.
        if (await db.Accounts.AnyAsync(a => a.ParentId == id))
        {
            throw new GeneralLedgerException("An account with sub accounts can't be deleted.");
        }
        if (await db.JournalLines.AnyAsync(l => l.AccountId == id))
        {
            throw new GeneralLedgerException("An account with postings can't be deleted.");
        }
        db.Accounts.Remove(account);
        await db.SaveChangesAsync();
    }

    private async Task<Account> FindAsync(Guid id) =>
        await db.Accounts.FindAsync(id) ?? throw new GeneralLedgerException("The account does not exist.");

    private async Task ApplyAsync(Account account, CreateUpdateAccountDto input)
    {
        if (string.IsNullOrWhiteSpace(input.Code) || string.IsNullOrWhiteSpace(input.Name))
        {
            throw new GeneralLedgerException("An account needs a code and a name.");
        }
        var code = input.Code.Trim();
        // The trimmed code is compared with stored codes, leaving out the account itself so an
        // update can keep its own code.
        if (await db.Accounts.AnyAsync(a => a.Code == code && a.Id != account.Id))
        {
            throw new GeneralLedgerException($"The code {code} is used by another account.");
        }
        // Walks up from the requested parent to the root. Meeting the account on the way would
        // make a cycle, e.g. placing A under its child B finds B and then A. A null ParentId skips
        // the loop and makes the account a root.
        for (var parentId = input.ParentId; parentId != null;)
        {
            var parent = await db.Accounts.FindAsync(parentId.Value) ?? throw new GeneralLedgerException("The parent account does not exist.");
            if (parent.Id == account.Id)
            {
                throw new GeneralLedgerException("An account can't be placed under itself.");
            }
            parentId = parent.ParentId;
        }
        account.Code = code;
        account.Name = input.Name.Trim();
        // A type change clears the imported Nature, so Side falls back to the new type's default.
        if (account.Type != input.Type)
        {
            account.Nature = null;
        }
        account.Type = input.Type;
        account.ParentId = input.ParentId;
        account.IsActive = input.IsActive;
    }

    private async Task<List<AccountDto>> ToDtosAsync(List<Account> accounts)
    {
        var ids = accounts.Select(a => a.Id).ToList();
        // Every account that is the parent of some account; any account not in this list is a
        // leaf.
        var parents = await db.Accounts.Where(a => a.ParentId != null).Select(a => a.ParentId.Value).Distinct().ToListAsync();
        var lines = await db.JournalLines.Where(l => ids.Contains(l.AccountId)).Select(l => new { l.AccountId, l.Debit, l.Credit }).ToListAsync();
        // The balance is debit minus credit over all the account's lines, and an account with no
        // lines gets 0 from GetValueOrDefault.
        var balances = lines.GroupBy(l => l.AccountId).ToDictionary(g => g.Key, g => g.Sum(l => l.Debit - l.Credit));
        return accounts.Select(a => new AccountDto
        {
            Id = a.Id, Code = a.Code, Name = a.Name, Type = a.Type, ParentId = a.ParentId, IsActive = a.IsActive,
            IsLeaf = !parents.Contains(a.Id), Balance = balances.GetValueOrDefault(a.Id), Nature = a.Side
        }).ToList();
    }
}
