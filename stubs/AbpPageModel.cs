// Stand-in for ABP's Razor Pages base class (Volo.Abp.AspNetCore.Mvc.UI is not served here):
// only the members the module's pages call.
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Volo.Abp.AspNetCore.Components.Web.Theming.PageToolbars;
using Volo.Abp.AspNetCore.Mvc.UI.Alerts;
using Volo.Abp.AspNetCore.Mvc.UI.Layout;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Timing;

namespace Volo.Abp.AspNetCore.Mvc.UI.RazorPages;

public abstract class AbpPageModel : PageModel
{
    public IAbpLazyServiceProvider LazyServiceProvider => HttpContext.RequestServices.GetRequiredService<IAbpLazyServiceProvider>();

    protected Type LocalizationResourceType { get; set; }

    private IStringLocalizer _localizer;

    public IStringLocalizer L => _localizer ??= LazyServiceProvider.LazyGetRequiredService<IStringLocalizerFactory>()
        .Create(LocalizationResourceType ?? GetType());

    public AlertList Alerts => AlertList.For(HttpContext);

    public IClock Clock => LazyServiceProvider.LazyGetRequiredService<IClock>();

    public IAuthorizationService AuthorizationService => LazyServiceProvider.LazyGetRequiredService<IAuthorizationService>();

    public ILogger Logger => LazyServiceProvider.LazyGetRequiredService<ILoggerFactory>().CreateLogger(GetType());

    public IPageLayout PageLayout => LazyServiceProvider.LazyGetRequiredService<IPageLayout>();

    public PageToolbarProvider ToolbarProvider => LazyServiceProvider.LazyGetRequiredService<PageToolbarProvider>();

    /// <summary>A page's own view can't render as a partial (it has no page context), so the page itself renders it.</summary>
    public IActionResult PartialView(string viewName, object model) => model == this ? Page() : Partial(viewName, model);

    /// <summary>Runs a page action; a failure becomes a danger alert on the page instead of an error page.</summary>
    protected async Task<IActionResult> OnPageActionAsync(Func<Task<IActionResult>> action)
    {
        try
        {
            return await action();
        }
        catch (Exception ex) when (ex is not Volo.Abp.Authorization.AbpAuthorizationException)
        {
            Logger.LogError(ex, "Page action failed");
            Alerts.Danger(ex.Message);
            return Page();
        }
    }
}
