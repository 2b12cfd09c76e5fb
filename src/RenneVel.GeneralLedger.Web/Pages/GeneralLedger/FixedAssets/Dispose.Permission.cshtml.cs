using System;
using RenneVel.GeneralLedger.Permissions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.FixedAssets;

[Authorize(GeneralLedgerPermissions.FixedAssets.Dispose)]
public partial class DisposeModel : GeneralLedgerPageModel
{
    /// <summary>
    /// Bound on GET too, so the asset id from the query or route is available; null when the
    /// request carries none.
    /// </summary>
}
