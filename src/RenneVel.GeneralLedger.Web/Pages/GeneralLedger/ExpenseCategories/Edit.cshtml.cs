/*
 * Renders the expense category edit page on GET, binding the category Id for the view without
 * loading anything.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using RenneVel.GeneralLedger.Localization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Localization;
using Volo.Abp.AspNetCore.Mvc.UI.RazorPages;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.ExpenseCategories;

public partial class EditModel : GeneralLedgerPageModel
{
    /// <summary>
    /// Non-nullable, so a request without an Id still yields a default value, not null.
    /// </summary>
    [BindProperty(SupportsGet = true)]
    public Guid Id { get; set; }

    public async Task<IActionResult> OnGetAsync()
    {
        return Page();
    }
}
