/*
 * Page model that only carries an Id, which the view writes into a hidden input.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.PaymentInstruments
{
    public partial class EditModel : GeneralLedgerPageModel
    {
    }
}
