/*
 * Serves the fixed asset creation page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.FixedAssets;

[Authorize("GeneralLedger.FixedAssets.Create")]
public partial class CreateModel : GeneralLedgerPageModel
{
    public void OnGet()
    {
    }
}
