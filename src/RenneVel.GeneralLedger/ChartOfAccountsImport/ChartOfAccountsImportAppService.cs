/*
 * Plans and applies a chart-of-accounts import from an Excel workbook. Read turns the first sheet
 * into rows keyed by header names. PlanAsync matches each row to an existing account, first by
 * previous code and then by code, records blocking issues, and derives each row's type and
 * debit/credit side. From these it builds the preview, role changes, relocations and parked
 * accounts. ValidateAsync returns that plan without saving, ImportAsync reruns it and writes
 * accounts, parents and roles only when no issue is an error, and CloseParkedAsync reruns it with
 * parking on to deactivate unmapped accounts.
 */
using ClosedXML.Excel;
using Microsoft.EntityFrameworkCore;
using RenneVel.GeneralLedger.Accounts;
using RenneVel.GeneralLedger.EntityFrameworkCore;
using RenneVel.GeneralLedger.Enums;
using Volo.Abp.DependencyInjection;

namespace RenneVel.GeneralLedger.ChartOfAccountsImport;

/// <summary>A root code whose accounts take the type (and, when set, the nature: 1 credit, 2 debit) of the mapping.</summary>
public class CoaRootMapping
{
    public string Code { get; set; }
    public AccountType Type { get; set; }
    /// <summary>
    /// With a mapping set, PlanAsync treats any value other than 2 as credit.
    /// </summary>
    public int? Nature { get; set; }
}

public class CoaImportInput
{
    public Stream File { get; set; }
    /// <summary>Code prefixes whose accounts take the side opposite to their type's.</summary>
    public string ContraCodes { get; set; }
    /// <summary>Existing accounts the file does not map are parked (held back, closable) instead of blocking.</summary>
    public bool ParkUnmapped { get; set; }
    public List<CoaRootMapping> Roots { get; set; } = [];
}

public record CoaImportIssue(int Row, string Code, string Severity, string Message);
/// <summary>
/// Action is Create, Update or Keep, Nature is Debit or Credit, and PreviousCode holds the matched
/// account's current code, null for a new row.
/// </summary>
public record CoaImportPreviewRow(string PreviousCode, string Code, string Name, AccountType? Type, string Nature, bool IsPostable, string Action, bool Relocated);
public record CoaImportRoleRow(string Role, string NewCode, string CurrentCode, string Severity);
public record CoaImportRelocation(string PreviousCode, string Code, string Name, string Role);
public record CoaImportParked(string Code, string Name, string Reason);

public class CoaImportResultDto
{
    public bool Ready => Issues.All(i => i.Severity != "Error");
    public int RowsRead { get; set; }
    public int RowsAccepted => Preview.Count;
    public int RowsRejected => RowsRead - RowsAccepted;
    public int WillCreate => Preview.Count(p => p.Action == "Create");
    public int WillUpdate => Preview.Count(p => p.Action == "Update");
    public int WillKeep => Preview.Count(p => p.Action == "Keep");
    public int RootCount { get; set; }
    public int Levels { get; set; }
    public int Postable => Preview.Count(p => p.IsPostable);
    public List<CoaImportIssue> Issues { get; } = [];
    public List<CoaImportPreviewRow> Preview { get; } = [];
    public List<CoaImportRoleRow> Roles { get; } = [];
    public List<CoaImportRelocation> Relocations { get; } = [];
    public List<CoaImportParked> Parked { get; } = [];
}

public interface IChartOfAccountsImportAppService
{
    /// <summary>Reads the file (columns Code, Name, ParentCode, Type, PreviousCode, Role) and says what an import would do, saving nothing.</summary>
    Task<CoaImportResultDto> ValidateAsync(CoaImportInput input);
    /// <summary>Applies the file to the chart of accounts, or refuses with the blocking issues.</summary>
    Task<CoaImportResultDto> ImportAsync(CoaImportInput input);
    /// <summary>Deactivates the existing accounts that the file does not map.</summary>
    Task<int> CloseParkedAsync(CoaImportInput input);
    /// <summary>The file's columns; with <paramref name="withChart"/>, filled with the current chart.</summary>
    Task<byte[]> GetTemplateAsync(bool withChart);
}

