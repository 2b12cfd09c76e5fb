/*
 * Starts a test host for each instance on its own SQLite file in the temp folder, passes in the
 * permission list and any extra settings as configuration, and deletes the file when the factory
 * is disposed.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;

namespace RenneVel.GeneralLedger.Tests;

/// <summary>The host on a fresh SQLite file, its user granted the given permissions ("*" = all).</summary>
public class HostFactory(string granted = "*") : WebApplicationFactory<Program>
{
    /// <summary>
    /// The N format gives 32 hex digits without hyphens, so each factory gets its own file name.
    /// </summary>
    private readonly string _database = Path.Combine(Path.GetTempPath(), $"gl-test-{Guid.NewGuid():N}.db");

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        // This is an environment variable of the whole process, not a host setting, so it also
        // applies to any other host in the same process.
        Environment.SetEnvironmentVariable("Abp__Telemetry__IsEnabled", "false");
        // Pooling is off so that no pooled connection keeps the file open when Dispose deletes it.
        builder.UseSetting("ConnectionStrings:Default", $"Data Source={_database};Pooling=false");
        builder.UseSetting("Permissions:Granted", granted);
        // Applied after the fixed settings, so an entry with the same key replaces them.
        foreach (var (key, value) in Settings)
        {
            builder.UseSetting(key, value);
        }
    }

    /// <summary>Further configuration values, e.g. "Settings:&lt;name&gt;".</summary>
    public Dictionary<string, string> Settings { get; init; } = [];

    /// <summary>
    /// Redirects are not followed, so tests can assert on a 302 response.
    /// </summary>
    public HttpClient Client() => CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        // The file is deleted only after the base Dispose has shut the host down.
        File.Delete(_database);
    }
}
