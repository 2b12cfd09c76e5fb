// Stand-in for ABP's menu system (Volo.Abp.UI.Navigation is not served here): contributors build a
// menu, and items whose sign-in or permission rule the current user does not meet are dropped.
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Volo.Abp.Authorization.Permissions;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.UI.Navigation;

public static class StandardMenus
{
    public const string Main = "Main";
}

public interface IMenuContributor
{
    Task ConfigureMenuAsync(MenuConfigurationContext context);
}

public class AbpNavigationOptions
{
    public List<IMenuContributor> MenuContributors { get; } = new();
}

public class MenuConfigurationContext(ApplicationMenu menu, IServiceProvider serviceProvider)
{
    public ApplicationMenu Menu { get; } = menu;

    public IServiceProvider ServiceProvider { get; } = serviceProvider;

    public IStringLocalizer GetLocalizer<T>() => ServiceProvider.GetRequiredService<IStringLocalizerFactory>().Create(typeof(T));
}

public class ApplicationMenu(string name)
{
    public string Name { get; } = name;

    public List<ApplicationMenuItem> Items { get; } = new();

    public ApplicationMenu AddItem(ApplicationMenuItem item)
    {
        Items.Add(item);
        return this;
    }
}

public class ApplicationMenuItem(string name, string displayName, string url = null, string icon = null, int order = 1000)
{
    public string Name { get; } = name;
    public string DisplayName { get; } = displayName;
    public string Url { get; } = url;
    public string Icon { get; } = icon;
    public int Order { get; } = order;
    public List<ApplicationMenuItem> Items { get; } = new();
    public bool RequiresAuthentication { get; private set; }
    public List<string> RequiredPermissions { get; } = new();

    public ApplicationMenuItem AddItem(ApplicationMenuItem item)
    {
        Items.Add(item);
        return this;
    }

    public ApplicationMenuItem RequireAuthenticated()
    {
        RequiresAuthentication = true;
        return this;
    }

    public ApplicationMenuItem RequirePermissions(params string[] permissions)
    {
        RequiredPermissions.AddRange(permissions);
        return this;
    }
}

public interface IMenuManager
{
    Task<ApplicationMenu> GetAsync(string name);
}

public class MenuManager(IOptions<AbpNavigationOptions> options, IServiceProvider serviceProvider,
    IPermissionChecker permissionChecker, IHttpContextAccessor httpContextAccessor) : IMenuManager, ITransientDependency
{
    public async Task<ApplicationMenu> GetAsync(string name)
    {
        var menu = new ApplicationMenu(name);
        foreach (var contributor in options.Value.MenuContributors)
        {
            await contributor.ConfigureMenuAsync(new MenuConfigurationContext(menu, serviceProvider));
        }
        await FilterAsync(menu.Items);
        return menu;
    }

    private async Task FilterAsync(List<ApplicationMenuItem> items)
    {
        var user = httpContextAccessor.HttpContext?.User;
        foreach (var item in items.ToList())
        {
            await FilterAsync(item.Items);
            var allowed = !item.RequiresAuthentication || user?.Identity?.IsAuthenticated == true;
            foreach (var permission in item.RequiredPermissions)
            {
                allowed = allowed && await permissionChecker.IsGrantedAsync(user, permission);
            }
            // A group without a url of its own is dropped once none of its entries is left.
            if (!allowed || (item.Url == null && item.Items.Count == 0))
            {
                items.Remove(item);
            }
        }
        var sorted = items.OrderBy(i => i.Order).ToList();
        items.Clear();
        items.AddRange(sorted);
    }
}
