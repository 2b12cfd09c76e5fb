/*
 * Host module that depends on the ledger's web module, and through it on everything that module
 * itself depends on.
 */
using RenneVel.GeneralLedger.Web;
using Volo.Abp.Modularity;

namespace RenneVel.GeneralLedger.Host;

[DependsOn(typeof(GeneralLedgerWebModule))]
public class GeneralLedgerHostModule : AbpModule
{
}
