/*
 * Serves the account edit page; the account Id binds from the route or query on GET.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.ChartOfAccounts;

[Authorize("GeneralLedger.ChartOfAccounts.Edit")]
public class EditModel : GeneralLedgerPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid Id { get; set; }

    public void OnGet()
    {
    }
}
