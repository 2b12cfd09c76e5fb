/*
 * Loads role accounts for the opening balance modals, turning a failed result or a null value into
 * an empty list, so callers get a list and not null.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.OpeningBalanceBatches;

internal static class RoleAccountOptions
{
    public static async Task<List<OpeningBalanceRoleAccountDto>> LoadAsync(IOpeningBalanceBatchAppService service)
    {
        var result = await service.GetRoleAccountsAsync();
        return result.IsSuccess && result.Value != null
            ? result.Value
            : [];
    }
}
