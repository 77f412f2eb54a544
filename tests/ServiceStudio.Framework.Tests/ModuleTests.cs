/*
 * Runs whole-module jobs on modules built in memory: expressions parsed and checked as an
 * attribute's default value, module verification, moving and cloning elements, three-way text
 * merge, and small helpers for dates, recorded paths, dynamic sorts and query replies. Most tests
 * build their own module through NewModule and then cast model interfaces to implementing classes
 * such as ESpace and AbstractAttribute to reach their members. Every test first starts the shared
 * host through the constructor. The two tests that save and reload a module carry a Skip reason,
 * so they compile but don't run.
 */
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Enumerations;
using ServiceStudio.Clone;
using ServiceStudio.Import;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;
using ServiceStudio.Verify;

namespace ServiceStudio.Framework.Tests;

/// <summary>
/// The jobs of the module model (ServiceStudio.Framework) as a headless user drives them: a module created through the model
/// API's IESpaceServices, its elements added, saved to the module file format and loaded back, verified,
/// merged, cloned and moved.
/// </summary>
public class ModuleTests
{
    /// <summary>
    /// Starts the shared host before each test, so every test finds the model services ready.
    /// </summary>
    public ModuleTests() => Host.Start();

    private static IESpaceServices ESpaces => Host.Get<IESpaceServices>();

    /// <summary>
    /// Gives a module with entity Order, attribute Total and server action PlaceOrder. Several
    /// tests call Single on the server actions, so this must stay the module's only one.
    /// </summary>
    private static IESpace NewModule(string name)
    {
        var eSpace = ESpaces.CreateESpace(SegmentationKind.WebResponsive, name, null, false, null);
        var order = eSpace.CreateServerEntity("Order");
        order.CreateAttribute("Total");
        eSpace.CreateServerAction("PlaceOrder");
        return eSpace;
    }

    /// <summary>
    /// Finds the named attribute of the named entity directly under the module. Single throws when
    /// no entity or attribute matches, or when more than one does.
    /// </summary>
    private static IEntityAttribute Attribute(IESpace eSpace, string entity, string name) =>
        (IEntityAttribute)eSpace.GetAllDescendantsOfType<IEntitySignature>().Single(e => ((IObjectSignature)e).Parent == eSpace && GetName(e) == entity)
            .Attributes.Single(a => GetName(a) == name);

    /// <summary>
    /// Reads the name from the implementing AbstractObject.
    /// </summary>
    private static string GetName(IObjectSignature obj) => ((AbstractObject)obj).Name;

    [Fact(Skip = "Loading a module file reads its booleans through the hidden string table of BridaNia.Model.Implementation (OmlAttrParser.GetBoolean), whose resource is not in the tree")]
    public void ModuleSavedThenLoadedKeepsItsElements()
    {
        var eSpace = NewModule("Shop");

        // Save(false) gives the module's bytes, and LoadUnregistered builds a separate module from
        // them.
        var loaded = ESpace.LoadUnregistered(eSpace.Save(false));

        Assert.Equal("Shop", loaded.Name);
        Assert.Equal(eSpace.Key, ((IESpace)loaded).Key);
        var order = Assert.Single(loaded.Entities, e => e.Name == "Order");
        Assert.Contains(order.Attributes, a => a.Name == "Total");
        Assert.Contains(((IESpace)loaded).GetAllDescendantsOfType<BridaNia.Model.Logic.IServerAction>(), a => GetName(a) == "PlaceOrder");
    }

