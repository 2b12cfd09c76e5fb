/*
 * Prepares the expense creation page with the current branch's Id and name, resolved lazily. Both
 * stay null when LazyGetService returns null.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.Expenses;

[Authorize("GeneralLedger.Expenses.Create")]
public partial class CreateModel : GeneralLedgerPageModel
{
    public Guid? CurrentBranchId { get; set; }

    public string CurrentBranchName { get; set; }

    public void OnGet()
    {
        var branch = LazyServiceProvider.LazyGetService<AbpExt.BranchAuthority.Abstractions.ICurrentAuthorityBranch>();
        CurrentBranchId = branch?.Id;
        CurrentBranchName = branch?.Name;
    }
}
