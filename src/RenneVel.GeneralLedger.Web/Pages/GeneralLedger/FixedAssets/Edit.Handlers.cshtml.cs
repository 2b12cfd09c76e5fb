/*
 * Loads a fixed asset into the edit modal on GET and saves the posted changes on POST. Every GET
 * and every failed POST first calls SetEditModalPartialViewDataAsync, so the view finds the
 * category list in ViewData before it renders. A successful POST answers 204 with no body, and a
 * failed one re-renders the modal partial with its errors.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Melteria.RenneVel.GeneralLedger;
using RenneVel.GeneralLedger.Localization;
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
    public partial class EditModel : GeneralLedgerPageModel
    {
        [BindProperty(SupportsGet = true)]
        public Guid Id { get; set; }

        [BindProperty]
        public FixedAssetEditViewModel ViewModel { get; set; }

        public async Task<IActionResult> OnGetAsync(Guid id)
        {
            // The asset is picked by the handler's id parameter, not by the bound Id property.
            var dto = await _fixedAssetsAppService.GetAsync(id);

            ViewModel = new FixedAssetEditViewModel
            {
                Id = dto.Id,
                Name = dto.Name,
                AssetCategoryId = dto.AssetCategoryId,
                Description = dto.Description,
            };

            await SetEditModalPartialViewDataAsync();
            return Page();
        }

        public async Task<IActionResult> OnPostAsync()
        {
            // Besides the page attributes, each POST checks a screen code for this request; when
            // refused it answers status 405 with a small error object and renders nothing.
            if (!await _checkFormPermissionService.CheckPermissionAsync(HttpContext, MyScreenCodes.FixedAssets_Edit_View))
            {
                return new ObjectResult(new { error = "not authorized" })
                {
                    StatusCode = StatusCodes.Status405MethodNotAllowed
                };
            }

            // A validation failure, such as a Name that is missing or longer than 200 characters,
            // returns only the modal partial, so the category list must be rebuilt first.
            if (!ModelState.IsValid)
            {
                await SetEditModalPartialViewDataAsync();
                return PartialView("~/Pages/GeneralLedger/FixedAssets/Edit.cshtml", this);
            }

            try
            {
                // The category is the select's posted text when it parses as a Guid, and otherwise
                // the AssetCategoryId the form was loaded with.
                var input = new FixedAssetUpdateDto
                {
                    Name = ViewModel.Name,
                    AssetCategoryId = ViewModel.GetSelectedAssetCategoryId(),
                    Description = ViewModel.Description,
                };

                await _fixedAssetsAppService.UpdateAsync(ViewModel.Id, input);
                return new NoContentResult();
            }
            catch (Exception ex)
            {
                // Any exception from the update becomes a danger alert in the re-rendered modal
                // instead of propagating.
                Alerts.Danger(ex.Message);
                await SetEditModalPartialViewDataAsync();
                return PartialView("~/Pages/GeneralLedger/FixedAssets/Edit.cshtml", this);
            }
        }

        private async Task SetEditModalPartialViewDataAsync()
        {
            // Only active categories are fetched, and at most the first 1000, so any beyond that
            // are missing from the select.
            var categories = await _fixedAssetCategoriesAppService.GetListAsync(new FixedAssetCategoryGetListInput
            {
                ActiveOnly = true,
                MaxResultCount = 1000,
                SkipCount = 0,
            });

            // Each entry has id and text keys, the text joining code and name with a dash, e.g.
            // "1200 — Vehicles".
            ViewData["AssetCategories"] = categories.Items.Select(c => new
            {
                id = c.Id.ToString(),
                text = $"{c.Code} — {c.Name}",
            }).ToList();
        }
    }
}
