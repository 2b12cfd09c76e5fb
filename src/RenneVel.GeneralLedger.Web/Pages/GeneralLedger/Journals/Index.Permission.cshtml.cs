using RenneVel.GeneralLedger.Permissions;
using Microsoft.AspNetCore.Authorization;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.Journals;

/// <summary>
/// Reached only with the journals Default permission; GET renders the page without loading data
/// here.
/// </summary>
[Authorize(GeneralLedgerPermissions.Journals.Default)]
public partial class IndexModel : GeneralLedgerPageModel
{
}
