/*
 * Serves the expense category edit page; the category Id binds from the route or query on GET.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.ExpenseCategories;

[Authorize("GeneralLedger.ExpenseCategories.Edit")]
public partial class EditModel : GeneralLedgerPageModel
{
}
