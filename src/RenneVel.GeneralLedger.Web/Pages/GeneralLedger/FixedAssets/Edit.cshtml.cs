/*
 * Serves the fixed asset edit page; an optional Id binds on GET and stays null when omitted.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.FixedAssets;

[Authorize("GeneralLedger.FixedAssets.Edit")]
public partial class EditModel : GeneralLedgerPageModel
{
}
