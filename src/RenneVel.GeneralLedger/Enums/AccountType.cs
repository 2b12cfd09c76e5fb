/*
 * Lists the five account types, numbered 1 to 5.
 */
namespace RenneVel.GeneralLedger.Enums;

public enum AccountType
{
    Asset = 1,
    Liability = 2,
    Equity = 3,
    Revenue = 4,
    Expense = 5
}
