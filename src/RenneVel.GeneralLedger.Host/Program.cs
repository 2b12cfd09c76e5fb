/*
 * Boots the host. It registers and initializes the ABP module tree, then creates the database if
 * needed and seeds branches from configuration when none exist. Last, it sets up the middleware
 * pipeline and maps the pages and the ledger API.
 */
using AbpExt.BranchAuthority.Domain.Shared.Branching;
using RenneVel.GeneralLedger.EntityFrameworkCore;
using RenneVel.GeneralLedger.Host;
using RenneVel.GeneralLedger.Web.Api;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();
builder.Services.ReplaceConfiguration(builder.Configuration);
builder.Services.AddRazorPages();
var application = await builder.Services.AddApplicationAsync<GeneralLedgerHostModule>();

var app = builder.Build();
await application.InitializeAsync(app.Services);

using (var scope = app.Services.CreateScope())
{
    var db = scope.ServiceProvider.GetRequiredService<GeneralLedgerDbContext>();
    await db.Database.EnsureCreatedAsync();
    // Seeding runs only when the Branches table is empty, so later edits to the Branches
    // configuration section never reach an existing database.
    if (!db.Branches.Any())
    {
        foreach (var section in builder.Configuration.GetSection("Branches").GetChildren())
        {
            db.Branches.Add(new Branch { Id = Guid.NewGuid(), Code = section["Code"], Name = section["Name"] });
        }
        await db.SaveChangesAsync();
    }
}

app.UseStaticFiles();
app.UseRouting();
// Authentication has to run before authorization so the policies on the API groups can see the
// signed-in user.
app.UseAuthentication();
app.UseAuthorization();
app.MapGet("/", () => Results.Redirect("/GeneralLedger"));
app.MapRazorPages();
app.MapGeneralLedgerApi();
app.Run();

public partial class Program;
