/*
 * Serves the payable settlement page; an optional Id binds on GET and stays null when the request
 * omits it.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.Payables;

[Authorize("GeneralLedger.Payables.Settle")]
public class SettleModel : GeneralLedgerPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid? Id { get; set; }

    public void OnGet()
    {
    }
}
