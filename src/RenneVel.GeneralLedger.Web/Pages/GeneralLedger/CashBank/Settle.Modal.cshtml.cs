using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Volo.Abp.AspNetCore.Mvc.UI.RazorPages;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.CashBank;

/// <summary>
/// Serves layout-free modal markup only; this model defines no post handler.
/// </summary>
public partial class SettleModel : GeneralLedgerPageModel
{
}
