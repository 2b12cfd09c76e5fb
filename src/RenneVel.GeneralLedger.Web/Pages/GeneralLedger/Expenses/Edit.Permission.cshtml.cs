using RenneVel.GeneralLedger.Permissions;
using Microsoft.AspNetCore.Authorization;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.Expenses;

/// <summary>
/// Reached only with the expenses Edit permission; GET renders the form without loading data.
/// </summary>
[Authorize(GeneralLedgerPermissions.Expenses.Edit)]
public partial class EditModel : GeneralLedgerPageModel
{
}
