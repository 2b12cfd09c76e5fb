namespace RenneVel.GeneralLedger.Localization;

/// <summary>
/// The module's text resource; its English texts are Localization/GeneralLedger/en.json.
/// </summary>
public class GeneralLedgerResource
{
}
