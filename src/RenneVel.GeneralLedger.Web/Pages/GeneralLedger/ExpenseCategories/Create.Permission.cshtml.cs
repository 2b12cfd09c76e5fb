using RenneVel.GeneralLedger.Permissions;
using Microsoft.AspNetCore.Authorization;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.ExpenseCategories;

/// <summary>
/// Reached only with the expense-categories Create permission; GET renders the empty form without
/// loading data.
/// </summary>
[Authorize(GeneralLedgerPermissions.ExpenseCategories.Create)]
public partial class CreateModel : GeneralLedgerPageModel
{
}
