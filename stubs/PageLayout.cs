// Stand-in for ABP's page layout, alerts, clock and toolbar pieces (not served here); the layout view reads them.
using Microsoft.AspNetCore.Http;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.AspNetCore.Mvc.UI.Layout
{
    public interface IPageLayout
    {
        ContentLayout Content { get; }
    }

    public class PageLayout : IPageLayout, IScopedDependency
    {
        public ContentLayout Content { get; } = new();
    }

    public class ContentLayout
    {
        public string Title { get; set; }

        public string MenuItemName { get; set; }

        public BreadCrumb BreadCrumb { get; } = new();
    }

    public class BreadCrumb
    {
        public List<string> Items { get; } = new();

        public void Add(string text) => Items.Add(text);
    }
}

namespace Volo.Abp.AspNetCore.Mvc.UI.Alerts
{
    public record AlertMessage(string Type, string Text);

    /// <summary>Alerts of the current request; the layout shows them.</summary>
    public class AlertList : List<AlertMessage>
    {
        public static AlertList For(HttpContext context)
        {
            if (context.Items["Alerts"] is not AlertList list)
            {
                context.Items["Alerts"] = list = new AlertList();
            }
            return list;
        }

        public void Danger(string text) => Add(new AlertMessage("danger", text));
    }
}

namespace Volo.Abp.Timing
{
    public interface IClock
    {
        DateTime Now { get; }
    }

    public class Clock : IClock, ISingletonDependency
    {
        public DateTime Now => DateTime.Now;
    }
}

namespace Volo.Abp.AspNetCore.Components.Web.Theming.PageToolbars
{
    /// <summary>Creates the view model of a page toolbar; the pages' toolbars hold no items of their own.</summary>
    public class PageToolbarProvider : ITransientDependency
    {
        public Task<T> CreateAsync<T>() where T : new() => Task.FromResult(new T());
    }

    public static class ToolbarHelper
    {
        public static Task<T> GetPageToolbarViewModelAsync<T>(PageToolbarProvider provider) where T : new() => provider.CreateAsync<T>();
    }
}
