/*
 * Serves the fixed asset disposal page; an optional Id binds on GET and stays null when omitted.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.FixedAssets;

[Authorize("GeneralLedger.FixedAssets.Dispose")]
public partial class DisposeModel : GeneralLedgerPageModel
{
}
