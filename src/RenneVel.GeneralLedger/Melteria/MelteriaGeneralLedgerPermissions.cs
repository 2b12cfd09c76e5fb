using RenneVel.GeneralLedger.Permissions;

namespace Melteria.RenneVel.GeneralLedger;

/// <summary>
/// Screen-level names of the fixed asset forms, joined to the module's permissions.
/// </summary>
public static class MelteriaGeneralLedgerPermissions
{
    public const string FixedAssetsManage = GeneralLedgerPermissions.FixedAssets.Default;
}

public static class MyScreenCodes
{
    public const string FixedAssets_Edit_View = GeneralLedgerPermissions.FixedAssets.Edit;
    public const string FixedAssets_Dispose_View = GeneralLedgerPermissions.FixedAssets.Dispose;
}
