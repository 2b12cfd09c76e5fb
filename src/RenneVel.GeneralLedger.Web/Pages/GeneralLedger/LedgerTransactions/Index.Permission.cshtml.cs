using RenneVel.GeneralLedger.Permissions;
using Microsoft.AspNetCore.Authorization;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.LedgerTransactions;

/// <summary>
/// Reached only with the ledger-transactions Default permission; GET renders the page and loads
/// nothing here.
/// </summary>
[Authorize(GeneralLedgerPermissions.LedgerTransactions.Default)]
public partial class IndexModel : GeneralLedgerPageModel
{
}
