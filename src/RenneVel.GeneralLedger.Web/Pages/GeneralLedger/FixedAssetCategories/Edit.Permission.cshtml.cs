using System;
using RenneVel.GeneralLedger.Permissions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.FixedAssetCategories;

[Authorize(GeneralLedgerPermissions.FixedAssetCategories.Edit)]
public partial class EditModel : GeneralLedgerPageModel
{
    /// <summary>
    /// Bound on GET too, so the category id from the query or route is available; null when none is
    /// given.
    /// </summary>
}
