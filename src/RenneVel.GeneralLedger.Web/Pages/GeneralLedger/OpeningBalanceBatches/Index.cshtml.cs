/*
 * Backs the opening-balance batches page with a GET handler that does nothing, so the markup and
 * its script build the filters and table.
 */
using System.Threading.Tasks;
using RenneVel.GeneralLedger.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Volo.Abp.AspNetCore.Mvc.UI.RazorPages;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.OpeningBalanceBatches;

public partial class IndexModel : GeneralLedgerPageModel
{
    public Task OnGetAsync()
    {
        return Task.CompletedTask;
    }
}
