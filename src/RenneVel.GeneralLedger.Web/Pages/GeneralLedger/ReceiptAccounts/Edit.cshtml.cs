/*
 * Serves the receipt account edit page; the account Id binds from the route or query on GET for
 * the view.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.ReceiptAccounts;

[Authorize("GeneralLedger.ReceiptAccounts.Edit")]
public class EditModel : GeneralLedgerPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid Id { get; set; }

    public void OnGet()
    {
    }
}
