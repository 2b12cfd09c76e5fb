using RenneVel.GeneralLedger.Permissions;
using Microsoft.AspNetCore.Authorization;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.CashBank;

/// <summary>
/// Reached only with the cash-bank Default permission; GET renders the page without loading data.
/// </summary>
[Authorize(GeneralLedgerPermissions.CashBank.Default)]
public partial class IndexModel : GeneralLedgerPageModel
{
}
