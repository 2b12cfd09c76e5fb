using RenneVel.GeneralLedger.Permissions;
using Microsoft.AspNetCore.Authorization;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.Expenses;

/// <summary>
/// Reached only with the expenses Create permission; GET renders the form without loading data.
/// </summary>
[Authorize(GeneralLedgerPermissions.Expenses.Create)]
public partial class CreateModel : GeneralLedgerPageModel
{
}
