/*
 * Serves the payables list page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.Payables;

[Authorize("GeneralLedger.Payables")]
public partial class IndexModel : GeneralLedgerPageModel
{
    public void OnGet()
    {
    }
}
