/*
 * Declares what the opening balance service takes and returns: a batch's kinds, statuses and line
 * kinds, a Result<T> that carries a value or error messages instead of throwing, the DTOs a batch
 * is read back as, and the inputs for its three ways to create a draft. A caller creates a draft
 * and gets its id, reads it with GetAsync to see its issues and CanPost, approves it where
 * RequiresApproval is set, posts it, and may then reverse it.
 */
namespace RenneVel.GeneralLedger.OpeningBalance;

/// <summary>
/// Every enum here starts at 1, so a default value of 0 is none of the named members.
/// </summary>
public enum OpeningBalanceBatchKind
{
    TrialBalanceUpload = 1,
    CutoverZero = 2,
    ClientPatientReconciliation = 3,
    SubPiastreCarry = 4
}

/// <summary>
/// The service moves a batch only from Draft to Posted and from Posted to Reversed.
/// </summary>
public enum OpeningBalanceBatchStatus
{
    Draft = 1,
    Posted = 2,
    Reversed = 3
}

/// <summary>
/// Regular lines come from an uploaded row or a zeroed account, SupplementalPatient is the
/// receivable line of a reconciliation, and BalancingClearing is the offset line to a role's
/// account.
/// </summary>
public enum OpeningBalanceBatchLineKind
{
    Regular = 1,
    SupplementalPatient = 2,
    BalancingClearing = 3
}

public enum OpeningBalancePartyType
{
    Patient = 1,
    Client = 2,
    Supplier = 3
}

public class ResultError(string message)
{
    public string Message { get; } = message;
}

/// <summary>The outcome of a batch call: a value, or the messages that explain why there is none.</summary>
public class Result<T>
{
    /// <summary>
    /// IsSuccess stays false unless Success sets it, so a Failure carries a default Value.
    /// </summary>
    public bool IsSuccess { get; init; }
    public T Value { get; init; }
    public List<ResultError> Errors { get; init; } = [];

    public static Result<T> Success(T value) => new() { IsSuccess = true, Value = value };
    /// <summary>
    /// Failure with no messages still fails, with an empty Errors list.
    /// </summary>
    public static Result<T> Failure(params string[] messages) => new() { Errors = messages.Select(m => new ResultError(m)).ToList() };
}

public class OpeningBalanceBatchDto
{
    public Guid Id { get; set; }
    public OpeningBalanceBatchKind Kind { get; set; }
    public OpeningBalanceBatchStatus Status { get; set; }
    public DateTime AsOfDate { get; set; }
    public DateTime PostingDate { get; set; }
    public string Description { get; set; }
    public string SourceFileName { get; set; }
    public bool RequiresApproval { get; set; }
    public DateTime? ApprovedAt { get; set; }
    public string PostedReference { get; set; }
    /// <summary>
    /// Both totals sum every line, the clearing line included, so a batch ready to post shows them
    /// equal.
    /// </summary>
    public decimal TotalDebit { get; set; }
    public decimal TotalCredit { get; set; }
    public decimal RoundingDifference { get; set; }
    public decimal ClearingAmount { get; set; }
    public decimal? LedgerPatientReceivable { get; set; }
    public decimal? LedgerPatientCredit { get; set; }
    /// <summary>
    /// ToDto derives each net as the first amount less the second, and leaves it null when either
    /// amount is null.
    /// </summary>
    public decimal? LedgerPatientNet { get; set; }
    public decimal? ClientPatientNet { get; set; }
    public decimal? ClientPatientAdvance { get; set; }
    public decimal? ClientPatientRemainder { get; set; }
    public decimal? ExcludedPatientNet { get; set; }
}

public class OpeningBalanceBatchLineDto
{
    public int LineNumber { get; set; }
    public Guid? AccountId { get; set; }
    public string AccountCode { get; set; }
    public string AccountName { get; set; }
    public decimal Debit { get; set; }
    public decimal Credit { get; set; }
    public Guid? BranchId { get; set; }
    public OpeningBalancePartyType? PartyType { get; set; }
    public Guid? PartyId { get; set; }
    public OpeningBalanceBatchLineKind Kind { get; set; }
    /// <summary>
    /// Null when the line's account exists, is active and is no other account's parent.
    /// </summary>
    public string Issue { get; set; }
}

