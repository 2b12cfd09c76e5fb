/*
 * Adds no members and inherits everything from GeneralLedgerPageModel; it backs the layout-free
 * wallet cash-out dialog view.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.CashBank;

public partial class CashOutModel : GeneralLedgerPageModel
{
}
