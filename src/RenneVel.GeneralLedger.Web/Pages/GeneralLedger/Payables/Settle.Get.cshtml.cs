/*
 * On top of the settle policy, GET requires the payables default permission and throws an
 * authorization exception (403) without it; Id binds from the route or query.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using RenneVel.GeneralLedger.Permissions;
using RenneVel.GeneralLedger.Web.Menus;
using Volo.Abp.Authorization.Permissions;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.Payables;

[Authorize(GeneralLedgerPermissions.Payables.Settle)]
public partial class SettleModel : GeneralLedgerPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid Id { get; set; }

    public override async Task OnGetAsync()
    {
        await CheckPagePermission(GeneralLedgerPermissions.Payables.Default);
    }
}
