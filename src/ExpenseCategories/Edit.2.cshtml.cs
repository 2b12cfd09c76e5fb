/*
 * Serves the expense category edit page; the category Id binds from the route or query on GET.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.ExpenseCategories;

[Authorize("GeneralLedger.ExpenseCategories.Edit")]
public class EditModel : GeneralLedgerPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid Id { get; set; }

    public void OnGet()
    {
    }
}
