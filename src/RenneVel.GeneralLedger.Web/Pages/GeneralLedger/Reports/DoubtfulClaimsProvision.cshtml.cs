/*
 * Serves the doubtful claims provision page under the provision posting policy; GET prepares no
 * data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.Reports;

[Authorize("GeneralLedger.Provisions.PostDoubtfulClaims")]
public class DoubtfulClaimsProvisionModel : GeneralLedgerPageModel
{
    public void OnGet()
    {
    }
}
