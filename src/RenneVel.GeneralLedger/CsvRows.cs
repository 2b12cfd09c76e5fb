namespace RenneVel.GeneralLedger;

/// <summary>The rows of the module's comma separated import files: trimmed cells, blank lines left out.</summary>
public static class CsvRows
{
    public static List<string[]> Read(string csv) =>
        (csv ?? "").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).Select(l => l.Split(',').Select(c => c.Trim().Trim('"')).ToArray()).ToList();
}
