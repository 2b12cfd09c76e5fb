using RenneVel.GeneralLedger.Permissions;
using Microsoft.AspNetCore.Authorization;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.CashBank;

/// <summary>
/// Reached only with the cash-bank Deposit permission; GET renders the page without loading data
/// here.
/// </summary>
[Authorize(GeneralLedgerPermissions.CashBank.Deposit)]
public partial class DepositModel : GeneralLedgerPageModel
{
}