public class ChartOfAccountsImportAppService(GeneralLedgerDbContext db) : IChartOfAccountsImportAppService, ITransientDependency
{
    /// <summary>
    /// These are the header names the template writes and the error message lists; Read matches
    /// them case-insensitively.
    /// </summary>
    private static readonly string[] Columns = ["Code", "Name", "ParentCode", "Type", "PreviousCode", "Role"];

    private record Row(int Number, string Code, string Name, string ParentCode, string Type, string PreviousCode, string Role);

    public async Task<CoaImportResultDto> ValidateAsync(CoaImportInput input) => (await PlanAsync(input)).Result;

    public async Task<CoaImportResultDto> ImportAsync(CoaImportInput input)
    {
        // Replans from the file against the current data, so any change made since validation is
        // checked again.
        var (result, rows, types, matches) = await PlanAsync(input);
        if (!result.Ready)
        {
            throw new GeneralLedgerException("The file has issues that block the import: " + string.Join(" ", result.Issues.Where(i => i.Severity == "Error").Select(i => $"Row {i.Row}: {i.Message}")));
        }
        var accounts = new Dictionary<string, Account>();
        // Duplicate codes are rejected as errors, so codes in the preview are unique and
        // ToDictionary cannot collide.
        var natures = result.Preview.ToDictionary(p => p.Code, p => p.Nature);
        // The first pass updates matched accounts or adds new ones and indexes each by its new
        // code, so the second pass can resolve parents that appear later in the file.
        foreach (var row in rows)
        {
            var account = matches.GetValueOrDefault(row.Number);
            if (account == null)
            {
                db.Accounts.Add(account = new Account { Id = Guid.NewGuid() });
            }
            (account.Code, account.Name, account.Type, account.Nature) = (row.Code, row.Name, types[row.Number], natures[row.Code]);
            accounts[row.Code] = account;
        }
        // Parents outside the file fall back to an existing account with that code; PlanAsync
        // raised an error for any parent found in neither place.
        var existing = await db.Accounts.ToListAsync();
        foreach (var row in rows)
        {
            accounts[row.Code].ParentId = string.IsNullOrEmpty(row.ParentCode) ? null : (accounts.GetValueOrDefault(row.ParentCode) ?? existing.First(a => a.Code == row.ParentCode)).Id;
        }
        // Only role rows that move a role are written; a role not yet saved is added with its name
        // as the key.
        foreach (var role in result.Roles.Where(r => r.Severity == "Change"))
        {
            var saved = await db.AccountRoles.FindAsync(role.Role);
            if (saved == null)
            {
                db.AccountRoles.Add(saved = new AccountRole { Name = role.Role });
            }
            saved.AccountId = accounts[role.NewCode].Id;
        }
        // Nothing is saved until every account, parent and role is set, so one SaveChanges applies
        // the whole import.
        await db.SaveChangesAsync();
        return result;
    }

    public async Task<int> CloseParkedAsync(CoaImportInput input)
    {
        // Parking is forced on so unmapped accounts become Parked entries rather than errors; this
        // also changes the caller's input object.
        input.ParkUnmapped = true;
        var codes = (await PlanAsync(input)).Result.Parked.Select(p => p.Code).ToList();
        var accounts = await db.Accounts.Where(a => codes.Contains(a.Code) && a.IsActive).ToListAsync();
        accounts.ForEach(a => a.IsActive = false);
        await db.SaveChangesAsync();
        return accounts.Count;
    }

    public async Task<byte[]> GetTemplateAsync(bool withChart)
    {
        using var workbook = new XLWorkbook();
        var sheet = workbook.AddWorksheet("Accounts");
        for (var i = 0; i < Columns.Length; i++)
        {
            sheet.Cell(1, i + 1).Value = Columns[i];
        }
        if (withChart)
        {
            var accounts = await db.Accounts.ToListAsync();
            var roles = await db.AccountRoles.ToListAsync();
            foreach (var (account, i) in accounts.OrderBy(a => a.Code, StringComparer.Ordinal).Select((a, i) => (a, i + 2)))
            {
                sheet.Cell(i, 1).Value = account.Code;
                sheet.Cell(i, 2).Value = account.Name;
                sheet.Cell(i, 3).Value = accounts.FirstOrDefault(a => a.Id == account.ParentId)?.Code;
                // The type is written as its number, which PlanAsync reads back through
                // int.TryParse.
                sheet.Cell(i, 4).Value = (int)account.Type;
                sheet.Cell(i, 6).Value = roles.FirstOrDefault(r => r.AccountId == account.Id)?.Name;
            }
        }
        using var stream = new MemoryStream();
        workbook.SaveAs(stream);
        return stream.ToArray();
    }

