// Stand-in for AbpExt.BranchAuthority (not served here): branches come from the Branches table of
// the host's database; the current branch is the one the "BranchId" cookie names, else the first
// by code; the stand-in user may work in every branch.
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using AbpExt.BranchAuthority.Abstractions.States;
using AbpExt.BranchAuthority.Domain.Shared.Branching;
using Volo.Abp.DependencyInjection;

namespace AbpExt.BranchAuthority.Domain.Shared.Branching
{
    public class BranchInfo
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }

    public class Branch
    {
        public Guid Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }
}

namespace AbpExt.BranchAuthority.Abstractions.States
{
    public class BranchState
    {
        public Guid Id { get; set; }
        public BranchInfo BranchInfo { get; set; }
    }

    public interface IBranchProvider
    {
        Task<List<BranchState>> GetAllAsync();
    }

    public class BranchProvider(DbContext dbContext) : IBranchProvider, ITransientDependency
    {
        public async Task<List<BranchState>> GetAllAsync() =>
            (await dbContext.Set<Branch>().OrderBy(b => b.Code).ToListAsync())
            .Select(b => new BranchState { Id = b.Id, BranchInfo = new BranchInfo { Code = b.Code, Name = b.Name } })
            .ToList();
    }
}

namespace AbpExt.BranchAuthority.Abstractions
{
    public interface IBranchContextAccessor
    {
        bool IsBranchingEnabled { get; }
    }

    public interface ICurrentAuthorityBranch
    {
        Guid? Id { get; }
        string Name { get; }
    }

    public class BranchContextAccessor(IConfiguration configuration) : IBranchContextAccessor, ITransientDependency
    {
        public bool IsBranchingEnabled => !string.Equals(configuration["Branching:Enabled"], "false", StringComparison.OrdinalIgnoreCase);
    }

    public class CurrentAuthorityBranch : ICurrentAuthorityBranch, IScopedDependency
    {
        public CurrentAuthorityBranch(DbContext dbContext, IHttpContextAccessor httpContextAccessor)
        {
            var branches = dbContext.Set<Branch>().OrderBy(b => b.Code).ToList();
            var cookie = httpContextAccessor.HttpContext?.Request.Cookies["BranchId"];
            var branch = branches.FirstOrDefault(b => b.Id.ToString() == cookie) ?? branches.FirstOrDefault();
            Id = branch?.Id;
            Name = branch?.Name;
        }

        public Guid? Id { get; }
        public string Name { get; }
    }
}
