/*
 * Maps the expense category and expense endpoints onto the shared ledger group, each forwarding to
 * IExpensesAppService. Reading categories needs only a signed-in user, while reading expenses
 * needs the Expenses default permission, and every write needs its own Create or Edit permission.
 * The list filter arrives as nullable query values gathered into ExpenseQuery and copied into the
 * service's filter input.
 */
using AbpExt.BranchAuthority.Abstractions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using RenneVel.GeneralLedger.Expenses;
using RenneVel.GeneralLedger.Permissions;

namespace RenneVel.GeneralLedger.Web.Api;

public static partial class GeneralLedgerApi
{
    private static void MapExpenses(RouteGroupBuilder api)
    {
        api.MapGet("/expense-categories", (IExpensesAppService service) => service.GetCategoriesAsync());
        api.MapPost("/expense-categories", (ExpenseCategoryDto input, IExpensesAppService service) => service.CreateCategoryAsync(input))
            .RequireAuthorization(GeneralLedgerPermissions.ExpenseCategories.Create);
        api.MapPut("/expense-categories/{id:guid}", (Guid id, ExpenseCategoryDto input, IExpensesAppService service) => service.UpdateCategoryAsync(id, input))
            .RequireAuthorization(GeneralLedgerPermissions.ExpenseCategories.Edit);

        api.MapGet("/expenses", ([AsParameters] ExpenseQuery query, IExpensesAppService service) =>
                service.GetListAsync(new ExpenseFilterInput { From = query.From, To = query.To, CategoryId = query.CategoryId }))
            .RequireAuthorization(GeneralLedgerPermissions.Expenses.Default);
        api.MapGet("/expenses/{id:guid}", (Guid id, IExpensesAppService service) => service.GetAsync(id))
            .RequireAuthorization(GeneralLedgerPermissions.Expenses.Default);
        api.MapPost("/expenses", async (ExpenseDto input, IExpensesAppService service, ICurrentAuthorityBranch branch) =>
            {
                // A new expense with no branch takes the current authority branch, so an explicit
                // BranchId in the body wins. Updates get no such default and pass the body through
                // as sent.
                input.BranchId ??= branch.Id;
                return new { id = await service.CreateAsync(input) };
            })
            .RequireAuthorization(GeneralLedgerPermissions.Expenses.Create);
        api.MapPut("/expenses/{id:guid}", (Guid id, ExpenseDto input, IExpensesAppService service) => service.UpdateAsync(id, input))
            .RequireAuthorization(GeneralLedgerPermissions.Expenses.Edit);
    }

    private record ExpenseQuery(DateTime? From, DateTime? To, Guid? CategoryId);
}