    [Fact]
    public void VerifyReportsSyntaxAndTypeErrorsOfExpressions()
    {
        var eSpace = NewModule("Checks");
        var total = (AbstractAttribute)Attribute(eSpace, "Order", "Total");
        // This re-reads the validation on each call, so it reflects the current default value.
        IEnumerable<IValidationMessage> Errors() => ((IObjectSignature)total).GetValidationMessages(true).Where(m => m.Type == ValidationMessageType.Error);

        total.SetDefaultValue("5");
        Assert.Empty(Errors());
        // A valid literal parses to an integer literal root whose Value is 5.
        Assert.Equal(5, Assert.IsAssignableFrom<BridaNia.Model.Expressions.IIntegerLiteral>(((IExpression)total.DefaultValue).Root).Value);

        // A trailing operator leaves an incomplete expression, which is reported as an error.
        total.SetDefaultValue("2 +");
        Assert.NotEmpty(Errors());

        // Text minus an integer is also reported as an error.
        total.SetDefaultValue("\"abc\" - 1");
        Assert.NotEmpty(Errors());
    }

    [Fact]
    public void ModuleVerifyReportsTheRuleBreaksOfItsElementsUntilTheyAreMended()
    {
        var eSpace = (ESpace)NewModule("Verified");
        // Customer starts with no attribute, which triggers the one-attribute entity message.
        var customer = ((IESpace)eSpace).CreateServerEntity("Customer");
        ((IESpace)eSpace).CreateProcess("Shipping");
        ((IESpace)eSpace).GetAllDescendantsOfType<BridaNia.Model.Logic.IServerAction>().Single()
            .CreateNode<BridaNia.Model.Logic.Nodes.IJSONSerializeNode>("ToJson");
        // Turns each verify message into its id paired with the name of the object it points at,
        // or null when that object can't be found. Each call runs verification again.
        List<(string Id, string Object)> Messages() => eSpace.Verify(null)
            .Select(m => (m.MessageId.Id, m.ObjectIdentifier.TryGetAbstractObject()?.Name)).ToList();

        Assert.Contains((VerifyMessageId.InvalidEntity_OneAttr.Id, "Customer"), Messages());
        // PlaceOrder is reported for lacking a start node.
        Assert.Contains((VerifyMessageId.InvalidFlow_NoStart.Id, "PlaceOrder"), Messages());
        Assert.Contains((VerifyMessageId.ProcessMissingInboxDetail.Id, "Shipping"), Messages());
        // The JSON serialize node is reported for a required input property that was left unset.
        Assert.Contains((VerifyMessageId.RequiredPropertyValue_PropertyIn.Id, "ToJson"), Messages());
        // The valid Order entity and its Total attribute raise no messages.
        Assert.DoesNotContain(Messages(), e => e.Object == "Order" || e.Object == "Total");

        // Adding one attribute clears every message about Customer.
        customer.CreateAttribute("Email");
        Assert.DoesNotContain(Messages(), e => e.Object == "Customer");
    }

    [Fact]
    public void MovedAttributeLeavesItsEntityForTheNewOne()
    {
        var eSpace = (ESpace)NewModule("Moves");
        ((IESpace)eSpace).CreateServerEntity("Customer");
        var customer = eSpace.Entities.Single(e => e.Name == "Customer");
        var total = (AbstractObject)Attribute(eSpace, "Order", "Total");

        // MoveObject returns the moved attribute, which keeps its name and now belongs to
        // Customer.
        var moved = ObjectCloner.MoveObject(total, (IImportTarget)customer);

        Assert.Equal("Total", moved.Name);
        Assert.Contains(customer.Attributes, a => ReferenceEquals(a, moved));
        // Order no longer has Total, so the move did not leave a copy behind.
        Assert.DoesNotContain(eSpace.Entities.Single(e => e.Name == "Order").Attributes, a => a.Name == "Total");
    }

