/*
 * Calls Presenter services directly: the name clash service, the tolerant JSON reader, the tooltip
 * splitter, runtime property descriptions and a dialog's footer actions. The dialog's footer
 * actions are reached through reflection.
 */
using Newtonsoft.Json;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.JSONStructures.Parser;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.Tests;

/// <summary>
/// Small services of ServiceStudio.Presenter's presenters that the program reaches through ServiceStudio: the name clash service that names
/// installed applications, and the tolerant JSON reader behind structure-from-JSON.
/// </summary>
public class PresenterServicesTests
{
    [Fact]
    public void NameclashGivesEachRepeatedNameANewSuffix()
    {
        var service = new NameClashService(50);

        // The first call keeps the name and the repeats get "_" and then "_1", so the service
        // remembers every name it has handed out.
        Assert.Equal(new[] { "App", "App_", "App_1" }, new[] { service.Nameclash("App"), service.Nameclash("App"), service.Nameclash("App") });
    }

    [Fact]
    public void CopyingJsonWithAMissingCommaStopsAfterOneError()
    {
        var reader = new ParserJsonTextReader(new StringReader("[1,2 3]"));

        // The copy runs on its own task and gets 10 seconds, so a reader that never stops after
        // the missing comma fails the test instead of hanging it.
        var copy = Task.Run(() => Assert.Throws<JsonWriterException>(() => new JsonTextWriter(new StringWriter()).WriteToken(reader)));

        Assert.True(copy.Wait(TimeSpan.FromSeconds(10)));
        // Exactly one parsing error is collected, for the missing comma between 2 and 3.
        Assert.Single(reader.ParsingExceptions);
    }

    [Fact]
    public void ATooltipWithNoEmbeddedBlocksBecomesOneTextBlock()
    {
        var block = Assert.Single(TooltipBuilder.ExtractSyntaxBlocksFromTooltip("<span>Name</span>"));

        Assert.Equal((ViewTooltipBlockType.Value, "<span>Name</span>"), (block.type, block.value));
    }

    [Fact]
    public void ARuntimePropertyOfADottedOwnerTagGetsTheOwnersOwnLabel()
    {
        Assert.Equal("No Selection Allowed", RuntimePropertiesDescriptions.GetDescription("WebWidgets.CheckBox", "Valid"));
    }

    [Fact]
    public void TheEntityDialogsHelpButtonIsAHelpButton()
    {
        // GetUninitializedObject creates the dialog without running its constructor, so the
        // private GetFooterActions runs with every field left at its default.
        var type = typeof(NameClashService).Assembly.GetType("EntityEditorDialog")!;
        var footer = (DialogFooterAction[])type.GetMethod("GetFooterActions", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!
            .Invoke(System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type), null)!;

        Assert.Equal(DialogFooterActionType.Help, footer.Single(action => action.id == "HelpButtonID").actionType);
    }
}
