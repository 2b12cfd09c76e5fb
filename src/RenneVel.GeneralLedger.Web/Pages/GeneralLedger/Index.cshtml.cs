/*
 * Page model for the general ledger landing page; its GET does nothing, so the view renders
 * without prepared data.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;
using RenneVel.GeneralLedger.Localization;
using RenneVel.GeneralLedger.Web.Menus;
using Volo.Abp.DependencyInjection;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger;

public class IndexModel : GeneralLedgerPageModel
{
    public void OnGet()
    {

    }
}
