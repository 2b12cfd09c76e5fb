using RenneVel.GeneralLedger.Permissions;
using Microsoft.AspNetCore.Authorization;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.ExpenseCategories;

/// <summary>
/// Reached only with the expense-categories Default permission; GET renders the page and loads
/// nothing here.
/// </summary>
[Authorize(GeneralLedgerPermissions.ExpenseCategories.Default)]
public partial class IndexModel : GeneralLedgerPageModel
{
}
