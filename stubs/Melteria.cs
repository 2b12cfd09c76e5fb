// Stand-in for the Melteria.Shared web pieces that the pages call (the package is not served here):
// screen authorization, the form-permission check, module link menus and initial settings.
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Settings;
using Volo.Abp.UI.Navigation;
using AbpExt.BranchAuthority.Abstractions;

namespace Melteria.Shared.Web
{
    /// <summary>Authorizes a screen by its code, which is a permission name.</summary>
    public class ScreenAuthorizeAttribute(string screenCode) : AuthorizeAttribute(screenCode);
}

namespace Melteria.Shared.Web.Security
{
    public interface ICheckFormPermissionService
    {
        Task<bool> CheckPermissionAsync(HttpContext httpContext, string screenCode);
    }

    public class CheckFormPermissionService(IAuthorizationService authorizationService) : ICheckFormPermissionService, ITransientDependency
    {
        public async Task<bool> CheckPermissionAsync(HttpContext httpContext, string screenCode) =>
            (await authorizationService.AuthorizeAsync(httpContext.User ?? new ClaimsPrincipal(), screenCode)).Succeeded;
    }
}

namespace Melteria.Shared.Web.Pages
{
    public class ModuleLink
    {
        public string Text { get; set; }
        public string Url { get; set; }
        public bool Active { get; set; }
    }

    public class ModuleLinkHeading
    {
        public string Text { get; set; }
        public List<ModuleLink> Links { get; } = new();
    }

    public class ModuleLinkMenu
    {
        public ModuleLinkHeading Heading { get; } = new();
    }

    public interface IWebModuleBehaviorService
    {
        Task<List<ModuleLinkMenu>> GetModuleLinkMenusAsync(string currentPath);
    }

    /// <summary>The links of a module are the main menu's entries of the group that holds the current page.</summary>
    public class WebModuleBehaviorService(IMenuManager menuManager) : IWebModuleBehaviorService, ITransientDependency
    {
        public async Task<List<ModuleLinkMenu>> GetModuleLinkMenusAsync(string currentPath)
        {
            var menus = new List<ModuleLinkMenu>();
            foreach (var group in (await menuManager.GetAsync(StandardMenus.Main)).Items)
            {
                var links = group.Items.Where(i => i.Url != null)
                    .Select(i => new ModuleLink { Text = i.DisplayName, Url = i.Url.TrimStart('~'), Active = i.Url.TrimStart('~') == currentPath })
                    .ToList();
                if (links.Any(l => l.Active))
                {
                    var menu = new ModuleLinkMenu();
                    menu.Heading.Text = group.DisplayName;
                    menu.Heading.Links.AddRange(links);
                    menus.Add(menu);
                }
            }
            return menus;
        }
    }

    public static class ModuleLinkMenuPageExtensions
    {
        public static async Task ConfigureModuleLinkMenusAsync(this PageModel page, IWebModuleBehaviorService moduleBehaviorService,
            IBranchContextAccessor branchContextAccessor, Action<ModuleLinkMenu> configure)
        {
            var menus = await moduleBehaviorService.GetModuleLinkMenusAsync(page.HttpContext.Request.Path);
            menus.ForEach(configure);
            page.ViewData["ModuleLinkMenus"] = menus;
        }
    }
}

namespace Melteria.Shared.Web.Settings
{
    public static class InitialSettingsPageExtensions
    {
        /// <summary>Hands the named settings to the page's scripts (the layout writes them into window.initialSettings).</summary>
        public static async Task SetInitialSettings(this PageModel page, IEnumerable<string> names)
        {
            var provider = page.HttpContext.RequestServices.GetRequiredService<ISettingProvider>();
            var values = new Dictionary<string, string>();
            foreach (var name in names)
            {
                values[name] = await provider.GetOrNullAsync(name);
            }
            page.ViewData["InitialSettings"] = values;
        }
    }
}
