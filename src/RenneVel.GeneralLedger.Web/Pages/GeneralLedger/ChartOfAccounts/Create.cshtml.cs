/*
 * Serves the account creation page; an optional ParentId binds on GET and stays null when omitted.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.ChartOfAccounts;

[Authorize("GeneralLedger.ChartOfAccounts.Create")]
public class CreateModel : GeneralLedgerPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid? ParentId { get; set; }

    public void OnGet()
    {
    }
}
