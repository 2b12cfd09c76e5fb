/*
 * Serves the bank reconciliation report page; both GET handlers run inside OnPageActionAsync, fill
 * Model from the page toolbar helper and render the page.
 */
using RenneVel.GeneralLedger.AccountBalances;
using RenneVel.GeneralLedger.Accounts;
using RenneVel.GeneralLedger.Localization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using System.Threading.Tasks;
using Volo.Abp.AspNetCore.Components.Web.Theming.PageToolbars;
using Volo.Abp.AspNetCore.Mvc.UI.RazorPages;
using Volo.Abp.Authorization.Permissions;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Localization;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.Reports;

public partial class BankReconciliationModel : GeneralLedgerPageModel
{
    public ReportViewModel Model { get; set; } = null!;

    /// <summary>
    /// The named Data handler returns exactly what the plain GET returns.
    /// </summary>
    public virtual Task<IActionResult> OnGetDataAsync() =>
        OnGetAsync();

    public virtual async Task<IActionResult> OnGetAsync() =>
        await OnPageActionAsync(async () =>
        {
            Model = await ToolbarHelper.GetPageToolbarViewModelAsync<ReportViewModel>(ToolbarProvider);

            return Page();
        });

    /// <summary>
    /// Has no members; it only types the toolbar helper's result.
    /// </summary>
    public class ReportViewModel
    {
    }
}
