// Stand-in for ABP's JSON localization (Volo.Abp.Localization's resources are not served here): a
// resource type reads the texts of the embedded "<namespace>...en.json" file beside it; a key with
// no text comes back as the key itself.
using System.Collections.Concurrent;
using System.Text.Json;
using Microsoft.Extensions.Localization;

namespace Volo.Abp.Localization;

public class JsonStringLocalizerFactory : IStringLocalizerFactory
{
    private readonly ConcurrentDictionary<Type, JsonStringLocalizer> _localizers = new();

    public IStringLocalizer Create(Type resourceSource) => _localizers.GetOrAdd(resourceSource, type => new JsonStringLocalizer(Load(type)));

    public IStringLocalizer Create(string baseName, string location) => new JsonStringLocalizer(new Dictionary<string, string>());

    private static Dictionary<string, string> Load(Type type)
    {
        var assembly = type.Assembly;
        // Only a file ending in .en.json is read, whatever the current culture, while ABP's JSON
        // localization reads one file per culture and picks texts by the current UI culture.
        var name = assembly.GetManifestResourceNames()
            .FirstOrDefault(n => n.StartsWith(type.Namespace + ".") && n.EndsWith(".en.json"));
        if (name == null)
        {
            return new Dictionary<string, string>();
        }
        using var stream = assembly.GetManifestResourceStream(name)!;
        using var document = JsonDocument.Parse(stream);
        return document.RootElement.GetProperty("texts").EnumerateObject().ToDictionary(p => p.Name, p => p.Value.GetString());
    }
}

public class JsonStringLocalizer(Dictionary<string, string> texts) : IStringLocalizer
{
    public LocalizedString this[string name] => texts.TryGetValue(name, out var value)
        ? new LocalizedString(name, value)
        : new LocalizedString(name, name, resourceNotFound: true);

    public LocalizedString this[string name, params object[] arguments] =>
        new(name, string.Format(this[name].Value, arguments), this[name].ResourceNotFound);

    public IEnumerable<LocalizedString> GetAllStrings(bool includeParentCultures) => texts.Select(t => new LocalizedString(t.Key, t.Value));
}
