namespace RenneVel.GeneralLedger.Web.Pages.GeneralLedger.ChartOfAccounts;

/// <summary>What the account form needs: the account being edited, or the parent of a new one.</summary>
public record AccountFormView(Guid? Id, Guid? ParentId);
