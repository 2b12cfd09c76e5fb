/*
 * Defines the contract and data shapes for listing, reading, creating, updating and deleting
 * ledger accounts. List requests page through PagedResultRequestDto and narrow results by active
 * state, leaf-only, a text filter and a parent id. One input shape serves both create and update.
 */
using RenneVel.GeneralLedger.Enums;
using Volo.Abp.Application.Dtos;

namespace RenneVel.GeneralLedger.Accounts;

/// <summary>
/// Zero is All, so a request that never sets the filter asks for active and inactive accounts
/// alike.
/// </summary>
public enum AccountActiveFilter
{
    All = 0,
    Active = 1,
    Inactive = 2
}

public class GetAccountListRequestInput : PagedResultRequestDto
{
    public AccountActiveFilter ActiveFilter { get; set; }
    public bool OnlyLeaf { get; set; }
    public string Filter { get; set; }
    public Guid? ParentId { get; set; }
}

public class AccountDto
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public AccountType Type { get; set; }
    public Guid? ParentId { get; set; }
    public bool IsActive { get; set; }
    public bool IsLeaf { get; set; }
    /// <summary>Debit or Credit.</summary>
    public string Nature { get; set; }
    /// <summary>Posted debits less credits on this account itself.</summary>
    public decimal Balance { get; set; }
}

public class CreateUpdateAccountDto
{
    public string Code { get; set; }
    public string Name { get; set; }
    public AccountType Type { get; set; }
    public Guid? ParentId { get; set; }
    /// <summary>
    /// Defaults to true, so an input that never sets it asks for an active account.
    /// </summary>
    public bool IsActive { get; set; } = true;
}

public interface IAccountsAppService
{
    Task<PagedResultDto<AccountDto>> GetListAsync(GetAccountListRequestInput input);
    Task<AccountDto> GetAsync(Guid id);
    Task<AccountDto> CreateAsync(CreateUpdateAccountDto input);
    Task<AccountDto> UpdateAsync(Guid id, CreateUpdateAccountDto input);
    Task DeleteAsync(Guid id);
}