    [Fact(Skip = "Loading a module file reads its booleans through the hidden string table of BridaNia.Model.Implementation (OmlAttrParser.GetBoolean), whose resource is not in the tree")]
    public void ThreeWayMergeJoinsChangesOfBothSidesAndRefusesConflicts()
    {
        var bytes = NewModule("Base").Save(false);
        // Each Load parses the same bytes, giving independent copies of the base module.
        IESpace Load() => ESpace.LoadUnregistered(bytes);

        var mine = Load();
        var other = Load();
        ((IObject)Attribute(mine, "Order", "Total")).GetESpace();
        mine.CreateServerEntity("Customer");
        other.CreateStructure("Address");
        // Merge takes mine, other and base. Additions on separate sides both end up in mine, and
        // the merge returns true.
        Assert.True(ESpaces.Merge(mine, other, Load()));
        Assert.Contains(((ESpace)mine).Structures, s => s.Name == "Address");
        Assert.Contains(((ESpace)mine).Entities, e => e.Name == "Customer");

        var mine2 = Load();
        var other2 = Load();
        Attribute(mine2, "Order", "Total").Label = "Sum";
        Attribute(other2, "Order", "Total").Label = "Amount";
        // Both sides change the same label away from the base, so the merge returns false and mine
        // keeps its own label Sum.
        Assert.False(ESpaces.Merge(mine2, other2, Load()));
        Assert.Equal("Sum", Attribute(mine2, "Order", "Total").Label);
    }

    [Fact]
    public void CloneOfAnEntityIsANewEntityWithItsAttributes()
    {
        var eSpace = (ESpace)NewModule("Clones");
        var order = eSpace.Entities.Single(e => e.Name == "Order");

        // Cloning into the same module gives a new key and a different name, so the original stays
        // the only entity named Order.
        var clone = (Entity)ObjectCloner.CloneObject(order, eSpace);

        Assert.Same(eSpace, clone.Parent);
        Assert.NotEqual(order.Key, clone.Key);
        Assert.NotEqual("Order", clone.Name);
        Assert.Contains(clone.Attributes, a => a.Name == "Total");
        Assert.Single(eSpace.Entities, e => e.Name == "Order");
    }

    [Fact]
    public void TextMergeTakesNonConflictingLinesFromBothSidesAndFlagsClashes()
    {
        // Builds a merge service from three texts. Each lambda turns its text into atoms using the
        // argument the service passes in.
        static Framework.Merge.LCS.IMergeTextService Merge(string left, string right, string @base) =>
            MergeTextServiceProvider.CreateMergeTextService(l => left.AsLCSAtomEnumerable(l), l => right.AsLCSAtomEnumerable(l), l => @base.AsLCSAtomEnumerable(l));

        // Left changes line three and right changes line one, each on a separate line from the
        // other, so both are taken: ONE, two, THREE.
        var clean = Merge("one\ntwo\nTHREE", "ONE\ntwo\nthree", "one\ntwo\nthree");
        Assert.False(clean.HasConflictingDifferences());
        Assert.Equal("ONE\ntwo\nTHREE", clean.GetMergedText());

        // Both sides change line two in different ways, which is a conflict.
        var clash = Merge("one\nTWO\nthree", "one\n2\nthree", "one\ntwo\nthree");
        Assert.True(clash.HasConflictingDifferences());
        Assert.NotEmpty(clash.GetLinesInConflict());
    }

    [Fact]
    public void ACharAtomAndAStringAtomWithTheSameTextAreOneInAHashSet()
    {
        // An atom made from a char and one made from a string of the same text are equal and hash
        // alike, so the second Add returns false.
        var atoms = new HashSet<LCSAtom> { new LCSAtom("a", 'a') };

        Assert.Contains(new LCSAtom("a", "a"), atoms);
        Assert.False(atoms.Add(new LCSAtom("a", "a")));
    }

    [Fact]
    public void ActionOutputWhoseTypeIsClearedIsLeftWithoutAType()
    {
        var action = NewModule("Outputs").GetAllDescendantsOfType<BridaNia.Model.Logic.IServerAction>().Single();
        var output = (IParameter)action.CreateOutputParameter("Result");

        // Setting the type to null leaves the output untyped, and its default value becomes
        // read-only.
        output.DataType = null;

        Assert.Null(output.DataType);
        Assert.True(Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor.IsReadOnly((ServiceStudio.Model.Interfaces.IObject)output));
    }

