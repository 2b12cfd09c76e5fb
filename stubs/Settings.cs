// Stand-in for ABP's setting system (Volo.Abp.Settings is not served here): values come from the
// configuration section "Settings" of the host.
using Microsoft.Extensions.Configuration;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Settings;

public interface ISettingProvider
{
    Task<string> GetOrNullAsync(string name);
}

public interface ISettingManager
{
    Task<string> GetOrNullGlobalAsync(string name);
}

[ExposeServices(typeof(ISettingProvider), typeof(ISettingManager))]
public class ConfigurationSettingStore(IConfiguration configuration) : ISettingProvider, ISettingManager, ITransientDependency
{
    public Task<string> GetOrNullAsync(string name) => Task.FromResult(configuration["Settings:" + name]);

    public Task<string> GetOrNullGlobalAsync(string name) => GetOrNullAsync(name);
}
