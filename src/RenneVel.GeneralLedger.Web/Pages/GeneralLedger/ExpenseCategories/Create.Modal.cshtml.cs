using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Volo.Abp.AspNetCore.Mvc.UI.RazorPages;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.ExpenseCategories;

/// <summary>
/// Modal-only shell for ExpenseCategory creation.
/// </summary>
public partial class CreateModel : GeneralLedgerPageModel
{
    /// <summary>
    /// Nothing to prepare per request; this model has no post handler.
    /// </summary>
}
