/*
 * Razor page model for the ArAging report page, which needs the ArAging permission and, on GET,
 * also checks the general reports permission.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using RenneVel.GeneralLedger.Permissions;
using RenneVel.GeneralLedger.Web.Menus;
using Volo.Abp.Authorization.Permissions;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.Reports;

[Authorize(GeneralLedgerPermissions.Reports.ArAging)]
public class ArAgingModel : GeneralLedgerPageModel
{
    public override async Task OnGetAsync()
    {
        // Awaited so the GET handler completes only after the broader Reports.Default check
        // finishes.
        await CheckPagePermission(GeneralLedgerPermissions.Reports.Default);
    }
}
