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
    public class IndexModel : AbpPageModel
    {
        public DateOnly CutoffDate { get; set; }

        public DateOnly PostingDate { get; set; }

        public List<OpeningBalanceRoleAccountDto> RoleAccounts { get; set; } = new();
    }
}