    [Fact]
    public void EditDataTakesADateInItsDocumentedShapeUnderAnyCulture()
    {
        var eSpace = NewModule("EditData");
        var at = Attribute(eSpace, "Order", "Total");
        at.DataType = ((ESpace)eSpace).GetDateType();
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // The culture's own calendar has no year 1988.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("ar-SA");
        // The finally block restores the previous culture, so later tests on this thread don't run
        // under ar-SA.
        try
        {
            // A yyyy-MM-dd date must be accepted while the current culture's calendar is not the
            // Gregorian one.
            Assert.True(Framework.EditData.EditDataContentValidation.IsContentValid("1988-08-28", (AbstractEntityAttribute)at, Enumerable.Empty<string>(), out _));
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ARecordedPathWithAMissingLaterStepResolvesToNothing()
    {
        var eSpace = (ESpace)NewModule("Recorded");

        // A path is made of colon-separated names from the module down, so ":Order" finds the
        // entity.
        Assert.Equal("Order", Framework.Recorder.AutoRegistryRecordableSerializer.TryGetObject(eSpace, ":Order")?.Name);
        // When the first step exists but a later step doesn't, the result is null rather than the
        // last object found.
        Assert.Null(Framework.Recorder.AutoRegistryRecordableSerializer.TryGetObject(eSpace, ":Order:Missing"));
    }

    [Fact]
    public void AnAttributeWhoseTypeIsClearedHasAReadOnlyDefaultValue()
    {
        var total = (AbstractAttribute)Attribute(NewModule("Untyped"), "Order", "Total");

        // Clearing the attribute type makes its default value read-only.
        total.AttributeType = null;

        Assert.True(AbstractAttribute.DefaultValuePropertyDescriptor.IsReadOnly(total));
    }

    [Fact]
    public void ADynamicSortNamingAnAttributeTwiceIsMappedOnce()
    {
        var total = (AbstractAttribute)Attribute(NewModule("Sorts"), "Order", "Total");
        // Maps the sort text {Order}.[Total] to {Order}.[Sum].
        var mapping = new Dictionary<string, string> { ["{Order}.[Total]"] = "{Order}.[Sum]" };
        Dictionary<string, string> Replacements(string sort)
        {
            total.SetDefaultValue(sort);
            // Sets the sort expression as Total's default value so that it is parsed, then returns
            // the replacements found in the parsed expression.
            return DynamicSortReplacementHelpers.GetReplacementsInDynamicSort(Assert.IsType<ServiceStudio.Expressions.ParsedExpression>(total.DefaultValue), mapping);
        }

        // The same attribute named twice in one string, or across two concatenated strings, still
        // gives a single replacement entry.
        Assert.Equal("{Order}.[Sum]", Assert.Single(Replacements("\"{Order}.[Total], {Order}.[Total] DESC\"")).Value);
        Assert.Equal("{Order}.[Sum]", Assert.Single(Replacements("\"{Order}.[Total]\" + \"{Order}.[Total]\"")).Value);
    }

    [Fact]
    public void ATestQueryReplyWithoutATableHasNoRowsAndAShortRowReadsEmpty()
    {
        // A reply with no table element has zero rows.
        Assert.Equal(0, new QueryResult("<result/>").RowCount);
        var table = new QueryResult("<table><tr><th>Id</th><th>Name</th></tr><tr><td>1</td></tr></table>");
        // The data row has only an Id cell, so the missing Name column reads as an empty string.
        Assert.Equal(new[] { "1", "" }, Assert.Single(table.GetRows(new[] { "Id", "Name" })));
    }

    [Fact]
    public void AMissingVerifyMessageComparesUnequalToAnother()
    {
        TextualVerifyMessage none = null;
        ModelFeatureVerifyMessage noFeature = null;

        // Comparing a null message with == to a real one gives false for both message types.
        Assert.False(none == new TextualVerifyMessage());
        Assert.False(noFeature == new ModelFeatureVerifyMessage());
    }
}
