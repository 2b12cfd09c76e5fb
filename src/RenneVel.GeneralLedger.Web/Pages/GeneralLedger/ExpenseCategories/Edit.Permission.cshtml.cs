using RenneVel.GeneralLedger.Permissions;
using Microsoft.AspNetCore.Authorization;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.ExpenseCategories;

/// <summary>
/// Reached only with the expense-categories Edit permission; GET renders the form without loading
/// data.
/// </summary>
[Authorize(GeneralLedgerPermissions.ExpenseCategories.Edit)]
public partial class EditModel : GeneralLedgerPageModel
{
}
