using System;
using System.Collections.Generic;
using RenneVel.GeneralLedger.OpeningBalance;
using RenneVel.GeneralLedger.Permissions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Volo.Abp.AspNetCore.Mvc.UI.RazorPages;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.OpeningBalanceBatches.PatientReconciliationModal
{
    [Authorize(GeneralLedgerPermissions.OpeningBalanceBatches.Update)]
    public partial class IndexModel : GeneralLedgerPageModel
    {
    }
}
