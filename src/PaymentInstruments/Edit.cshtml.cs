/*
 * Page model that only carries an Id, which the view writes into a hidden input.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.PaymentInstruments
{
    public class EditModel : RenneVelGeneralLedgerRazorPage
    {
        public string Id { get; set; }
    }
}
