using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;
using RenneVel.GeneralLedger.Localization;
using RenneVel.GeneralLedger.Web.Menus;
using Volo.Abp.DependencyInjection;

namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.FixedAssets;

public partial class IndexModel : GeneralLedgerPageModel
{
    /// <summary>
    /// Loads no data here; the asset table and category list start empty and are filled by
    /// Index.js.
    /// </summary>
}
