using AbpExt.BranchAuthority.Abstractions;
using AbpExt.BranchAuthority.Abstractions.States;
using Melteria.Shared.Web.Pages;
using Melteria.Shared.Web.Security;
using Microsoft.AspNetCore.Mvc.Rendering;
using RenneVel.GeneralLedger.Accounts;
using RenneVel.GeneralLedger.FixedAssets;
using RenneVel.GeneralLedger.Localization;
using Volo.Abp.AspNetCore.Mvc.UI.RazorPages;
using Volo.Abp.Authorization;

namespace RenneVel.GeneralLedger.Web.Pages;

/// <summary>
/// Base of the module's pages: texts from <see cref="GeneralLedgerResource"/>, permission and
/// branch helpers, and the app services the fixed asset forms use.
/// </summary>
public abstract class GeneralLedgerPageModel : AbpPageModel
{
    protected GeneralLedgerPageModel()
    {
        LocalizationResourceType = typeof(GeneralLedgerResource);
    }

    public IWebModuleBehaviorService ModuleBehaviorService { get; protected set; }

    public IBranchContextAccessor BranchContextAccessor { get; protected set; }

    protected IFixedAssetsAppService _fixedAssetsAppService => LazyServiceProvider.LazyGetRequiredService<IFixedAssetsAppService>();

    protected IFixedAssetCategoriesAppService _fixedAssetCategoriesAppService => LazyServiceProvider.LazyGetRequiredService<IFixedAssetCategoriesAppService>();

    protected IAccountsAppService _accountsAppService => LazyServiceProvider.LazyGetRequiredService<IAccountsAppService>();

    protected ICheckFormPermissionService _checkFormPermissionService => LazyServiceProvider.LazyGetRequiredService<ICheckFormPermissionService>();

    public virtual Task OnGetAsync() => Task.CompletedTask;

    /// <summary>Refuses the request (403) unless the user holds the permission.</summary>
    protected async Task CheckPagePermission(string permissionName)
    {
        if (!await AuthorizationService.IsGrantedAsync(permissionName))
        {
            throw new AbpAuthorizationException($"Permission required: {permissionName}");
        }
    }

    protected bool BranchingEnabled() =>
        (BranchContextAccessor ?? LazyServiceProvider.LazyGetRequiredService<IBranchContextAccessor>()).IsBranchingEnabled;

    /// <summary>The branches the user may work in, for a branch filter; empty when branching is off.</summary>
    protected async Task<List<SelectListItem>> GetAuthorisedBranchItemsAsync()
    {
        if (!BranchingEnabled())
        {
            return [];
        }
        var branches = await LazyServiceProvider.LazyGetRequiredService<IBranchProvider>().GetAllAsync();
        return branches.Select(b => new SelectListItem(b.BranchInfo.Name, b.Id.ToString())).ToList();
    }
}
