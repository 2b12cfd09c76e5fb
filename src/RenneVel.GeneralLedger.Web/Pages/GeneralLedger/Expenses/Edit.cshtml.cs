/*
 * Serves the expense edit page. The expense Id binds on GET, and the current branch Id is resolved
 * lazily and stays null when no service resolves.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.Expenses;

[Authorize("GeneralLedger.Expenses.Edit")]
public partial class EditModel : GeneralLedgerPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid Id { get; set; }

    public Guid? CurrentBranchId { get; set; }

    public void OnGet()
    {
        var branch = LazyServiceProvider.LazyGetService<AbpExt.BranchAuthority.Abstractions.ICurrentAuthorityBranch>();
        CurrentBranchId = branch?.Id;
    }
}
