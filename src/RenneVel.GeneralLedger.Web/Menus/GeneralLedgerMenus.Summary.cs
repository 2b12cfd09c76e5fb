namespace RenneVel.GeneralLedger.Web.Menus;

/// <summary>
/// Menu item names. They must stay unique across the application, because the framework finds and
/// sorts items by these names.
/// </summary>
public partial class GeneralLedgerMenus
{
}