    /// <summary>What the file would do: its issues, the accepted rows with their type and the existing account each updates.</summary>
    private async Task<(CoaImportResultDto Result, List<Row> Rows, Dictionary<int, AccountType> Types, Dictionary<int, Account> Matches)> PlanAsync(CoaImportInput input)
    {
        var result = new CoaImportResultDto();
        var rows = Read(input.File, result);
        var existing = await db.Accounts.ToListAsync();
        var roles = await db.AccountRoles.ToDictionaryAsync(r => r.Name, r => r.AccountId);
        // Example: "15, 28," gives the prefixes 15 and 28, because blank entries are dropped and
        // spaces are trimmed.
        var contra = (input.ContraCodes ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        void Error(Row row, string message) => result.Issues.Add(new CoaImportIssue(row.Number, row.Code, "Error", message));

        // Holds the first row for each non-empty code; a later row with the same code differs from
        // this entry and is flagged as a duplicate.
        var fileCodes = rows.Where(r => r.Code.Length > 0).GroupBy(r => r.Code).ToDictionary(g => g.Key, g => g.First());
        var matches = new Dictionary<int, Account>();
        foreach (var row in rows)
        {
            // The previous code is tried first, so a row that renames an account updates it rather
            // than creating a new one.
            var match = existing.FirstOrDefault(a => row.PreviousCode.Length > 0 && a.Code == row.PreviousCode) ?? existing.FirstOrDefault(a => a.Code == row.Code);
            if (match != null)
            {
                matches[row.Number] = match;
            }
            // The code checks are exclusive: an empty code is not also reported as a duplicate or
            // as taken.
            if (row.Code.Length == 0) Error(row, "The code is empty.");
            else if (fileCodes[row.Code] != row) Error(row, $"The code {row.Code} appears more than once.");
            else if (existing.Any(a => a.Code == row.Code && a != match)) Error(row, $"The code {row.Code} is used by another account.");
            if (row.Name.Length == 0) Error(row, "The name is empty.");
            if (row.ParentCode.Length > 0 && !fileCodes.ContainsKey(row.ParentCode) && !existing.Any(a => a.Code == row.ParentCode))
            {
                Error(row, $"The parent {row.ParentCode} does not exist.");
            }
            if (row.Role.Length > 0 && !AccountRoleNames.All.Contains(row.Role))
            {
                Error(row, $"The role {row.Role} is not known.");
            }
        }

        // Climbs parent links inside the file. When the chain leaves the file it returns that
        // outside parent code, otherwise the top row's own code; 1110 under 1100 under a
        // parentless 1000 gives 1000. The 50-step cap bounds a cyclic chain.
        string RootOf(Row row)
        {
            for (var depth = 0; depth < 50 && fileCodes.TryGetValue(row.ParentCode, out var parent); depth++) row = parent;
            return row.ParentCode.Length > 0 ? row.ParentCode : row.Code;
        }
        // Counts the rows on the chain inside the file, so a root is 1 and its child 2, with the
        // same 50-step cap.
        int Depth(Row row)
        {
            var depth = 1;
            while (depth < 50 && fileCodes.TryGetValue(row.ParentCode, out var parent)) (row, depth) = (parent, depth + 1);
            return depth;
        }
        var types = new Dictionary<int, AccountType>();
        // Any code used as some row's parent is not postable, and every other row is.
        var parents = rows.Select(r => r.ParentCode).ToHashSet();
        foreach (var row in rows.Where(r => !result.Issues.Any(i => i.Row == r.Number)))
        {
            var root = input.Roots.FirstOrDefault(m => m.Code == RootOf(row));
            // A number naming an AccountType is taken first, then a case-insensitive name, then
            // the root mapping: "4" and "revenue" both give Revenue, and a blank cell falls to the
            // mapping.
            AccountType? type = int.TryParse(row.Type, out var number) && Enum.IsDefined((AccountType)number) ? (AccountType)number
                : Enum.TryParse<AccountType>(row.Type, true, out var named) ? named : root?.Type;
            if (type == null)
            {
                Error(row, "The type is not given and no root mapping gives it.");
                continue;
            }
            types[row.Number] = type.Value;
            // The root mapping's nature wins when it is set, with 2 meaning debit; otherwise
            // Account.IsDebit of the type decides.
            var debit = root?.Nature is int nature ? nature == 2 : Account.IsDebit(type.Value);
            var match = matches.GetValueOrDefault(row.Number);
            var oldParent = existing.FirstOrDefault(a => a.Id == match?.ParentId)?.Code ?? "";
            var newParent = fileCodes.TryGetValue(row.ParentCode, out var p) ? p : null;
            // Compares the matched account's current parent code with its parent after import. A
            // parent row in the file counts by its matched account's current code, and a new
            // parent row or an outside parent counts by the row's ParentCode. Account 1200 under
            // 1000 whose row names the new parent 1100 is relocated.
            var relocated = match != null && oldParent != (newParent == null ? row.ParentCode : matches.GetValueOrDefault(newParent.Number)?.Code ?? row.ParentCode);
            // The XOR flips the side for codes that start with a contra prefix: a debit-type 1590
            // with prefix 159 becomes Credit.
            var side = debit ^ contra.Any(row.Code.StartsWith) ? "Debit" : "Credit";
            result.Preview.Add(new CoaImportPreviewRow(match?.Code, row.Code, row.Name, type, side, !parents.Contains(row.Code),
                match == null ? "Create" : relocated || match.Code != row.Code || match.Name != row.Name || match.Type != type || match.Side != side ? "Update" : "Keep", relocated));
            if (relocated)
            {
                result.Relocations.Add(new CoaImportRelocation(match.Code, row.Code, row.Name, roles.FirstOrDefault(r => r.Value == match.Id).Key));
            }
            if (row.Role.Length > 0)
            {
                var current = existing.FirstOrDefault(a => a.Id == roles.GetValueOrDefault(row.Role))?.Code;
                // The result is Same only when the role already points at the matched account; a
                // new account, or a role pointing elsewhere or unset, gives Change.
                result.Roles.Add(new CoaImportRoleRow(row.Role, row.Code, current, current == match?.Code && match != null ? "Same" : "Change"));
            }
        }
        // Existing accounts that no row matched become parked entries, or row-0 errors that block
        // the import.
        foreach (var account in existing.Where(a => !matches.ContainsValue(a)))
        {
            if (input.ParkUnmapped) result.Parked.Add(new CoaImportParked(account.Code, account.Name, "The file does not map this account."));
            else result.Issues.Add(new CoaImportIssue(0, account.Code, "Error", $"The account {account.Code} is not in the file; map it by its code or previous code, or park unmapped accounts."));
        }
        // A row whose parent is blank or lies outside the file counts as a root.
        result.RootCount = rows.Count(r => r.ParentCode.Length == 0 || !fileCodes.ContainsKey(r.ParentCode));
        result.Levels = rows.Count == 0 ? 0 : rows.Max(Depth);
        return (result, rows.Where(r => types.ContainsKey(r.Number)).ToList(), types, matches);
    }

    private static List<Row> Read(Stream file, CoaImportResultDto result)
    {
        if (file == null || file.Length == 0)
        {
            throw new GeneralLedgerException("Choose the file to import.");
        }
        try
        {
            using var workbook = new XLWorkbook(file);
            var sheet = workbook.Worksheet(1);
            var header = sheet.Row(1).CellsUsed().ToDictionary(c => c.GetString().Trim(), c => c.Address.ColumnNumber, StringComparer.OrdinalIgnoreCase);
            if (!header.ContainsKey("Code") || !header.ContainsKey("Name"))
            {
                throw new GeneralLedgerException("The first row must name the columns: " + string.Join(", ", Columns) + ".");
            }
            string Cell(IXLRow row, string column) => header.TryGetValue(column, out var number) ? row.Cell(number).GetString().Trim() : "";
            var rows = sheet.RowsUsed().Where(r => r.RowNumber() > 1)
                .Select(r => new Row(r.RowNumber(), Cell(r, "Code"), Cell(r, "Name"), Cell(r, "ParentCode"), Cell(r, "Type"), Cell(r, "PreviousCode"), Cell(r, "Role"))).ToList();
            result.RowsRead = rows.Count;
            return rows;
        }
        catch (Exception e) when (e is not GeneralLedgerException)
        {
            throw new GeneralLedgerException("The file is not an Excel workbook (.xlsx).");
        }
    }
}
