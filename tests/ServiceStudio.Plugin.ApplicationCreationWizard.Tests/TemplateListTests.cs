/*
 * Checks how ApplicationDialogHelper sorts a server's template list into highlighted tiles and the
 * remaining list, adds promotion tiles depending on whether the server supports reactive apps and
 * on the edition, keeps a failed listing's error, and adds https to preview URLs that have no
 * scheme.
 */
using ServiceStudio.PluginAPI.ApplicationCreationWizard.Model;
using static ServiceStudio.Plugin.ApplicationCreationWizard.ApplicationDialogHelper;

namespace ServiceStudio.Plugin.ApplicationCreationWizard.Tests;

public class TemplateListTests
{
    /// <summary>
    /// Builds a server listing whose templates each use the given key as both Key and Label.
    /// </summary>
    private static ApplicationListInfo FromServer(params string[] keys) =>
        new() { templates = keys.Select(key => new ApplicationTemplateInfo { Key = key, Label = key }).ToList() };

    [Fact]
    public void ServerTemplatesSplitIntoHighlightedTilesInFixedOrderAndTheRest()
    {
        var server = FromServer(TemplatePhone, "custom-app", TemplateWeb);

        var highlighted = server.GetHighlightedTemplates(reactiveEnabledInServer: true, isFreeEdition: false);
        // The server lists phone before web, but the highlighted tiles always come in the fixed
        // order web, then phone; custom keys go to the normal list.
        Assert.Equal(new[] { TemplateWeb, TemplatePhone }, highlighted.templates.Select(t => t.Key));
        Assert.Equal(new[] { "custom-app" }, server.GetNormalTemplates().templates.Select(t => t.Key));

        // A server without reactive support gets the upgrade tile first; one without the web
        // template (paid edition) gets the install tile.
        var oldServer = server.GetHighlightedTemplates(reactiveEnabledInServer: false, isFreeEdition: false).templates.First();
        Assert.Equal(("PROMOTION_KEY", "Reactive App"), (oldServer.Key, oldServer.Label));
        var noWeb = FromServer(TemplatePhone).GetHighlightedTemplates(true, false).templates.First();
        Assert.Equal(TemplatePromotionOSUILabel, noWeb.Label);
        // In the free edition, a listing without the web template gets no install tile, only the
        // phone tile.
        Assert.Single(FromServer(TemplatePhone).GetHighlightedTemplates(true, isFreeEdition: true).templates);

        // A failed listing keeps its error and no templates.
        var failed = new ApplicationListInfo { errorMessage = "down" }.GetHighlightedTemplates(true, false);
        // A failed listing keeps its message and leaves templates null rather than empty.
        Assert.Equal(("down", null), (failed.errorMessage, failed.templates));
    }

    [Fact]
    public void LivePreviewUrlGetsHttpsWhenItHasNoScheme()
    {
        Assert.Equal("https://apps.example/demo", ValidateAndTryFixPreviewUrlIfNeeded("apps.example/demo"));
        Assert.Equal("http://apps.example/demo", ValidateAndTryFixPreviewUrlIfNeeded("http://apps.example/demo"));
        // A blank URL gives null instead of a fixed-up one.
        Assert.Null(ValidateAndTryFixPreviewUrlIfNeeded("  "));
    }
}
