using RenneVel.GeneralLedger.Permissions;
using Microsoft.AspNetCore.Authorization;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.OpeningBalance;

/// <summary>
/// Reached only by users holding the opening-balance Post permission; the page itself does no
/// server-side work on GET.
/// </summary>
[Authorize(GeneralLedgerPermissions.OpeningBalances.Post)]
public partial class IndexModel : GeneralLedgerPageModel
{
}
