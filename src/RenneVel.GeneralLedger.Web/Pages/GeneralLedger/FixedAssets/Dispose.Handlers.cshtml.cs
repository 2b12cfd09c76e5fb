/*
 * Handles disposing of a fixed asset through a modal dialog. GET loads the asset and fills the
 * form, but sends any asset that is missing or not active back to the list with an error. POST
 * checks screen permission and validates, then passes the disposal to the fixed asset service.
 * Whenever the dialog is rendered, the account choices are first refilled into ViewData.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Melteria.RenneVel.GeneralLedger;
using RenneVel.GeneralLedger.Localization;
using RenneVel.GeneralLedger.Accounts;
using RenneVel.GeneralLedger.FixedAssets;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Authorization;
using Melteria.Shared.Web;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.FixedAssets
{
    [ScreenAuthorize(MelteriaGeneralLedgerPermissions.FixedAssetsManage)]
    public partial class DisposeModel : GeneralLedgerPageModel
    {
        [BindProperty(SupportsGet = true)]
        public Guid Id { get; set; }

        [BindProperty]
        public FixedAssetDisposeViewModel ViewModel { get; set; }

        public async Task<IActionResult> OnGetAsync(Guid id)
        {
            var asset = await _fixedAssetsAppService.GetAsync(id);
            // A null result or any status other than Active stops here, so disposal is only
            // offered for active assets.
            if (asset == null || asset.Status != FixedAssetStatus.Active)
            {
                TempData["Error"] = L["FixedAssetNotFoundOrNotActive"].Value;
                return RedirectToPage("Index");
            }

            // The disposal date starts as today's UTC date with the time dropped; proceeds and
            // notes are not set here.
            ViewModel = new FixedAssetDisposeViewModel
            {
                Id = asset.Id,
                AssetNumber = asset.AssetNumber,
                Name = asset.Name,
                NetBookValue = asset.NetBookValue,
                DisposalDate = DateTime.UtcNow.Date,
            };

            Id = asset.Id;
            await SetDisposeModalPartialViewDataAsync();
            return Page();
        }

        public async Task<IActionResult> OnPostAsync()
        {
            // Failing the screen check returns an error object with status 405 instead of a
            // redirect, so the modal's caller receives an error body.
            if (!await _checkFormPermissionService.CheckPermissionAsync(HttpContext, MyScreenCodes.FixedAssets_Dispose_View))
            {
                return new ObjectResult(new { error = "not authorized" })
                {
                    StatusCode = StatusCodes.Status405MethodNotAllowed
                };
            }

            // Invalid input re-renders the dialog as a partial view of this model, so the entered
            // values are kept.
            if (!ModelState.IsValid)
            {
                await SetDisposeModalPartialViewDataAsync();
                return PartialView("~/Pages/GeneralLedger/FixedAssets/Dispose.cshtml", this);
            }

            try
            {
                // Proceeds and their account are sent only when proceeds exceed zero; for example,
                // proceeds of 0 send both as null and drop any selected account.
                var input = new FixedAssetDisposeDto
                {
                    DisposalDate = ViewModel.DisposalDate,
                    Proceeds = ViewModel.Proceeds > 0 ? ViewModel.Proceeds : null,
                    ProceedsAccountId = ViewModel.Proceeds > 0 ? ViewModel.GetSelectedAccountId() : null,
                    Notes = ViewModel.Notes,
                };

                await _fixedAssetsAppService.DisposeAsync(ViewModel.Id, input);
                return new NoContentResult();
            }
            catch (Exception ex)
            {
                // An exception from the disposal call shows its message as an alert and re-renders
                // the dialog.
                Alerts.Danger(ex.Message);
                await SetDisposeModalPartialViewDataAsync();
                return PartialView("~/Pages/GeneralLedger/FixedAssets/Dispose.cshtml", this);
            }
        }

        private async Task SetDisposeModalPartialViewDataAsync()
        {
            // Loads at most 1000 active leaf accounts in one page; any accounts beyond that count
            // are not offered.
            var accounts = await _accountsAppService.GetListAsync(new GetAccountListRequestInput
            {
                MaxResultCount = 1000,
                SkipCount = 0,
                ActiveFilter = AccountActiveFilter.Active,
                OnlyLeaf = true,
            });

            // Each account becomes an id/text pair; for example, code 1100 and name Cash give the
            // text "1100 — Cash".
            ViewData["Accounts"] = accounts.Items.Select(a => new
            {
                id = a.Id.ToString(),
                text = $"{a.Code} — {a.Name}",
            }).ToList();
        }
    }
}
