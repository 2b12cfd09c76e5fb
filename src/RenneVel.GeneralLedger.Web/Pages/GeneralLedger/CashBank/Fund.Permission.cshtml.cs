using RenneVel.GeneralLedger.Permissions;
using Microsoft.AspNetCore.Authorization;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.CashBank;

/// <summary>
/// Reached only with the cash-bank Fund permission; GET renders the form without loading data.
/// </summary>
[Authorize(GeneralLedgerPermissions.CashBank.Fund)]
public partial class FundModel : GeneralLedgerPageModel
{
}
