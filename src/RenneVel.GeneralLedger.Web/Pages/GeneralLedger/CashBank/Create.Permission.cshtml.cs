using RenneVel.GeneralLedger.Permissions;
using Microsoft.AspNetCore.Authorization;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.CashBank;

/// <summary>
/// Reached only with the cash-bank Create permission; GET renders the form without loading data.
/// </summary>
[Authorize(GeneralLedgerPermissions.CashBank.Create)]
public partial class CreateModel : GeneralLedgerPageModel
{
}
