/*
 * Page model for the payables list, adding no handlers or properties to its base.
 */
using RenneVel.GeneralLedger.Web.Pages;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.Payables;

public partial class IndexModel : GeneralLedgerPageModel
{
}
