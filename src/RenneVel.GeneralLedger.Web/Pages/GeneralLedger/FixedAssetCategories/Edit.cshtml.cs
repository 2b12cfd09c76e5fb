/*
 * Serves the fixed asset category edit page; an optional Id binds on GET and stays null when
 * omitted.
 */
namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.FixedAssetCategories;

[Authorize("GeneralLedger.FixedAssetCategories.Edit")]
public partial class EditModel : GeneralLedgerPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid? Id { get; set; }

    public void OnGet()
    {
    }
}
