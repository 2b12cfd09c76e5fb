using RenneVel.GeneralLedger.Permissions;
using Microsoft.AspNetCore.Authorization;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.FixedAssetCategories;

/// <summary>
/// Reached only with the fixed-asset-categories Create permission; GET renders the empty form
/// without loading data.
/// </summary>
[Authorize(GeneralLedgerPermissions.FixedAssetCategories.Create)]
public partial class CreateModel : GeneralLedgerPageModel
{
}
