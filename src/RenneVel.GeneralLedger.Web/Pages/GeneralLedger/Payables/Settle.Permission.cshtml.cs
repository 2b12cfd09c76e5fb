using System;
using RenneVel.GeneralLedger.Permissions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.Payables;

/// <summary>
/// Bound on GET as well as POST, so the id from the query string or route reaches the page; it
/// stays null when absent.
/// </summary>
[Authorize(GeneralLedgerPermissions.Payables.Settle)]
public partial class SettleModel : GeneralLedgerPageModel
{
}
