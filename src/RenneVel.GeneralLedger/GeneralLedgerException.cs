using Volo.Abp;

namespace RenneVel.GeneralLedger;

/// <summary>A rule of the ledger that a request broke; its message goes back to the user.</summary>
public class GeneralLedgerException(string message) : Exception(message), IUserFriendlyException;
