/*
 * Serves the expense category creation page under its policy; GET prepares no data.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.ExpenseCategories;

[Authorize("GeneralLedger.ExpenseCategories.Create")]
public partial class CreateModel : GeneralLedgerPageModel
{
}
