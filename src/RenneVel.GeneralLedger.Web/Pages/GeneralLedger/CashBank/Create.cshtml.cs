/*
 * Adds no members; it backs the layout-free dialog for entering an account code and Arabic and
 * English names.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.CashBank;

public partial class CreateModel : GeneralLedgerPageModel
{
}
