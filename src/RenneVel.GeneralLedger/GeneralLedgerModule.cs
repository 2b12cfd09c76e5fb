/*
 * Registers the ledger's SQLite context with the Default connection string.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using RenneVel.GeneralLedger.EntityFrameworkCore;
using Stubs;
using Volo.Abp.Modularity;

namespace RenneVel.GeneralLedger;

/// <summary>
/// Contracts, application services and persistence of the General Ledger.
/// </summary>
[DependsOn(typeof(StandInsModule))]
public class GeneralLedgerModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        var connectionString = context.Services.GetConfiguration().GetConnectionString("Default");
        context.Services.AddDbContext<GeneralLedgerDbContext>(options => options.UseSqlite(connectionString));
        // Code that asks for the base DbContext gets the same scoped GeneralLedgerDbContext
        // instance.
        context.Services.AddScoped<DbContext>(provider => provider.GetRequiredService<GeneralLedgerDbContext>());
    }
}
