using RenneVel.GeneralLedger.Permissions;
using Microsoft.AspNetCore.Authorization;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.FixedAssets;

/// <summary>
/// Reached only with the fixed-assets Create permission; GET renders the empty form without loading
/// data.
/// </summary>
[Authorize(GeneralLedgerPermissions.FixedAssets.Create)]
public partial class CreateModel : GeneralLedgerPageModel
{
}
