using Microsoft.AspNetCore.Mvc.ApplicationModels;

namespace RenneVel.GeneralLedger.Web.Pages;

/// <summary>
/// A page that writes its own GET handler (OnGet, or OnGetAsync without override) keeps that one
/// only: the base <see cref="GeneralLedgerPageModel.OnGetAsync"/> is dropped from its handlers.
/// </summary>
public class BaseGetHandlerConvention : IPageApplicationModelConvention
{
    public void Apply(PageApplicationModel model)
    {
        var baseHandlers = model.HandlerMethods
            .Where(h => h.HandlerName == null && h.HttpMethod == "Get" && h.MethodInfo.DeclaringType == typeof(GeneralLedgerPageModel))
            .ToList();
        if (model.HandlerMethods.Count(h => h.HandlerName == null && h.HttpMethod == "Get") > baseHandlers.Count)
        {
            baseHandlers.ForEach(h => model.HandlerMethods.Remove(h));
        }
    }
}
