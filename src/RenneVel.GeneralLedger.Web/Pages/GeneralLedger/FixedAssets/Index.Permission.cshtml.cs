using RenneVel.GeneralLedger.Permissions;
using Microsoft.AspNetCore.Authorization;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.FixedAssets;

/// <summary>
/// Reached only with the fixed-assets Default permission; GET renders the page without loading data
/// here.
/// </summary>
[Authorize(GeneralLedgerPermissions.FixedAssets.Default)]
public partial class IndexModel : GeneralLedgerPageModel
{
}
