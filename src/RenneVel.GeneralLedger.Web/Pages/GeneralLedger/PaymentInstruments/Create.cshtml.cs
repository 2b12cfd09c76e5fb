/*
 * Serves the payment instrument creation page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.PaymentInstruments;

[Authorize("GeneralLedger.PaymentInstruments.Create")]
public class CreateModel : GeneralLedgerPageModel
{
    public void OnGet()
    {
    }
}
