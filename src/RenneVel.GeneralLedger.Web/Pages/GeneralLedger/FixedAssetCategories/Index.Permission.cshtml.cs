using RenneVel.GeneralLedger.Permissions;
using Microsoft.AspNetCore.Authorization;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.FixedAssetCategories;

/// <summary>
/// Reached only with the fixed-asset-categories Default permission; GET renders the page and loads
/// nothing here.
/// </summary>
[Authorize(GeneralLedgerPermissions.FixedAssetCategories.Default)]
public partial class IndexModel : GeneralLedgerPageModel
{
}
