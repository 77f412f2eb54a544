/*
 * Each test starts the host and builds its own module and editor, adds one entity through the Add
 * Entity menu item, then runs further items by their text. Afterwards it checks the model and
 * whether each item is offered and enabled.
 */
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Framework.Tests;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Undo;

namespace ServiceStudio.BuiltInBehaviors.Tests;

/// <summary>
/// The built-in commands of ServiceStudio.BuiltInBehaviors as the module tree's context menu runs them: ServiceStudio.Framework's Runtime loads ServiceStudio.BuiltInBehaviors by name and
/// registers its commands, the menu lists those that apply to the target and are enabled, and the chosen item runs the
/// command through ServiceStudio.Framework's command pipeline, in the presenter context of an editor of a module made through the model API.
/// </summary>
public class CommandTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so Host.Start runs before every test.
    /// </summary>
    public CommandTests() => Host.Start();

    private static (ESpace, Editor) NewModule(string name)
    {
        var eSpace = (ESpace)Host.Get<IESpaceServices>().CreateESpace(SegmentationKind.WebResponsive, name, null, false, null);
        return (eSpace, new Editor(eSpace));
    }

    /// <summary>
    /// Matches on the text with accelerator marks removed and returns null when no item applies, so
    /// tests can tell an absent item from a disabled one.
    /// </summary>
    private static InteractionItem MenuItem(Editor editor, ICommandTarget target, string text) =>
        editor.ApplicableInteractions(target, InteractionType.ESpaceTreeContextMenu).FirstOrDefault(i => i.Text.WithoutAccelerators() == text);

    private static void Run(Editor editor, ICommandTarget target, string text)
    {
        var item = MenuItem(editor, target, text);
        Assert.NotNull(item);
        Assert.True(item.IsEnabled);
        // The presence and enabled checks come first, so a missing or disabled command fails on an
        // assertion before its Action runs.
        item.Action();
    }

    private static Entity AddEntity(ESpace eSpace, Editor editor)
    {
        Run(editor, eSpace, "Add Entity");
        // Assert.Single holds only for a module that had no entities before the command ran.
        return Assert.Single(eSpace.Entities);
    }

    [Fact]
    public void AddEntityCreatesAnEntityIdentifiedByAnAutoNumberId()
    {
        var (eSpace, editor) = NewModule("Shop");

        var entity = AddEntity(eSpace, editor);

        var id = (EntityAttribute)entity.Identifier;
        Assert.Equal("Id", id.Name);
        Assert.Same(id, Assert.Single(entity.Attributes));
        Assert.Equal(BridaNia.Model.Implementation.Enumerations.AutoNumber.Yes, id.IsAutoNumber);
        Assert.False(entity.IsStaticEntity);
    }

    [Fact]
    public void SetAsIdentifierMovesTheIdentifierAndIsRefusedOnTheCurrentOne()
    {
        var (eSpace, editor) = NewModule("Catalog");
        var entity = AddEntity(eSpace, editor);
        var id = (EntityAttribute)entity.Identifier;
        // Constructing the attribute adds it to the entity; the Move Up test shows that such an
        // attribute lands after Id.
        var code = new EntityAttribute(entity, "Code");

        Run(editor, code, "Set as Identifier");
        Assert.Same(code, entity.Identifier);

        Assert.False(MenuItem(editor, code, "Set as Identifier").IsEnabled);
        // Running the command directly skips the menu's enabled check; it throws and leaves the
        // identifier unchanged.
        Assert.Throws<InvalidOperationException>(() => AutoRegistryType<EntityAttributeCommands.SetAsIdentifier>.Instance.Execute(code, editor));
        Assert.Same(code, entity.Identifier);
        // The former identifier stays an attribute of the entity; only the identifier reference
        // moved.
        Assert.Contains(id, entity.Attributes);
    }

    [Fact]
    public void MoveUpPutsAnAttributeBeforeThePreviousOneAndStopsAtTheTop()
    {
        var (eSpace, editor) = NewModule("Orders");
        var entity = AddEntity(eSpace, editor);
        var total = new EntityAttribute(entity, "Total");

        Run(editor, total, "Move Up");

        // Id was first and Total second; one Move Up swaps them, and at the top the item stays
        // listed but disabled.
        Assert.Equal(new[] { "Total", "Id" }, entity.Attributes.Select(a => a.Name));
        Assert.False(MenuItem(editor, total, "Move Up").IsEnabled);
    }

    [Fact]
    public void ConvertToStaticEntityTurnsTheEntityIntoOneThatTakesRecords()
    {
        var (eSpace, editor) = NewModule("Colors");
        var entity = AddEntity(eSpace, editor);
        // Null rather than disabled: the item is not offered at all for an entity that is not
        // static.
        Assert.Null(MenuItem(editor, entity, "Add Record"));

        Run(editor, entity, "Convert to Static Entity");

        Assert.True(entity.IsStaticEntity);
        // After conversion, the convert item disappears rather than being disabled.
        Assert.Null(MenuItem(editor, entity, "Convert to Static Entity"));
        Run(editor, entity, "Add Record");
        var record = Assert.Single(entity.StaticRecords);
        // The new record carries a single value, for the identifier, since the entity has no other
        // attribute.
        Assert.Same(entity.Identifier, Assert.Single(record.AttributeValues).Attribute);
    }

    [Fact]
    public void CopyPutsTheEntityOnTheClipboardAndOnlyThenOffersPaste()
    {
        var (eSpace, editor) = NewModule("Copies");
        var entity = AddEntity(eSpace, editor);
        // Requires Paste to be both listed and enabled, so either condition failing makes it count
        // as not offered.
        bool PasteEnabled() => editor.ApplicableInteractions(entity, InteractionType.ESpaceTreeContextMenu).Any(i => i.Text.WithoutAccelerators() == "Paste" && i.IsEnabled);
        Assert.False(PasteEnabled());

        Run(editor, entity, "Copy");

        var clipboard = ClipboardManager.PeekCurrentClipboardState();
        // The clipboard holds objects in a version it accepts and can paste them into the module.
        Assert.True(clipboard.ContainsObjects && clipboard.ContainsValidVersion());
        Assert.True(clipboard.CanPasteObjectsInto((IPasteTarget)eSpace, editor));
        Assert.True(PasteEnabled());
    }

    [Fact(Skip = "Paste reads the copied entity's booleans through the hidden string table of BridaNia.Model.Implementation (ClipboardManager.SecondPassDeserializer -> AbstractEntity.LoadCriticalPropertyAttributes -> OmlAttrParser.GetBoolean -> cr.ahy -> ObfuscatedStrings.StringTable), whose resource is not in the tree")]
    public void PasteAfterCopyDuplicatesTheEntity()
    {
        var (eSpace, editor) = NewModule("Duplicates");
        var entity = AddEntity(eSpace, editor);
        Run(editor, entity, "Copy");

        Run(editor, entity, "Paste");

        Assert.Equal(2, eSpace.Entities.Count());
        var copy = Assert.Single(eSpace.Entities, e => e != entity);
        Assert.NotEqual(entity.Name, copy.Name);
        Assert.Equal("Id", copy.Identifier.Name);
    }

    [Fact(Skip = "The undo manager records a module's changes only when the module tracks them, which ESpace.Load turns on for a module opened from its file (ServiceStudio.Framework's Espace.LoadAndSave.cs); a module made in memory doesn't, and loading a module file stops at the hidden string table of BridaNia.Model.Implementation (OmlAttrParser.GetBoolean -> cr.ahy -> ObfuscatedStrings.StringTable), whose resource is not in the tree")]
    public void UndoBringsBackWhatACommandChanged()
    {
        var (eSpace, editor) = NewModule("Undone");
        var entity = AddEntity(eSpace, editor);
        Run(editor, entity, "Convert to Static Entity");

        Assert.True(UndoManager.CanUndo(editor, true));
        UndoManager.Undo(editor);
        Assert.False(entity.IsStaticEntity);
        UndoManager.Undo(editor);
        Assert.Empty(eSpace.Entities);
    }
}
