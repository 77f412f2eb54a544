using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Expressions;
using IContext = ServiceStudio.PluginAPI.Model.IContext;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

/// <summary>
/// Wrapper for the Value of a "New Argument".
/// It wraps the original value property descriptor
/// and passes all getter/setter invocations to it.
///
/// When a value is set, a new input parameter is created in the parameters provider
/// and the corresponding argument becomes the wrapped object.
/// 
/// It is a new argument because it has no InputParameter associated to it.
/// </summary>
public sealed class NewArgumentPropertyDescriptor : WrapperPropertyDescriptor<IInputParametersConsumer, Argument, AbstractExpression>, INewArgumentPropertyDescriptor, IChildObjectPropertyDescriptor
{
    /// <summary>
    /// The consumer whose parameters provider receives new parameters; the wrapped argument starts
    /// out null.
    /// </summary>
    private readonly IInputParametersConsumer argumentsOwnerInternal;
    private readonly PropertyDescriptor parentPropertyDescriptor;

    public NewArgumentPropertyDescriptor(IInputParametersConsumer inputParametersConsumer, PropertyDescriptor parentPropertyDescriptor)
        : this(inputParametersConsumer, parentPropertyDescriptor, GetHasGroup(inputParametersConsumer))
    {
    }

    private static bool GetHasGroup(IInputParametersConsumer inputParametersConsumer)
    {
        // No group is shown when the destination is the previous screen, even if suggestions
        // exist.
        if (inputParametersConsumer is IObjectWithDestinationProperty objectWithDestinationProperty &&
            objectWithDestinationProperty.DestinationProperty.AsPropertyDescriptor.GetValue(objectWithDestinationProperty) ==
            objectWithDestinationProperty.OwnerESpace.PreviousScreen)
            return false;

        // so we can have hasGroup to true only if there is at least one suggestion...
        return GetNewArgumentSuggestions(inputParametersConsumer, true).Any();
    }

    private NewArgumentPropertyDescriptor(
        IInputParametersConsumer inputParametersConsumer,
        PropertyDescriptor parentPropertyDescriptor,
        bool hasGroup
    ) : base(
        new(
            Argument.ValuePropertyDescriptor.PropertyType,
            inputParametersConsumer.ParametersProvider.AsAbstractObject.Name + " New variable",
            "Argument(s) for sorting",
            null,
            null,
            false,
            false,
            true,
            hasGroup,
            hasGroup,
            false,
            false,
            null,
            null),
            Argument.ValuePropertyDescriptor,
            null
        )
    {
        argumentsOwnerInternal = inputParametersConsumer;
        this.parentPropertyDescriptor = parentPropertyDescriptor;
    }

    /// <inheritdoc />
    protected override void OnBeforeSetValue(ref object value)
    {
        // Only a chosen scope entry creates a parameter; any other value passes through without
        // creating one.
        if (value is ScopeEntry scopeEntry)
        {
            string name = scopeEntry.Name;
            AbstractType type = scopeEntry.Type;
            // For a compound type built from exactly one named record, the parameter uses that
            // record, or a list of it, and takes its name; with several records the name is still
            // replaced by the compound type's name.
            if (type is ICompoundType)
            {
                var namedRecordsInUse = type.GetNamedRecordsInUse().ToList();
                if (namedRecordsInUse.IsSingle())
                {
                    if (type is IRecordType)
                    {
                        type = namedRecordsInUse.Single();
                    }
                    else
                    {
                        type = type.OwnerESpace.GetListType(namedRecordsInUse.Single());
                    }
                }

                name = type.Name;
            }

            // The parameter is added before the value is set so the matching argument exists and
            // becomes the wrapped object that receives the value.
            IInputParameter newParameter = argumentsOwnerInternal.ParametersProvider.AddNewParameter(name, type).AndCheckNotNull();
            WrappedObject = (Argument)ArgumentUtils.GetCorrespondingArgument<IInputParameter>(argumentsOwnerInternal, newParameter);
        }
    }

    /// <inheritdoc />
    protected override CommandResult OnAfterSetValue(object value, CommandResult result)
    {
        // If no argument was created or it was removed, the original result is kept instead of
        // selecting a missing object.
        if (WrappedObject is null || !WrappedObject.IsLoaded)
        {
            return result;
        }

        // Moves the selection to the new argument's value so the user keeps editing the real
        // argument.
        return CommandResult.Select(WrappedObject, Argument.ValuePropertyDescriptor);
    }

    /// <summary>
    /// Always returns true.
    /// </summary>
    protected override bool HasPredefinedValuesIgnoringProviders(Argument obj) => true;

    /// <summary>
    /// Returns the suggested values for the new argument.
    /// </summary>
    protected override IEnumerable<PropertyDescriptor.PredefinedValue> GetPredefinedValuesIgnoringProviders(
        IObject obj, IContext context)
    {
        var possibleValues = GetPossibleValues(argumentsOwnerInternal);
        return possibleValues.Select(predefinedValue => ToPresenter(obj, predefinedValue, null));
    }

    /// <summary>
    /// Returns all values that can be used as a new argument
    /// </summary>
    /// <param name="argumentsOwner">Object that owns the arguments</param>
    /// <returns>All possible values to choose from</returns>
    public static IEnumerable<ScopeEntry> GetPossibleValues(IInputParametersConsumer argumentsOwner)
    {
        // Passes false, unlike the group check which passes true.
        return PropertyDescriptor.GetNewArgumentSuggestions(argumentsOwner, false);
    }

    /// <inheritdoc />
    public override bool ShowEditors(IObject obj) => false;

    /// <inheritdoc />
    public override string GetChangeCommandDisplayName(AbstractObject obj, object value) => "Change value of " + obj.AbstractObjectKind.GetDisplayName(obj);

    /// <inheritdoc />
    public override PropertyDescriptor ParentPropertyDescriptor => parentPropertyDescriptor;

    public override string GetDescriptionOverride(IObject obj, string original)
    {
        return "The expression to be used as argument for a variable assignment or a function call";
    }

    public override bool HasInlineEditing => false;

    public override bool IsGhostPropertyDescriptor => true;

    public override AbstractObject GhostCommonOwner => argumentsOwnerInternal.AsAbstractObject;

    /// <summary>
    /// Fixed position used to order this entry among the owner's child collections.
    /// </summary>
    public CollectionIndex CollectionIndex => CollectionIndex.Arguments;

    /// <summary>
    /// Overrides the group flag computed in the constructor for display grouping.
    /// </summary>
    public override bool ShouldHaveGroup => false;

    public override string GetGroup(IObject obj) => null;
    public override int Indentation => base.Indentation;
}
