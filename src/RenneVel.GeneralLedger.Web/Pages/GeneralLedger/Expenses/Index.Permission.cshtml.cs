using RenneVel.GeneralLedger.Permissions;
using Microsoft.AspNetCore.Authorization;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.Expenses;

/// <summary>
/// Reached only with the expenses Default permission; GET renders the page without loading data.
/// </summary>
[Authorize(GeneralLedgerPermissions.Expenses.Default)]
public partial class IndexModel : GeneralLedgerPageModel
{
}
