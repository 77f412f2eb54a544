/*
 * These tests check how screen templates become the gallery's entries and which preview the empty
 * screen shows for each module kind. The gallery's order is checked against a shuffled input list
 * that includes the placeholder and default screens.
 */
using BridaNia.Model.Enumerations;
using ServiceStudio.Plugins.Templates.Common.Model;

namespace ServiceStudio.Plugin.ScreenTemplates.Tests;

public class TemplateGalleryTests
{
    /// <summary>
    /// Every template gets the tags "list, table", which conversion splits into separate tags.
    /// </summary>
    private static ScreenTemplate Template(string key, string title, bool compatible) =>
        new() { Key = key, Title = title, ThemeCompatible = compatible, Tags = "list, table", Category = "Data" };

    [Fact]
    public void GalleryPutsEmptyFirstThenCompatibleByTitleAndMoreLastWithoutScaffolding()
    {
        var fromServer = new[]
        {
            Template("k-zeta", "Zeta", compatible: true),
            Template("k-alpha", "Alpha", compatible: false),
            Template("k-beta", "beta", compatible: true),
            Template(ScreenTemplatesHelper.SimpleListKeyForMobile, "List", compatible: true),
        };
        // The "more" placeholder comes first in the input but is expected last, so the gallery
        // sets its own order.
        var all = ScreenTemplatesHelper.MorePlaceholder(SegmentationKind.Mobile)
            .Concat(fromServer)
            .Concat(ScreenTemplatesHelper.DefaultScreens(SegmentationKind.Mobile));

        var gallery = all.FilterAndConvertScreens(previewImageGeneration: 3);

        // Trace: EMPTY_SCREEN first. Then the compatible templates by title, ignoring case: "beta"
        // before "Zeta". The incompatible "Alpha" follows despite its title, and GET_MORE is last.
        // The template with the mobile simple-list key is absent.
        Assert.Equal(new[] { "EMPTY_SCREEN", "k-beta", "k-zeta", "k-alpha", "GET_MORE" }, gallery.Select(s => s.Key));
        var beta = gallery[1];
        Assert.Equal(new[] { "list", "table" }, beta.Tags);
        Assert.Equal(ScreenTemplatesHelper.DefaultPreviewImage, beta.PreviewURL); // no preview image of its own
        Assert.Equal("EMPTY_SCREEN", gallery[0].PreviewURL); // the blank screen shows its embedded preview
    }

    [Fact]
    public void TraditionalAndReactiveWebModulesShowTheBlankWebScreenOthersTheDefaultPreview()
    {
        // A module's kind as ServiceStudio.Framework's IESpace.Kind hands it on: BridaNia.MetaModel's ESpaceType by number.
        string PreviewOfEmptyScreen(BridaNia.MetaModel.Enumerations.SegmentationKind moduleKind) =>
            ScreenTemplatesHelper.DefaultScreens((SegmentationKind)moduleKind).FilterAndConvertScreens(previewImageGeneration: 1).Single().PreviewURL;

        // WebResponsive and CrossDevice get the blank screen's preview, while Service falls back
        // to the default preview image.
        Assert.Equal("EMPTY_SCREEN", PreviewOfEmptyScreen(BridaNia.MetaModel.Enumerations.SegmentationKind.WebResponsive));
        Assert.Equal("EMPTY_SCREEN", PreviewOfEmptyScreen(BridaNia.MetaModel.Enumerations.SegmentationKind.CrossDevice));
        Assert.Equal(ScreenTemplatesHelper.DefaultPreviewImage, PreviewOfEmptyScreen(BridaNia.MetaModel.Enumerations.SegmentationKind.Service));
    }
}
