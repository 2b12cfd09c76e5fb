/*
 * Holds the setting name for the trial balance row limit.
 */
namespace RenneVel.GeneralLedger.Common;

public static class GeneralLedgerSettings
{
    public const string TrialBalanceMaxRows = "GeneralLedger.TrialBalanceMaxRows";
}
