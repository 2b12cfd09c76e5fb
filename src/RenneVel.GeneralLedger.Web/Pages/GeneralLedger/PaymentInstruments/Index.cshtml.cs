/*
 * Serves the payment instruments list page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.PaymentInstruments;

[Authorize("GeneralLedger.PaymentInstruments")]
public class IndexModel : GeneralLedgerPageModel
{
    public void OnGet()
    {
    }
}
