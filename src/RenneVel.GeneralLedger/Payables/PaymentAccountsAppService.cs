/*
 * Keeps the lists of payment instruments and receipt accounts. Each Create validates the input,
 * gives it a new id and stores that same object; each Update finds the row, validates the input
 * and copies the editable fields across, trimmed. Validation needs the text fields to be non-blank
 * and the linked ledger account to exist.
 */
using Microsoft.EntityFrameworkCore;
using RenneVel.GeneralLedger.EntityFrameworkCore;
using Volo.Abp.DependencyInjection;

namespace RenneVel.GeneralLedger.Payables;

public interface IPaymentInstrumentsAppService
{
    Task<List<PaymentInstrument>> GetListAsync();
    Task<PaymentInstrument> CreateAsync(PaymentInstrument input);
    Task UpdateAsync(Guid id, PaymentInstrument input);
}

public interface IReceiptAccountsAppService
{
    Task<List<ReceiptAccount>> GetListAsync();
    Task<ReceiptAccount> CreateAsync(ReceiptAccount input);
    Task UpdateAsync(Guid id, ReceiptAccount input);
}

/// <summary>Payment instruments: each needs a type, a display name, a handle and a settlement account.</summary>
public class PaymentInstrumentsAppService(GeneralLedgerDbContext db) : IPaymentInstrumentsAppService, ITransientDependency
{
    /// <summary>
    /// Sorted by display name after all are loaded.
    /// </summary>
    public async Task<List<PaymentInstrument>> GetListAsync() => (await db.PaymentInstruments.ToListAsync()).OrderBy(i => i.DisplayName).ToList();

    public async Task<PaymentInstrument> CreateAsync(PaymentInstrument input)
    {
        // Create also requires the type, which Update ignores.
        await CheckAsync(input, true);
        // Any id the caller set is replaced.
        input.Id = Guid.NewGuid();
        // Stored as given; only UpdateAsync trims the text.
        db.PaymentInstruments.Add(input);
        await db.SaveChangesAsync();
        return input;
    }

    /// <summary>The type stays as created.</summary>
    public async Task UpdateAsync(Guid id, PaymentInstrument input)
    {
        // An unknown id throws before any check.
        var instrument = await db.PaymentInstruments.FindAsync(id) ?? throw new GeneralLedgerException("The payment instrument does not exist.");
        await CheckAsync(input, false);
        (instrument.DisplayName, instrument.Handle, instrument.SettlementAccountId, instrument.RequireProof, instrument.IsActive) =
            (input.DisplayName.Trim(), input.Handle.Trim(), input.SettlementAccountId, input.RequireProof, input.IsActive);
        await db.SaveChangesAsync();
    }

    private async Task CheckAsync(PaymentInstrument input, bool create)
    {
        // Text made only of whitespace counts as missing.
        if ((create && string.IsNullOrWhiteSpace(input.InstrumentType)) || string.IsNullOrWhiteSpace(input.DisplayName) || string.IsNullOrWhiteSpace(input.Handle))
        {
            throw new GeneralLedgerException("A payment instrument needs a type, a display name and a handle.");
        }
        // The account only has to exist; whether it is active or a leaf is not checked.
        if (!await db.Accounts.AnyAsync(a => a.Id == input.SettlementAccountId))
        {
            throw new GeneralLedgerException("Choose the settlement account.");
        }
    }
}

/// <summary>Receipt accounts: each needs a name, a kind and a ledger account.</summary>
public class ReceiptAccountsAppService(GeneralLedgerDbContext db) : IReceiptAccountsAppService, ITransientDependency
{
    /// <summary>
    /// Sorted by name after all are loaded.
    /// </summary>
    public async Task<List<ReceiptAccount>> GetListAsync() => (await db.ReceiptAccounts.ToListAsync()).OrderBy(r => r.Name).ToList();

    public async Task<ReceiptAccount> CreateAsync(ReceiptAccount input)
    {
        await CheckAsync(input);
        // Any id the caller set is replaced, and the text is stored as given.
        input.Id = Guid.NewGuid();
        db.ReceiptAccounts.Add(input);
        await db.SaveChangesAsync();
        return input;
    }

    public async Task UpdateAsync(Guid id, ReceiptAccount input)
    {
        // An unknown id throws before any check.
        var account = await db.ReceiptAccounts.FindAsync(id) ?? throw new GeneralLedgerException("The receipt account does not exist.");
        await CheckAsync(input);
        (account.Name, account.Kind, account.AccountId, account.IsActive) = (input.Name.Trim(), input.Kind.Trim(), input.AccountId, input.IsActive);
        await db.SaveChangesAsync();
    }

    private async Task CheckAsync(ReceiptAccount input)
    {
        if (string.IsNullOrWhiteSpace(input.Name) || string.IsNullOrWhiteSpace(input.Kind))
        {
            throw new GeneralLedgerException("A receipt account needs a name and a kind.");
        }
        // As with instruments, the account only has to exist.
        if (!await db.Accounts.AnyAsync(a => a.Id == input.AccountId))
        {
            throw new GeneralLedgerException("Choose the ledger account.");
        }
    }
}
