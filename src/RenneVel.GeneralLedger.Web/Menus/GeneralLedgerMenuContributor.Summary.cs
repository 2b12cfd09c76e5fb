using System.Threading.Tasks;
using RenneVel.GeneralLedger.Localization;
using RenneVel.GeneralLedger.Permissions;
using Microsoft.Extensions.Localization;
using Volo.Abp.Authorization.Permissions;
using Volo.Abp.UI.Navigation;

namespace RenneVel.GeneralLedger.Web.Menus;

/// <summary>
/// Adds the general ledger tree to the main menu. Each leaf is hidden unless the user is signed in
/// and holds that leaf's permission.
/// </summary>
public partial class GeneralLedgerMenuContributor : IMenuContributor
{
}
