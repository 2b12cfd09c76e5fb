/*
 * Serves the payable settlement page; an optional Id binds on GET and stays null when the request
 * omits it.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.Payables;

[Authorize("GeneralLedger.Payables.Settle")]
public partial class SettleModel : GeneralLedgerPageModel
{
}
