namespace RenneVel.GeneralLedger.AccountBalances;

/// <summary>One account's posted totals over a period, as the reports read them.</summary>
public class AccountBalanceDto
{
    public Guid AccountId { get; set; }
    public string AccountCode { get; set; }
    public string AccountName { get; set; }
    public decimal Debit { get; set; }
    public decimal Credit { get; set; }
    public decimal Balance => Debit - Credit;
}
