/*
 * Serves the revenue collections report page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.Reports;

[Authorize("GeneralLedger.Reports.Revenue")]
public class RevenueCollectionsModel : GeneralLedgerPageModel
{
    public void OnGet()
    {
    }
}
