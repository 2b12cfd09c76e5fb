using AbpExt.BranchAuthority.Domain.Shared.Branching;
using Microsoft.EntityFrameworkCore;

namespace RenneVel.GeneralLedger.EntityFrameworkCore;

/// <summary>
/// The module's SQLite database; the host creates it on start.
/// </summary>
public class GeneralLedgerDbContext(DbContextOptions<GeneralLedgerDbContext> options) : DbContext(options)
{
    public DbSet<Branch> Branches => Set<Branch>();
}
