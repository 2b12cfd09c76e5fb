/*
 * Serves the expense categories list page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.ExpenseCategories;

[Authorize("GeneralLedger.ExpenseCategories")]
public partial class IndexModel : GeneralLedgerPageModel
{
    public void OnGet()
    {
    }
}