public class OpeningBalanceBatchDetailDto
{
    public OpeningBalanceBatchDto Batch { get; set; }
    public List<OpeningBalanceBatchLineDto> Lines { get; set; } = [];
    public List<string> Issues { get; set; } = [];
    /// <summary>
    /// True only with no issues and, where approval is required, an approval date.
    /// </summary>
    public bool CanPost { get; set; }
    public decimal ClearingBalance { get; set; }
    public decimal? PredictedClearing { get; set; }
    public decimal RoundingTolerance { get; set; }
}

public class OpeningBalanceRoleAccountDto
{
    public string Identifier { get; set; }
    public Guid? AccountId { get; set; }
    public string AccountCode { get; set; }
    public string AccountName { get; set; }
}

/// <summary>A trial balance file (account code, debit, credit a row) read into a draft batch; a difference within the tolerance goes to the rounding role's account.</summary>
public class OpeningBalanceUploadInput
{
    public string FileName { get; set; }
    public string Content { get; set; }
    public DateTime AsOfDate { get; set; }
    public DateTime PostingDate { get; set; }
    /// <summary>
    /// A null role, a role with no account, or a difference over the tolerance leaves no clearing
    /// line, and the draft then shows the difference as an issue.
    /// </summary>
    public string RoundingRole { get; set; }
    public string Description { get; set; }
}

/// <summary>Brings the accounts' balances at the cutoff date to zero against the role's account.</summary>
public class OpeningBalanceZeroingInput
{
    public DateTime CutoffDate { get; set; }
    /// <summary>
    /// An empty list is refused; accounts already at zero at the cutoff get no line.
    /// </summary>
    public List<Guid> AccountIds { get; set; } = [];
    public string Role { get; set; }
    public string Description { get; set; }
}

/// <summary>The client system's patient balances, set against the receivable account at the cutoff date; the difference goes to the role's account.</summary>
public class PatientReconciliationInput
{
    public DateTime CutoffDate { get; set; }
    public DateTime PostingDate { get; set; }
    /// <summary>
    /// The remainder less the advance is the client's net, which is set against the ledger's net.
    /// </summary>
    public decimal ClientPatientRemainder { get; set; }
    public decimal ClientPatientAdvance { get; set; }
    public string Role { get; set; }
    public string Description { get; set; }
}

public interface IOpeningBalanceBatchAppService
{
    Task<Result<OpeningBalanceBatchDetailDto>> GetAsync(Guid id);
    Task<Result<List<OpeningBalanceRoleAccountDto>>> GetRoleAccountsAsync();
    /// <summary>
    /// A null filter matches every value; the newest posting date comes first.
    /// </summary>
    Task<List<OpeningBalanceBatchDto>> GetListAsync(OpeningBalanceBatchKind? kind, OpeningBalanceBatchStatus? status);
    Task<Result<Guid>> UploadAsync(OpeningBalanceUploadInput input);
    Task<Result<Guid>> CreateZeroingAsync(OpeningBalanceZeroingInput input);
    /// <summary>The receivable account's debits, credits and net at the cutoff date.</summary>
    Task<Result<OpeningBalanceBatchDto>> GetLedgerPatientBalanceAsync(DateTime cutoffDate);
    Task<Result<Guid>> CreatePatientReconciliationAsync(PatientReconciliationInput input);
    /// <summary>
    /// Only a draft that requires approval and has none yet can be approved; approval leaves it a
    /// draft.
    /// </summary>
    Task<Result<Guid>> ApproveAsync(Guid id);
    /// <summary>
    /// Posting checks the batch's issues and approval again, and fails while any issue stands.
    /// </summary>
    Task<Result<Guid>> PostAsync(Guid id);
    /// <summary>Posts the mirror of a posted batch's journal.</summary>
    Task<Result<Guid>> ReverseAsync(Guid id, DateTime? date);
}
