// Stand-in for ABP's bundling tag helpers (Volo.Abp.AspNetCore.Mvc.UI.Bundling is not served here):
// <abp-script src> writes a script tag for the path, <abp-script-bundle name> the scripts the bundle
// is configured with, once per request.
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;
using Microsoft.Extensions.Options;

namespace Volo.Abp.AspNetCore.Mvc.UI.Bundling;

public class AbpBundlingOptions
{
    public Dictionary<string, List<string>> ScriptBundles { get; } = new();
}

[HtmlTargetElement("abp-script", TagStructure = TagStructure.NormalOrSelfClosing)]
public class AbpScriptTagHelper : TagHelper
{
    public string Src { get; set; }

    public override void Process(TagHelperContext context, TagHelperOutput output)
    {
        output.TagName = "script";
        output.TagMode = TagMode.StartTagAndEndTag;
        // The src is written as given, while ABP's tag helper first passes the file through its
        // bundling system.
        output.Attributes.SetAttribute("src", Src);
    }
}

[HtmlTargetElement("abp-script-bundle", TagStructure = TagStructure.NormalOrSelfClosing)]
public class AbpScriptBundleTagHelper(IOptions<AbpBundlingOptions> options) : TagHelper
{
    public string Name { get; set; }

    [ViewContext]
    [HtmlAttributeNotBound]
    public ViewContext ViewContext { get; set; }

    public override void Process(TagHelperContext context, TagHelperOutput output)
    {
        output.TagName = null;
        var items = ViewContext.HttpContext.Items;
        if (items.ContainsKey("bundle:" + Name) || !options.Value.ScriptBundles.TryGetValue(Name, out var scripts))
        {
            output.SuppressOutput();
            return;
        }
        items["bundle:" + Name] = true;
        foreach (var script in scripts)
        {
            output.Content.AppendHtml($"<script src=\"{script}\"></script>\n");
        }
    }
}
