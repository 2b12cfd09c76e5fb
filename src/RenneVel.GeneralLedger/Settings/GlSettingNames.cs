/*
 * Holds one setting key as a constant, nested by module and feature.
 */
namespace RenneVel.GeneralLedger.Settings;

public static class GlSettingNames
{
    public static class ChartOfAccounts
    {
        public const string ChartOfAccountsType = "GeneralLedger.ChartOfAccounts.ChartOfAccountsType";
    }
}
