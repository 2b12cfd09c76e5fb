/*
 * Serves the payment instrument edit page; the instrument Id binds from the route or query on GET.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.PaymentInstruments;

[Authorize("GeneralLedger.PaymentInstruments.Edit")]
public partial class EditModel : GeneralLedgerPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid Id { get; set; }

    public void OnGet()
    {
    }
}
