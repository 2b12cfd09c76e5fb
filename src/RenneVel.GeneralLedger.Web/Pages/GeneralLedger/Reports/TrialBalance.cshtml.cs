/*
 * Prepares the trial balance page: it reads the row limit from a global setting and, when
 * branching is on, lists every branch the provider returns for the filter. Any exception is
 * logged, and the page still renders with whatever was set before it.
 */
using AbpExt.BranchAuthority.Abstractions.States;
using RenneVel.GeneralLedger.Common;
using RenneVel.GeneralLedger.Enums;
using AutoMapper;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Settings;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.Reports
{
    public partial class TrialBalanceModel : GeneralLedgerPageModel
    {
        private readonly IMapper _mapper;
        private readonly ISettingManager _settingManager;
        private readonly IBranchProvider _branchProvider;

        public List<SelectListItem> BranchItems { get; set; } = new();
        public int TrialBalanceMaxRows { get; set; } = 50000;

        public TrialBalanceModel(IMapper mapper, ISettingManager settingManager, IBranchProvider branchProvider)
        {
            _mapper = mapper;
            _settingManager = settingManager;
            _branchProvider = branchProvider;
        }

        public async Task OnGetAsync()
        {
            try
            {
                // A missing setting and an unparsable one both end at 50000 (e.g. "abc" fails
                // TryParse); any integer that parses is used as it is.
                var maxRowsStr = await _settingManager
                    .GetOrNullGlobalAsync(GeneralLedgerSettings.TrialBalanceMaxRows)
                    ?? "50000";
                TrialBalanceMaxRows = int.TryParse(maxRowsStr, out var parsed)
                    ? parsed
                    : 50000;

                // With branching off, BranchItems stays the empty list.
                if (!BranchingEnabled()) return;

                var branches = await _branchProvider.GetAllAsync();
                // A null result from the provider leaves BranchItems empty instead of failing in
                // the Select.
                if (branches == null) return;

                BranchItems = branches
                    .Select(branch => new SelectListItem
                    {
                        Text = branch.BranchInfo.Name,
                        Value = branch.Id.ToString()
                    })
                    .ToList();
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one; the row limit may already
                // be set when a later step fails.
                Logger.LogError($"Error in getting a Trial Balance ({ex.InnerException?.Message ?? ex.Message})");
            }
        }
    }
}
