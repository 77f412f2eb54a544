/*
 * Models one row of a property grid. A Property wraps one or more owner and descriptor pairs, with
 * several pairs when many objects are edited at once, and exposes the name, value, read-only
 * state, errors, predefined values and merge decorations that the view binds to. The constructor
 * resolves each pair that has a descriptor to the object that really holds the value, picks a
 * source icon, and sets layout flags and an optional toolbar action from the descriptor kind. Most
 * reads delegate to the first descriptor and owner. Writes go through Command.Execute and the
 * presenter, which also keeps the last-changed property and repeat id shared by all its rows.
 * Merge views either pass a PropertyPair to the constructor or call ApplyMerge afterwards.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Common;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.Expressions;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.PropertyExtenders;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using static BridaNia.RuntimeCommon.StringUtils;
#region
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Framework.Merge;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Scope;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using IContext = ServiceStudio.PluginAPI.Model.IContext;
#endregion

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Implements IProperty for the grid, ICommandTarget so commands can target a row, and
    /// IRecordable so a recording can name a row.
    /// </summary>
    [Serializable]
    [DoNotObfuscateType]
    sealed class Property : BindableObject, IProperty, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Framework.Recorder.IRecordable
    {
        /// <summary>
        /// A recording refers to a property row only to name it; the row is not a model object and
        /// cannot be deleted.
        /// </summary>
        void ServiceStudio.Framework.Recorder.IRecordable.Delete()
        {
            throw new NotSupportedException("Property '" + Name + "' cannot be deleted.");
        }

        #region Constants

        const string MultipleErrorsMessage = "At least one of the selected elements contains errors in this property.";
        const string MultipleWarningsMessage = "At least one of the selected elements contains warnings in this property.";
        const string InlineRecord = "InlineRecord";

        #endregion

        #region Constructors

        #region Private Constructors

        /// <summary>
        /// Every other constructor ends up here. The given pairs are kept unchanged for display. A
        /// second list, real pairs in the same order and length, is built for loading, error and
        /// merge checks. After that, layout and action settings are chosen from the first
        /// descriptor's kind: the wrapper kinds are tested first, and the expression actions are
        /// only considered when exactly one pair is edited.
        /// </summary>
        Property(IPropertiesBasePresenter presenter, IEnumerable<Pair<AbstractObject, PropertyDescriptor>> ownersAndDescriptors, string name, string displayName)
        {
            this.presenter = presenter;
            this.ownersAndDescriptors = ownersAndDescriptors;
            realOwnersAndDescriptors = new List<Pair<AbstractObject, PropertyDescriptor>>();
            foreach (var pair in ownersAndDescriptors)
            {
                // A null descriptor marks a row that only shows a stored value (see the value
                // constructors), so there is nothing to unwrap and the pair is copied as is.
                if (pair.Second != null)
                {
                    AbstractObject realOwner;
                    PropertyDescriptor realPropertyDescriptor;
                    GetRealOwnerAndProperty(pair.First, pair.Second, out realOwner, out realPropertyDescriptor);
                    realOwnersAndDescriptors.Add(Pair.Create(realOwner, realPropertyDescriptor));
                }
                else
                {
                    realOwnersAndDescriptors.Add(pair);
                }
            }
            this.name = name;
            this.displayName = displayName;
            // Runs after the real pairs are built and before the layout branches. It reads
            // PropertyDescriptor and PropertyOwner, which come from the displayed pairs, not from
            // the real ones.
            CollectSourceIconsForWidgetProperty();
            // For rows without a descriptor every type test below fails, and the single-pair
            // branch finds no expression descriptor, so such rows keep all the field defaults.
            var descriptor = PropertyDescriptor;
            isObjectSummaryProperty = descriptor is ObjectSummaryPropertyDescriptor;
            if (descriptor is AssignmentWrapperPropertyDescriptor)
            {
                // Assignment rows hide the label and show their icon in a toolbar action that
                // appears only on hover. The write side has no custom indent and takes the icon of
                // the enclosing Assign. The other side gets an indent and a fixed icon.
                propertyAction = new ToolbarPropertyAction {ShowIconOnlyOnHover = true};
                hideLabel = true;
                if (descriptor.PropertyType == PropertyType.Write)
                {
                    customIndent = null;
                    watermarkText = StringResources.LookupString(42136);
                    propertyAction.Icon = PropertyOwner.FindParentOrSelf<Assign>().Icon;
                }
                else
                {
                    customIndent = StringResources.LookupString(42135);
                    watermarkText = StringResources.LookupString(42133);
                    propertyAction.Icon = StringResources.LookupString(42159).ToIcon();
                }
            }
            else if (descriptor is ExtendedPropertyWrapperPropertyDescriptor<string> || descriptor is ExtendedPropertyWrapperPropertyDescriptor<AbstractExpression>)
            {
                // The label is hidden, so the display name moves into the watermark and the editor
                // spans the full width. Expression-typed ones also get a separator and an indent;
                // string-typed ones get no indent.
                hideLabel = true;
                watermarkText = descriptor.GetDisplayName(PropertyOwner);
                fullWidth = true;
                if (descriptor is ExtendedPropertyWrapperPropertyDescriptor<AbstractExpression>)
                {
                    fullWidthWithSeparator = true;
                    customIndent = StringResources.LookupString(42135);
                }
                else
                {
                    customIndent = null;
                }
            }
            else if (descriptor is ScriptDependencyWrapperPropertyDescriptor)
            {
                hideLabel = true;
                fullWidth = true;
                watermarkText = descriptor.GetDisplayName(PropertyOwner);
            }
            else if (ownersAndDescriptors.IsSingle())
            {
                // propertyDescriptor is the displayed descriptor and is used to read and write the
                // expression on the real owner. realPropertyDescriptor is only used to find the
                // underlying expression descriptor.
                var propertyDescriptor = ownersAndDescriptors.Single().Second;
                var realPropertyOwner = realOwnersAndDescriptors.Single().First;
                var realPropertyDescriptor = realOwnersAndDescriptors.Single().Second;

                if (realPropertyOwner != null)
                {
                    // The real descriptor may be an expression descriptor itself or a wrapper
                    // around one. Test-value properties and literal-expression properties get no
                    // toolbar action.
                    var expressionPropertyDescriptor = realPropertyDescriptor as IExpressionPropertyDescriptor ?? (realPropertyDescriptor as IWrapperPropertyDescriptor)?.WrappedProperty as IExpressionPropertyDescriptor;
                    if (expressionPropertyDescriptor != null && !expressionPropertyDescriptor.IsTestValueProperty && !expressionPropertyDescriptor.IsLiteralExpression)
                    {
                        // The current expression decides which action is offered: one for an
                        // existing record literal, one for an existing list literal, or, when
                        // nothing is set yet, one chosen from the required type.
                        var expression = propertyDescriptor.GetValue(realPropertyOwner);
                        var action = new ToolbarPropertyAction();
                        // During a merge the action is still configured below but never stored on
                        // the row, so merge views show no toolbar action.
                        if (!presenter.MergeContext.IsMerge())
                        {
                            this.propertyAction = action;
                        }
                        action.ShowIconOnlyOnHover = true;
                        Func<CommandResult> executeAction = null;
                        var expressionDisplayName = propertyDescriptor.GetDisplayName(realPropertyOwner);
                        switch (expression)
                        {
                            // An existing record literal is edited through its fields. The value
                            // cell is hidden, and the row is made read-only with a fixed
                            // not-editable text and no external editor. The action sends a
                            // telemetry event and then clears the expression by setting the
                            // property to null.
                            case RecordLiteralExpression _:
                                showValueCell = false;
                                action.Icon = StringResources.LookupString(42195).ToIcon();
                                action.IsAddOrExpandAction = false;
                                action.ShowAddOrExpandActionOnHover = true;
                                action.ToolTip = StringResources.LookupString(42757) + expressionDisplayName;
                                overrideReadOnly = true;
                                hideExternalEditor = true;
                                overrideValue = StudioResources.Values_Not_Editable;
                                executeAction = () =>
                                {
                                    ServiceStudio.Telemetry.SSTelemetry.SystemEvent.Generic(StringResources.LookupString(42589), null, null, StringResources.LookupString(42600), null, false);
                                    return propertyDescriptor.SetValue(realPropertyOwner, null);
                                };
                                break;
                            // For a list literal the action adds an item. The value cell is always
                            // hidden, but the row is only locked with the not-editable text when
                            // the list already has items.
                            case ListLiteralExpression listLiteral:
                                showValueCell = false;
                                action.Icon = StringResources.LookupString(42782).ToIcon();
                                action.IsAddOrExpandAction = true;
                                action.ShowAddOrExpandActionOnHover = true;
                                action.ToolTip = StringResources.LookupString(42831);
                                if (listLiteral.Items.Any())
                                {
                                    overrideReadOnly = true;
                                    hideExternalEditor = true;
                                    overrideValue = StudioResources.Values_Not_Editable;
                                }
                                executeAction = () =>
                                {
                                    // The new item is built on the existing list expression. The
                                    // command result selects that item together with its value
                                    // descriptor.
                                    var newItem = new ListLiteralItem((ListLiteralExpression)expression);
                                    ServiceStudio.Telemetry.SSTelemetry.SystemEvent.Generic(StringResources.LookupString(42613), null, null, StringResources.LookupString(42624), null, false);
                                    return CommandResult.Select(newItem, ListLiteralItem.ValuePropertyDescriptor);
                                };
                                break;
                            default:
                                // With no expression yet, the single required type picks the
                                // action: a record type offers to create a record literal, and a
                                // list type offers to create a list with one item. Any other type
                                // leaves executeAction null, so the row still keeps a toolbar
                                // action but that action has no delegate.
                                if (expression == null)
                                {
                                    var requiredTypes = realPropertyOwner.GetRequiredExpressionTypes(expressionPropertyDescriptor);
                                    var requiredRecord = requiredTypes?.SingleType?.Type as AbstractRecord;
                                    var requiredList = requiredTypes?.SingleType?.Type as ListType;
                                    if (requiredRecord != null)
                                    {
                                        action.Icon = StringResources.LookupString(42841).ToIcon();
                                        action.IsAddOrExpandAction = true;
                                        action.ShowAddOrExpandActionOnHover = true;
                                        action.ToolTip = StringResources.LookupString(42883) + expressionDisplayName;
                                        executeAction = () =>
                                        {
                                            var recordExpression = new RecordLiteralExpression(realPropertyOwner, expressionPropertyDescriptor);
                                            var firstItem = recordExpression.Fields.FirstOrDefault();
                                            ServiceStudio.Telemetry.SSTelemetry.SystemEvent.Generic(StringResources.LookupString(42648), null, null, StringResources.LookupString(42667), null, false);
                                            RecordLiteralField itemToSelect;
                                            // When the required record is an anonymous structure
                                            // that serves as the singleton structure of a record,
                                            // the outer literal has exactly one field. A nested
                                            // record literal is created on that field, and its
                                            // first field is selected instead of the outer field.
                                            if (requiredRecord is AnonymousStructure anonymousStructure && anonymousStructure.RecordForWhichThisIsTheSingletonAnonymousStructure != null)
                                            {
                                                itemToSelect = (new RecordLiteralExpression(recordExpression.Fields.Single(), RecordLiteralField.ValuePropertyDescriptor).Fields).FirstOrDefault();
                                            }
                                            else
                                            {
                                                itemToSelect = firstItem;
                                            }
                                            return CommandResult.Select(itemToSelect, RecordLiteralField.ValuePropertyDescriptor);
                                        };
                                    }
                                    else if (requiredList != null)
                                    {
                                        action.Icon = StringResources.LookupString(42782).ToIcon();
                                        action.IsAddOrExpandAction = true;
                                        action.ShowAddOrExpandActionOnHover = true;
                                        action.ToolTip = StringResources.LookupString(42831);
                                        executeAction = () =>
                                        {
                                            var newItem = new ListLiteralItem(new ListLiteralExpression(realPropertyOwner, expressionPropertyDescriptor));
                                            ServiceStudio.Telemetry.SSTelemetry.SystemEvent.Generic(StringResources.LookupString(42594), null, null, StringResources.LookupString(42621), null, false);
                                            return CommandResult.Select(newItem, ListLiteralItem.ValuePropertyDescriptor);
                                        };
                                    }
                                }
                                break;
                        }
                        // Only actions that have work to do get a delegate. It runs executeAction
                        // as a command named after the tooltip.
                        if (executeAction != null)
                        {
                            action.Action = context => Command.Execute(context, action.ToolTip, executeAction);
                        }
                    }
                }
            }

        }

        Property(IPropertiesBasePresenter presenter, PropertyDescriptor propertyDescriptor, AbstractObject propertyOwner, string name, string displayName) : this(presenter, new[] {Pair.Create(propertyOwner, propertyDescriptor)}, name, displayName)
        {
        }

        /// <summary>
        /// The stored value is only read for rows without a descriptor, through Value and
        /// ValueStringRepresentation, and as the merge-content value passed in ExternalEditor.
        /// </summary>
        Property(IPropertiesBasePresenter presenter, PropertyDescriptor propertyDescriptor, AbstractObject propertyOwner, string name, string displayName, string value) : this(presenter, propertyDescriptor, propertyOwner, name, displayName)
        {
            this.value = value;
        }

        #endregion

        #region Public Constructors

        /// <summary>
        /// Single-object row. The name is the descriptor's name, and the display name is resolved
        /// for this particular owner.
        /// </summary>
        public Property(IPropertiesBasePresenter presenter, PropertyDescriptor propertyDescriptor, AbstractObject propertyOwner) : this(presenter, propertyDescriptor, propertyOwner, propertyDescriptor.Name, propertyDescriptor.GetDisplayName(propertyOwner))
        {
        }

        /// <summary>
        /// Multi-object row. The chained constructor runs with null names, and then the name and
        /// display name are taken from the first pair, so the first pair must have a descriptor.
        /// </summary>
        public Property(IPropertiesBasePresenter presenter, IEnumerable<Pair<AbstractObject, PropertyDescriptor>> ownersAndDescriptors) : this(presenter, ownersAndDescriptors, null, null)
        {
            name = PropertyDescriptor.Name;
            displayName = PropertyDescriptor.GetDisplayName(PropertyOwner);
        }

        /// <summary>
        /// Row without a descriptor that only shows the given value. The flag is exposed through
        /// IsAnnotation.
        /// </summary>
        public Property(IPropertiesBasePresenter presenter, AbstractObject propertyOwner, string name, string displayName, string value, bool isAnnotation = false) : this(presenter, (PropertyDescriptor) null, propertyOwner, name, displayName, value)
        {
            this.isAnnotation = isAnnotation;
        }

        /// <summary>
        /// Maps a merge difference to a row decoration, checking in priority order: an already
        /// merged state gives Updated, a conflict gives Conflict, a foreign-outdated flag gives
        /// Updated, and otherwise the displayed side decides, with the local side checking local
        /// differences and the foreign side foreign ones. Example: a difference that has Conflict
        /// set but a merged state returns Updated, because the merged check comes first.
        /// </summary>
        internal static Decoration ComputeDecoration(DifferenceType difference, bool isLocal, MergeState mergeData)
        {
            var isMerged = mergeData.IsMerged();

            if (isMerged)
                return Decoration.Updated;

            var hasMergeConflicts = DifferenceType.Conflict.IsSetIn(difference);
            if (hasMergeConflicts)
                return Decoration.Conflict;

            var isOutdated = DifferenceType.ForeignOutdated.IsSetIn(difference);
            if (isOutdated)
                return Decoration.Updated;

            if (isLocal)
            {
                if (difference.HasLocalDifferences())
                    return Decoration.Updated;
                else
                    return Decoration.None;
            }
            else
            {
                if (difference.HasForeignDifferences())
                    return Decoration.Updated;
                else
                    return Decoration.None;
            }
        }

        #region Merge / Difference

        /// <summary>
        /// Each side of a merge shows its own display value and keeps the other side's value in
        /// MatchedValueStringRepresentation; IsLocalObject decides which side is which. The
        /// decoration and the LCS sequences are only computed when the pair differs. Otherwise the
        /// decoration keeps its default and both LCS values stay null.
        /// </summary>
        public Property(IPropertiesBasePresenter presenter, AbstractObject propertyOwner, PropertyPair pair, bool isAnnotation) : this(presenter, pair.Property, propertyOwner, pair.PropertyName, pair.DisplayName, pair.IsLocalObject(propertyOwner) ? pair.LocalDisplayValue : pair.ForeignDisplayValue)
        {
            this.presenter = presenter;

            this.isAnnotation = isAnnotation;
            MatchedValueStringRepresentation = pair.IsLocalObject(propertyOwner) ? pair.ForeignDisplayValue : pair.LocalDisplayValue;

            if (pair.Difference != DifferenceType.None)
            {
                decoration = ComputeDecoration(pair.Difference, pair.IsLocalObject(propertyOwner), pair.MergeState);
                if (pair.CanBeComparedWithLCS)
                {
                    // First is the sequence for this owner's value and Second the one for the
                    // matched value. A non-null LCSValue later switches ExternalEditor to the
                    // label built from the display name.
                    var lcs = pair.GetDecoratedLCSSequence(propertyOwner);
                    this.LCSValue = lcs.First;
                    this.MatchedLCSValue = lcs.Second;
                }
            }
        }

        #endregion

        #endregion

        #endregion

        #region Properties

        #region Private Properties

        private readonly bool isAnnotation;
        /// <summary>
        /// The Real sequences drop null entries, so they can be shorter than the pair list.
        /// Descriptors and Owners keep nulls and stay aligned with ownersAndDescriptors.
        /// </summary>
        IEnumerable<PropertyDescriptor> RealPropertyDescriptors => realOwnersAndDescriptors.Where(descriptorPair => descriptorPair.Second != null).Select(descriptorPair => descriptorPair.Second);
        IEnumerable<AbstractObject> RealPropertyOwners => realOwnersAndDescriptors.Where(descriptorPair => descriptorPair.First != null).Select(descriptorPair => descriptorPair.First);
        IEnumerable<PropertyDescriptor> Descriptors => ownersAndDescriptors.Select(descriptorPair => descriptorPair.Second);
        IEnumerable<AbstractObject> Owners => ownersAndDescriptors.Select(descriptorPair => descriptorPair.First);
        /// <summary>
        /// True when any pair lacks a descriptor, not only when all of them do. Many members use it
        /// as a guard before touching PropertyDescriptor, which is the first pair's descriptor.
        /// </summary>
        bool HasNoDescriptor => Descriptors.Any(descriptor => descriptor == null);

        /// <summary>
        /// Starts as an empty array, so MarkAsChanged reads false until TextDecorations is
        /// assigned.
        /// </summary>
        TextDecoration[] textDecorations = EmptyArray<TextDecoration>.Instance;
        #region Predefined Values

        class PredefinedValueComparer : IEqualityComparer<PropertyDescriptor.PredefinedValue>
        {
            public static readonly PredefinedValueComparer Instance = new PredefinedValueComparer();

            PredefinedValueComparer()
            {
            }

            public bool Equals(PropertyDescriptor.PredefinedValue item1, PropertyDescriptor.PredefinedValue item2)
            {
                return item1.StringRepresentation == item2.StringRepresentation;
            }

            public int GetHashCode(PropertyDescriptor.PredefinedValue item)
            {
                return item.StringRepresentation?.GetHashCode() ?? 0;
            }
        }

        #endregion

        /// <summary>
        /// Only the record literal and list literal branches of the constructor turn this off.
        /// </summary>
        private readonly bool showValueCell = true;

        #endregion
        #region Public Properties

        public bool IsAnnotation => isAnnotation;

        public PropertyDescriptor PropertyDescriptor => Descriptors.FirstOrDefault();
        public PropertyDescriptor RealPropertyDescriptor => RealPropertyDescriptors.FirstOrDefault();

        public AbstractObject PropertyOwner => Owners.FirstOrDefault();

        public AbstractObject RealPropertyOwner => RealPropertyOwners.FirstOrDefault();
        public ESpace OwnerESpace => PropertyOwner?.OwnerESpace;

        /// <summary>
        /// Checks in order. A row without a descriptor has none. A descriptor without predefined
        /// values may still offer a list when property-suggestion interactions apply. Boolean
        /// properties in sparse mode get none. A single object always has them. For several
        /// objects, values exist only if at least one value is shared by every pair (see
        /// PredefinedValues).
        /// </summary>
        public bool HasPredefinedValues
        {
            get
            {
                if (HasNoDescriptor)
                    return false;
                if (!PropertyDescriptor.HasPredefinedValues(PropertyOwner))
                    return HasApplicableInteractions;
                if (presenter.SparseMode && PropertyDescriptor.PropertyCSharpType == typeof(bool))
                    return false;
                if (!IsMultipleObjectEdition)
                    return true;
                return !PredefinedValues.IsEmpty();
            }
        }

        bool HasApplicableInteractions => presenter.ApplicableInteractions(this, InteractionType.PropertySuggestions, false).Any();

        /// <summary>
        /// Yields the values offered by every pair, in first-seen order. Each value is keyed by its
        /// string representation plus the hash of its Object and counted on each occurrence, and a
        /// key is kept only when its count equals the pair count. Example: two objects offering A,B
        /// and B,C give counts A=1, B=2, C=1, so only B is yielded. A value offered twice by one
        /// pair also counts twice.
        /// </summary>
        public IEnumerable<PropertyDescriptor.PredefinedValue> PredefinedValues
        {
            get
            {
                {
                    // Descriptors that need extra context read it from the selected editor; with
                    // no editor selected, such a pair contributes no values.
                    var editorPresenter = this.presenter.Aggregator.SelectedEditor;

                    var uniqueValues = new Dictionary<string, Pair<PropertyDescriptor.PredefinedValue, int>>();
                    var predefinedValueList = new List<string>();

                    foreach (var ownerAndDescriptor in ownersAndDescriptors)
                    {
                        var predefinedValues = Enumerable.Empty<PropertyDescriptor.PredefinedValue>();

                        if (ownerAndDescriptor.Second.NeedsExtraContext)
                        {
                            if (editorPresenter != null)
                            {
                                predefinedValues = ownerAndDescriptor.Second.GetPredefinedValues(ownerAndDescriptor.First, editorPresenter.GetContextFor(ownerAndDescriptor.First));
                            }
                        }
                        else
                        {
                            predefinedValues = ownerAndDescriptor.Second.GetPredefinedValues(ownerAndDescriptor.First);
                        }

                        foreach (var prodefinedValue in predefinedValues)
                        {
                            // Values whose Object is an Action<PresenterContext> are run by the
                            // Value setter instead of being stored. They are skipped when several
                            // objects are edited.
                            if (!(IsMultipleObjectEdition && prodefinedValue.Object is Action<PresenterContext>))
                            {
                                var key = prodefinedValue.StringRepresentation + prodefinedValue.Object?.GetHashCode();
                                if (!uniqueValues.ContainsKey(key))
                                {
                                    predefinedValueList.Add(key);
                                    uniqueValues[key] = Pair.Create(prodefinedValue, 1);
                                }
                                else
                                {
                                    var item = uniqueValues[key];
                                    item.Second++;
                                }
                            }
                        }
                    }

                    var nOwnersAndDescriptors = ownersAndDescriptors.Count();
                    var sortedValues = predefinedValueList.ToArray();

                    for (int i = 0; i < sortedValues.Length; i++)
                    {
                        var key = sortedValues[i];
                        var uniquePair = uniqueValues[key];
                        // A value shared by all pairs is yielded unless it is a category that is
                        // followed directly by another category or that is the last key. The next
                        // key is looked up in first-seen order before the count filter is applied,
                        // so a category followed by a value that fails the count is still yielded.
                        if (uniquePair.Second == nOwnersAndDescriptors && !(i + 1 < sortedValues.Length && uniquePair.First.IsCategory && uniqueValues[sortedValues[i+1]].First.IsCategory || (i == sortedValues.Length - 1 && uniquePair.First.IsCategory)))
                        {
                            yield return uniquePair.First;
                        }

                    }
                }
            }
        }

        #region BindableObject (IProperty) Members

        #region Color

        public Decoration Decoration => decoration;        

        /// <summary>
        /// Stores a copy of the given sequence. TextDecorations is always notified, while
        /// MarkAsChanged is only notified when the set switches between empty and non-empty, since
        /// MarkAsChanged derives from it.
        /// </summary>
        public IEnumerable<TextDecoration> TextDecorations
        {
            get => textDecorations;
            set
            {
                var notify = textDecorations.Any();
                textDecorations = value.ToArray();
                Notify(this, property => property.TextDecorations);
                if (notify != textDecorations.Any())
                    Notify(this, property => property.MarkAsChanged);
            }
        }

        public bool MarkAsChanged => textDecorations.Any();

        #endregion

        public string Name => name;
        public string DisplayName => displayName;

        /// <summary>
        /// Computed from the descriptor on first read and then cached. A value assigned through the
        /// setter is kept. Setting null makes the next read recompute the group. Rows without a
        /// descriptor return whatever was set, which is null by default.
        /// </summary>
        public string Group
        {
            get
            {
                if (!HasNoDescriptor)
                {
                    if (group == null)
                        group = PropertyDescriptor.GetGroup(PropertyOwner);
                }

                return group;
            }
            set => group = value;
        }

        public int Indentation => HasNoDescriptor ? 0 : PropertyDescriptor.Indentation;
        public int GroupIndentation => HasNoDescriptor ? 0 : PropertyDescriptor.GroupIndentation;
        /// <summary>
        /// The row is read-only if any of these holds: a literal branch forced it, the presenter is
        /// in read-only mode, some pair lacks a descriptor, the edited object is a disabled node,
        /// the presenter marks this property read-only, or any pair's descriptor is read-only for
        /// its owner. The descriptor check is only reached after HasNoDescriptor has ruled out null
        /// descriptors.
        /// </summary>
        public bool IsReadOnly => overrideReadOnly || presenter.ReadOnlyMode || HasNoDescriptor || (ObjectInEdition as AbstractNode)?.IsDisabled == true || presenter.IsPropertyReadonly(ObjectInEdition, PropertyDescriptor) ||
                                  ownersAndDescriptors.Any(pair => pair.Second.IsReadOnly(pair.First));

        /// <summary>
        /// Returns the label of the external editor button, or null to hide it. Sparse mode,
        /// multi-object edition, the literal branches and disabled nodes hide it. For rows without
        /// a descriptor and no LCS value, the button appears only when the owner's merged content
        /// changed, labelled with the owner kind; with an LCS value it is labelled with the display
        /// name. Rows with a descriptor need the descriptor to allow editors and a registered
        /// editor for the owner, descriptor and merge context.
        /// </summary>
        public string ExternalEditor =>
            presenter.SparseMode || IsMultipleObjectEdition || hideExternalEditor || ObjectInEdition is AbstractNode { IsDisabled: true } ? null :
            HasNoDescriptor
                ? LCSValue == null
                    ? Match.IsMergeContentChangedProp(PropertyOwner, Name, value)
                        ? StringResources.LookupString(42910).F(PropertyOwner.AbstractObjectKind.GetDisplayName(PropertyOwner)).ToCommandDescription()
                        : null
                    : StringResources.LookupString(42910).F(displayName.ToCommandDescription())
                : !PropertyDescriptor.ShowEditors(PropertyOwner)
                    ? null
                    : EditorRegistry.FindElement(PropertyOwner, PropertyDescriptor, presenter.MergeContext)?.GetMergeLabel(PropertyOwner, PropertyDescriptor, presenter.MergeContext).ToCommandDescription();

        public Icon Icon => HasNoDescriptor ? Icon.Empty : PropertyDescriptor.Icon;

        Icon sourceIcon;

        /// <summary>
        /// Picks at most one icon to show beside the value. The icon starts empty and stays empty
        /// when several objects are edited. The checks run in order, and most of them return on a
        /// hit: a widget whose data source is bound to this property, a destination that is a
        /// screen or an action, a type value, an icon property, and an object summary. The
        /// error-handler and execute-action checks do not return. The icon is computed only once,
        /// from the value at construction time.
        /// </summary>
        void CollectSourceIconsForWidgetProperty()
        {
            sourceIcon = Icon.Empty;

            if (IsMultipleObjectEdition)
                return;

            if (PropertyOwner is AbstractWidget widget)
            {
                if (PropertyDescriptor != null)
                {
                    var dataSource = widget.GetWidgetDataSource(out string propertyName);
                    if (dataSource != null && PropertyDescriptor.Name == propertyName)
                    {
                        // The widget's data source is bound to this property, so show its icon
                        sourceIcon = dataSource.GetScopeEntryAncestorIcon();
                        return;
                    }
                }
            }

            if (PropertyDescriptor is IDestinationPropertyDescriptor)
            {
                if (PropertyDescriptor.GetValue(PropertyOwner) is IObject destination)
                {
                    if (destination is IWebScreen || destination is IAction)
                    {
                        sourceIcon = destination.AsAbstractObject.Icon;
                        return;
                    }
                }
            }
            if (PropertyDescriptor is ITypePropertyDescriptor)
            {
                if (PropertyDescriptor.GetValue(PropertyOwner) is AbstractType type)
                {
                    sourceIcon = type.Icon;
                    return;
                }
            }
            if (PropertyDescriptor is IIconPropertyDescriptor)
            {
                sourceIcon = PropertyOwner.Icon;
                return;
            }
            if (PropertyDescriptor is ObjectSummaryPropertyDescriptor)
            {
                sourceIcon = PropertyDescriptor.Icon;
                return;
            }
            if (PropertyDescriptor is IGlobalErrorHandlerPropertyDescriptor)
            {
                if (PropertyDescriptor.GetValue(PropertyOwner) is IExceptionHandler eh)
                {
                    sourceIcon = eh.AsAbstractObject.Icon;
                }
            }
            if (PropertyDescriptor is IExecuteActionTargetPropertyDescriptor)
            {
                if (PropertyDescriptor.GetValue(PropertyOwner) is ExecuteClientAction)
                {
                    sourceIcon = AbstractExecuteActionKind<ExecuteClientAction.Kind>.Instance.Icon;
                }
            }
        }

        /// <summary>
        /// Compares against Icon.Empty, the value CollectSourceIconsForWidgetProperty starts from.
        /// </summary>
        public bool HasSourceIcon => SourceIcon != Icon.Empty;
        public Icon SourceIcon => sourceIcon;

        public PropertyType PropertyType => HasNoDescriptor ? PropertyType.NotImplemented : PropertyDescriptor.PropertyType;

        public PropertyType PropertyTypeForSyntax => HasNoDescriptor ? PropertyType.NotImplemented : PropertyDescriptor.PropertyTypeForSyntax;

        public bool IsLoaded => presenter.IsPropertyLoaded(this);

        /// <summary>
        /// These three members forward to state held by the presenter, so every row of that
        /// presenter shares them. The Value setter uses them to reuse one repeat id while the same
        /// property keeps being edited.
        /// </summary>
        PropertyDescriptor LastChangedRealProperty
        {
            get => presenter.LastChangedRealProperty;
            set => presenter.LastChangedRealProperty = value;
        }
        AbstractObject LastChangedPropertyRealPropertyOwner
        {
            get => presenter.LastChangedPropertyRealPropertyOwner;
            set => presenter.LastChangedPropertyRealPropertyOwner = value;
        }

        Guid LastPropertyChangeCommandRepeatId
        {
            get => presenter.LastPropertyChangeCommandRepeatId;
            set => presenter.LastPropertyChangeCommandRepeatId = value;
        }

        /// <summary>
        /// Precedence: the override text from a literal branch, then the merged text set by
        /// ApplyMerge, then the stored value for rows without a descriptor. If any real owner is
        /// not loaded, it returns null, and the row is then expected to report that it is not
        /// loaded. Otherwise the text is built from Value, so conflicting multi-object values show
        /// the text of the default value.
        /// </summary>
        public string ValueStringRepresentation
        {
            get
            {
                if (overrideValue != null)
                    return overrideValue;
                var owner = PropertyOwner;

                if (mergedData != null)
                    return PropertyDescriptor.GetStringRepresentation(owner, mergedData, false);

                if (HasNoDescriptor)
                {
                    return value;
                }
                if (RealPropertyOwners.Any(realOwner => !realOwner.IsLoaded))
                {
                    DebugExtensions.MustBeFalse(IsLoaded);
                    return null;
                }
                    
                return GetStringRepresentation(PropertyDescriptor, presenter, owner, Value);
            }
        }

        /// <summary>
        /// Formats a value for display; a null value argument means the value is read from the
        /// owner. Outside a merge, descriptors that need extra context get the selected editor's
        /// context, or null when no editor is selected. In a merge they use the overload without a
        /// context.
        /// </summary>
        static string GetStringRepresentation(PropertyDescriptor propertyDescriptor, IPresenter presenter, AbstractObject propertyOwner, object value = null)
        {
            if (!propertyOwner.IsLoaded)
                return null;

            if (propertyOwner != null && presenter.MergeContext.IsNone() && propertyDescriptor.NeedsExtraContext)
            {
                var editorPresenter = presenter.Aggregator.SelectedEditor;
                IContext context;
                if (editorPresenter != null)
                {
                    context = editorPresenter.GetContextFor(propertyOwner);
                }
                else
                {
                    context = null;
                }

                return propertyDescriptor.GetStringRepresentation(propertyOwner, value ?? propertyDescriptor.GetValue(propertyOwner), context, false);
            }

            return propertyDescriptor.GetStringRepresentation(propertyOwner, value ?? propertyDescriptor.GetValue(propertyOwner), false);
        }

        /// <summary>
        /// True unless every real owner is loaded and some descriptor refuses auto-correct for its
        /// owner and the current Value. Rows without a descriptor, or with an unloaded owner,
        /// always allow it.
        /// </summary>
        public bool AllowAutoCorrectWhileEditing => HasNoDescriptor || RealPropertyOwners.Any(realOwner => !realOwner.IsLoaded) || ownersAndDescriptors.All(pair => pair.Second.AllowAutoCorrectWhileEditing(pair.First, Value));

        /// <summary>
        /// Cached after the first read. Single-object rows and rows without a descriptor never
        /// conflict. Otherwise the first pair's text is compared with every other pair's text.
        /// Example: two objects formatting as 10 and 20 conflict, while two that both format as 10
        /// do not. The Value setter sets the cache to false rather than null, so it is not
        /// recomputed after an edit through this row.
        /// </summary>
        public bool HasConflicts
        {
            get
            {
                if (hasConflicts == null)
                {
                    hasConflicts = false;

                    if (HasNoDescriptor || ownersAndDescriptors.Count() <= 1)
                        return hasConflicts.Value;

                    var firstValue = GetStringRepresentation(PropertyDescriptor, presenter, PropertyOwner);
                    hasConflicts = ownersAndDescriptors.Skip(1).Any(pair => GetStringRepresentation(pair.Second, presenter, pair.First) != firstValue);
                }

                return hasConflicts.Value;
            }
        }

        /// <summary>
        /// The getter follows the same precedence as ValueStringRepresentation, except that merged
        /// text is not used. For conflicting multi-object values it returns the descriptor's
        /// default value instead of any one object's value.
        /// </summary>
        public object Value
        {
            get
            {
                if (overrideValue != null)
                    return overrideValue;

                if (HasNoDescriptor)
                {
                    return value;
                }
                if (RealPropertyOwners.Any(realOwner => !realOwner.IsLoaded))
                {
                    DebugExtensions.MustBeFalse(IsLoaded);
                    return null;
                }

                return HasConflicts ? PropertyDescriptor.GetDefaultValue(PropertyOwner) : PropertyDescriptor.GetValue(PropertyOwner);
            }
            // The value may be something to run rather than data. A merge-editor value opens the
            // merge editor for this property. An Action or Action<PresenterContext>, such as the
            // Object of a predefined value, is run. Both go through Runtime.SafeExecute and change
            // nothing else. Only values the descriptor can convert to the model are written, and
            // anything else is ignored without notice.
            set
            {
                var mergeEditor = value as IPropertyMergeEditor;
                if (mergeEditor != null)
                {
                    Runtime.SafeExecute(ExceptionType.Properties, () => PropertiesService.OpenOrChangeProperty(mergeEditor, PropertyOwner, PropertyDescriptor, presenter), presenter.GetPresenterContext());
                    return;
                }

                var presenterAction = value as Action<PresenterContext>;
                Action action;
                if (presenterAction != null)
                {
                    action = () => presenterAction(presenter.GetPresenterContext());
                }
                else
                {
                    action = value as Action;
                }
                if (action != null)
                {
                    Runtime.SafeExecute(ExceptionType.Properties, action, presenter.GetPresenterContext());
                    return;
                }

                if (PropertyDescriptor.CanConvertToModel(PropertyOwner, value))
                {
                    // When a different property or owner is edited than last time, the shared
                    // state is replaced and a new repeat id is issued. Repeated edits of the same
                    // property keep the earlier id.
                    if (!Equals(LastChangedRealProperty, PropertyDescriptor) || !Equals(LastChangedPropertyRealPropertyOwner, PropertyOwner))
                    {
                        LastChangedRealProperty = RealPropertyDescriptor;
                        LastChangedPropertyRealPropertyOwner = RealPropertyOwner;
                        LastPropertyChangeCommandRepeatId = Guid.NewGuid();
                    }
                    // The command name is the descriptor's change text for one object, or the
                    // owner's name with its kind when several objects are edited.
                    Command.Execute(
                        presenter.GetPresenterContext(),
                        ownersAndDescriptors.IsSingle() ? PropertyDescriptor.GetChangeCommandDisplayName(PropertyOwner, value) : PropertiesExtensions.GetDisplayNameWithKind(PropertyOwner),
                        () =>
                        {
                            DebugExtensions.MustBeFalse(IsReadOnly);
                            ITextWidget widgetToTryMergeWithSiblings = null;
                            var hasData = false;

                            // for widget properties needing an update or split...
                            if (PropertyDescriptor.PropertyType.IsOneOf(new PropertyType[] { PropertyType.UpdatedHtmlContentWithUpdatedWidget, PropertyType.UpdatedUrlHtmlContentWithUpdatedWidget }))
                            {
                                var editorPresenter = presenter.Aggregator.SelectedEditor;
                                if (editorPresenter != null && editorPresenter.CommandTarget is IWidgetWithEditableTextInEditModeCommandTarget widgetInEditMode)
                                {
                                    widgetToTryMergeWithSiblings = (ITextWidget)widgetInEditMode.WidgetWithEditableText;

                                    // A non-empty selection that differs from the widget's whole
                                    // text splits the widget first. Otherwise the widget is
                                    // remembered, so that after the change it can try to merge
                                    // with its siblings.
                                    if (!StringUtils.IsEmpty(widgetInEditMode.SelectedText) && (widgetInEditMode.SelectedText != widgetToTryMergeWithSiblings.Text))
                                    {
                                        widgetInEditMode.Split();
                                    }
                                    else
                                    {
                                        hasData = true;
                                    }
                                }
                            }

                            // The presenter may handle the change itself. Only when it declines
                            // does the generic command change every pair with the shared repeat
                            // id.
                            if (!presenter.ChangeProperty(ObjectInEdition, PropertyDescriptor, value))
                                PropertiesCommands.ChangeProperty(ownersAndDescriptors, value, CommandRepeatId, presenter);

                            // Clearing the flag makes errors and warnings recompute on the next
                            // read. hasConflicts is set to false rather than cleared, so conflicts
                            // are not recomputed.
                            errorsAndWarningsCalculated = false;
                            hasConflicts = false;

                            if (hasData)
                            {
                                // When no split happened, the command result comes from merging
                                // the widget with its siblings; in every other case the result is
                                // null.
                                return widgetToTryMergeWithSiblings.TryMergeWithSiblings();
                            }

                            return null;
                        },
                        LastPropertyChangeCommandRepeatId,
                        false,
                        false);
                }
            }
        }

        public Guid CommandRepeatId => LastPropertyChangeCommandRepeatId;

        public object DefaultValue => HasNoDescriptor ? PropertyDescriptor : PropertyDescriptor.GetDefaultValue(PropertyOwner);
        
        /// <summary>
        /// Collects the visible verify messages of every pair once and caches the texts until the
        /// Value setter clears the flag. Messages of other types are ignored. For several objects,
        /// each text becomes a fixed summary message when any object has such a message, and is an
        /// empty string otherwise. For one object, the message details are joined with a separator
        /// resource.
        /// </summary>
        void CalculateErrorsAndWarnings()
        {
            if (HasNoDescriptor)
                return;
            if (errorsAndWarningsCalculated)
                return;
            DebugExtensions.MustBeSet(PropertyDescriptor);
            List<string> errorList = new List<string>();
            List<string> warningList = new List<string>();
            foreach (var pair in ownersAndDescriptors)
            {
                foreach (VerifyMessage message in pair.Second.GetVisibleAssociatedVerifyMessages(pair.First))
                {
                    switch (message.Type)
                    {
                        case MessageType.Error:
                            errorList.Add(message.MessageDefinition.Detail);
                            break;
                        case MessageType.Warning:
                            warningList.Add(message.MessageDefinition.Detail);
                            break;
                    }
                }
            }

            if (IsMultipleObjectEdition)
            {
                errors = errorList.IsEmpty() ? "" : StringResources.LookupString(42920);
                warnings = warningList.IsEmpty() ? "" : StringResources.LookupString(42976);
            }
            else
            {
                errors = errorList.StrCat(StringResources.LookupString(42558));
                warnings = warningList.StrCat(StringResources.LookupString(42558));
            }

            errorsAndWarningsCalculated = true;
        }

        /// <summary>
        /// Rows without real owners, with an unloaded owner, or inside a merge report no errors,
        /// and in those cases no messages are computed. Errors and Warnings instead assert that no
        /// merge is active.
        /// </summary>
        public bool HasErrors
        {
            get
            {
                if (RealPropertyOwners.IsEmpty())
                    return false;
                if (RealPropertyOwners.Any(realOwner => !realOwner.IsLoaded))
                {
                    DebugExtensions.MustBeFalse(IsLoaded);
                    return false;
                }

                if (presenter.MergeContext.IsMerge())
                    return false;

                CalculateErrorsAndWarnings();
                return !errors.IsEmpty();
            }
        }

        public bool HasWarnings
        {
            get
            {
                if (RealPropertyOwners.IsEmpty())
                    return false;
                if (RealPropertyOwners.Any(realOwner => !realOwner.IsLoaded))
                {
                    DebugExtensions.MustBeFalse(IsLoaded);
                    return false;
                }

                if (presenter.MergeContext.IsMerge())
                    return false;

                CalculateErrorsAndWarnings();
                return !warnings.IsEmpty();
            }
        }

        public string Errors
        {
            get
            {
                if (RealPropertyOwners.Any(realOwner => !realOwner.IsLoaded))
                {
                    DebugExtensions.MustBeFalse(IsLoaded);
                    return null;
                }

                DebugExtensions.MustBeEqualTo(presenter.MergeContext, MergeContext.None);
                
                CalculateErrorsAndWarnings();
                return errors;
            }
        }

        public string Warnings
        {
            get
            {
                if (RealPropertyOwners.Any(realOwner => !realOwner.IsLoaded))
                {
                    DebugExtensions.MustBeFalse(IsLoaded);
                    return null;
                }

                DebugExtensions.MustBeEqualTo(presenter.MergeContext, MergeContext.None);
                
                CalculateErrorsAndWarnings();
                return warnings;
            }
        }

        /// <summary>
        /// Rows that show the object itself use the owner's editor tooltip, passing whether no
        /// merge is active. All other rows use the generic property tooltip.
        /// </summary>
        public string GetToolTip()
        {
            if (PropertyDescriptor is SelfPropertyDescriptor)
                return PropertyOwner.GetToolTipForEditor(presenter, presenter.MergeContext.IsNone(), false);
            return this.GetToolTipForProperty();
        }

        public string Description => HasNoDescriptor ? null : PropertyDescriptor.GetDescription(PropertyOwner);
        public bool HasInlineEditing => !HasNoDescriptor && PropertyDescriptor.HasInlineEditing;
        public bool AllowsEdition => !HasNoDescriptor && PropertyDescriptor.AllowsEdition;


        #region Equality

        /// <summary>
        /// Matches the property descriptor and the property owner
        /// </summary>
        /// <param name="obj">a property</param>
        /// <returns>returns true if two properties are equal</returns>
        public sealed override bool Equals(object obj)
        {
            // Two rows are equal when their descriptors match, or both lack one and their names
            // match, and their first owners compare equal with ==. A row whose owner is null never
            // equals any row, itself included.
            if (obj is Property other)
            {
                if (EqualsDisregardingPropertyOwner(other))
                    if (PropertyOwner != null)
                        return PropertyOwner == other.PropertyOwner;
            }
            return false;
        }

        /// <summary>
        /// Matches the Property Descriptor, or the name when neither property has a descriptor.
        /// </summary>
        /// <param name="obj">a property</param>
        /// <returns>returns true if two properties are equal disregarding the owner</returns>
        public bool EqualsDisregardingPropertyOwner(object obj)
        {
            if (obj is Property other)
            {
                if (PropertyDescriptor != null && PropertyDescriptor.Equals(other.PropertyDescriptor))
                    return true;
                if (PropertyDescriptor == null && other.PropertyDescriptor == null)
                    return name == other.name;
            }
            return false;
        }

        /// <summary>
        /// Only the name is hashed, so rows for the same descriptor on different owners share a
        /// hash. This stays consistent with Equals as long as equal rows carry equal names.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return name.GetHashCode();
        }
        #endregion

        /// <summary>
        /// Joins the display name, the group (or a fixed resource text when the group is empty) and
        /// the descriptor's own text, using separator pieces taken from string resources.
        /// </summary>
        public sealed override string ToString()
        {
            return displayName + StringResources.LookupString(42556)
                + (Group.IsEmpty() ? StringResources.LookupString(42551) : StringResources.LookupString(42545) + Group + StringResources.LookupString(42545))
                + StringResources.LookupString(42572)
                + (this.PropertyDescriptor == null ? string.Empty : StringResources.LookupString(42562) + this.PropertyDescriptor.ToString());
        }

        bool isSelected;
        /// <summary>
        /// Only real changes are stored and notified. Each change clears the presenter's last
        /// changed property, so the next edit after a selection change starts a new repeat id.
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                var previousIsSelected = isSelected;

                if (previousIsSelected != value)
                {
                    isSelected = value;
                    LastChangedRealProperty = null;
                    Notify(this, property => property.IsSelected);
                }
            }
        }
        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// Get the real owner and property descriptor of the proxied pair owner and descriptor
        /// </summary>
        /// <param name="propertyOwner">The proxies owner</param>
        /// <param name="propertyDescriptor">The proxied descriptor</param>
        /// <param name="realPropertyOwner">The real owner</param>
        /// <param name="realPropertyDescriptor">The real descriptor</param>
        static void GetRealOwnerAndProperty(AbstractObject propertyOwner, PropertyDescriptor propertyDescriptor, out AbstractObject realPropertyOwner, out PropertyDescriptor realPropertyDescriptor)
        {
            // Starts from the given pair and unwraps it. A wrapper that has a wrapped object, or a
            // ghost wrapper, yields its wrapped property and object; for a ghost that object may
            // be null. Translation-behavior and translation descriptors only replace the owner and
            // keep the descriptor. The checks are independent, so a later match overrides an owner
            // set by an earlier one.
            realPropertyOwner = propertyOwner;
            realPropertyDescriptor = propertyDescriptor;
            //wrapper descriptors
            if (propertyDescriptor is IWrapperPropertyDescriptor wrapper && (wrapper.WrappedObject != null || wrapper.IsGhostPropertyDescriptor))
            {
                realPropertyDescriptor = wrapper.WrappedProperty;
                realPropertyOwner = wrapper.WrappedObject;
            }
            //text resource translation behavior
            if (propertyDescriptor is TextResourceTranslationBehaviorPropertyDescriptor behavior)
            {
                realPropertyOwner = behavior.Owner;
            }
            //text resource translation
            if (propertyDescriptor is TextResourceTranslationPropertyDescriptor translation)
            {
                realPropertyOwner = translation.Owner;
            }
        }

        #region Merge / Difference

        /// <summary>
        /// Requires an active merge context. The merged object is the local or foreign side of the
        /// owner's match, depending on which presenter this is, and its counterpart is passed to
        /// both steps. Each step resets its result first, so calling ApplyMerge again recomputes
        /// everything from scratch.
        /// </summary>
        public void ApplyMerge(MergeContext mergeContext)
        {
            DebugExtensions.MustNotBeEqualTo(mergeContext, MergeContext.None);
            var match = PropertyOwner.ForcedMatchOrMatch;
            var mergedObject = mergeContext.IsLocalPresenter() ? match.LocalObject : match.ForeignObject;
            var matchedWith = mergedObject?.MatchedWith;
            CalculateMergeDecoration(mergeContext, match, matchedWith);
            CalculateMergedDataDecoration(mergeContext, match, matchedWith);
        }

        /// <summary>
        /// Starts from None and stops early when the counterpart is treated as missing, or when the
        /// row shows the object itself, where the decoration follows that object's match instead.
        /// It also stops when the owner's match is absent or not of the Missing type. A real owner
        /// without a counterpart is marked Created. Otherwise a property pair from the real match
        /// gives the decoration, and without such a pair the values of both sides are compared
        /// directly.
        /// </summary>
        void CalculateMergeDecoration(MergeContext mergeContext, Match match, AbstractObject matchedWith)
        {
            decoration = Decoration.None;
            var propertyOwner = matchedWith;

            if (propertyOwner != null && propertyOwner.TreatAsMissing(mergeContext))
                return;

            if (PropertyDescriptor is SelfPropertyDescriptor selfPropertyDescriptor)
            {
                if (selfPropertyDescriptor.GetMatchObject(match.AnyObject) is Match matchingObject)
                    decoration = ComputeDecoration(matchingObject.Difference, mergeContext.IsLocalPresenter(), matchingObject.MergeState);
                return;
            }

            GetRealOwnerAndProperty(PropertyOwner, PropertyDescriptor, out var realPropertyOwner, out var realPropertyDescriptor);

            var realMatch = realPropertyOwner.ForcedMatchOrMatch;

            if (match == null || match.MatchType != MatchType.Missing)
                return;

            if (realPropertyOwner.MatchedWith == null)
            {
                decoration = Decoration.Created;
                return;
            }

            var pair = realMatch.GetPropertyPair(realPropertyDescriptor);

            if (pair != null)
            {
                decoration = ComputeDecoration(pair.Difference, mergeContext.IsLocalPresenter(), pair.MergeState);
                return;
            }

            // Without a stored pair, the foreign object and its matching descriptor are unwrapped
            // the same way as this row's. If either one is missing the property counts as Created;
            // otherwise equal values give None and different values give Updated.
            GetRealOwnerAndProperty(realPropertyOwner.Match.GetObject(MergeSource.Foreign), realPropertyDescriptor.GetMatchingProperty(MergeSource.Foreign), out var matchedPropertyOwner, out var matchedProperty);

            object thisValue = realPropertyDescriptor.GetValue(realPropertyOwner);
            object matchValue;

            if (matchedProperty != null && matchedPropertyOwner != null)
            {
                matchValue = matchedProperty.GetValue(matchedPropertyOwner);
            }
            else
            {
                decoration = Decoration.Created;
                return;
            }

            decoration = GetDecorationForProperty(thisValue, matchValue);
        }

        /// <summary>
        /// Uses the same early exits as CalculateMergeDecoration, but only runs for the local
        /// presenter. When a property pair exists, its merged text becomes mergedData, which
        /// ValueStringRepresentation then prefers over the live value.
        /// </summary>
        void CalculateMergedDataDecoration(MergeContext mergeContext, Match match, AbstractObject matchedWith)
        {
            mergedData = null;

            // This should only be calculated for local presenters
            if (!mergeContext.IsLocalPresenter())
                return;

            var propertyOwner = matchedWith;
            if (propertyOwner != null && propertyOwner.TreatAsMissing(mergeContext))
                return;

            if (PropertyDescriptor is SelfPropertyDescriptor)
                return;

            GetRealOwnerAndProperty(PropertyOwner, PropertyDescriptor, out var realPropertyOwner, out var realPropertyDescriptor);

            var realMatch = realPropertyOwner.ForcedMatchOrMatch;
            if (match == null || match.MatchType != MatchType.Missing)
            {
                return;
            }

            if (realPropertyOwner.MatchedWith == null)
                return;

            var pair = realMatch.GetPropertyPair(realPropertyDescriptor);
            mergedData = pair?.MergedText;
        }

        static Decoration GetDecorationForProperty(object thisValue, object matchedValue)
        {
            // PropertyPair.AreEqual decides. Any difference is shown as Updated, never as
            // Conflict.
            return PropertyPair.AreEqual(thisValue, matchedValue) ? Decoration.None : Decoration.Updated;
        }

        #endregion

        #endregion private Methods

        /// <summary>
        /// Dimmed when any pair with a descriptor asks for it; pairs without a descriptor are
        /// skipped.
        /// </summary>
        public bool ShowDimmed
        {
            get 
            {
                foreach (var pair in ownersAndDescriptors)
                {
                    if (pair.Second != null && pair.Second.ShowDimmed((pair.First)))
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Uses the same property types as the widget update branch of the Value setter. Rows
        /// without a descriptor report NotImplemented and therefore return false.
        /// </summary>
        public bool OpenDropDownOnTextInput
        {
            get
            {  
                return PropertyType.IsOneOf(new PropertyType[] { PropertyType.UpdatedHtmlContentWithUpdatedWidget, PropertyType.UpdatedUrlHtmlContentWithUpdatedWidget }); 
            }
        }

        /// <summary>
        /// Every pair must agree, so one descriptor that hides the icons hides them for the whole
        /// row.
        /// </summary>
        public bool ShowIconsOnPredefinedValues
        {
            get
            {
                return !HasNoDescriptor && ownersAndDescriptors.All(pair => pair.Second.ShowIconsOnPredefinedValues(pair.First));
            }
        }

        /// <summary>
        /// Comes from the presenter, not from the pairs. IsReadOnly and the Value setter both pass
        /// it on to the presenter.
        /// </summary>
        public AbstractObject ObjectInEdition => presenter.ObjectInEdition;

        public bool HideLabel => hideLabel;

        public bool FullWidth => fullWidth;
        public bool FullWidthWithSeparator => fullWidthWithSeparator;
        public bool IsSeparatorProperty { get; set; } = false;
        public string CustomIndent => customIndent;

        public string WatermarkText => watermarkText;

        public IPropertyAction PropertyAction => propertyAction;

        public bool ShowValueCell => showValueCell;

        public bool IsObjectSummaryProperty => isObjectSummaryProperty;

        /// <summary>
        /// Set only by the merge constructor; null for all other rows.
        /// </summary>
        public readonly string MatchedValueStringRepresentation;
        public readonly IEnumerable<LCSAtom> LCSValue;
        public readonly IEnumerable<LCSAtom> MatchedLCSValue;
        /// <summary>
        /// Counts the pair sequence on every read. Rows built from a single owner always have
        /// exactly one pair.
        /// </summary>
        public bool IsMultipleObjectEdition => ownersAndDescriptors.Count() > 1;

        private readonly bool hideLabel = false;

        private readonly bool fullWidth = false;
        private readonly bool fullWidthWithSeparator = false;
        private readonly string customIndent = null;

        private readonly string watermarkText;
        private readonly ToolbarPropertyAction propertyAction;

        private readonly bool isObjectSummaryProperty = false;
        /// <summary>
        /// Enumerated on many reads (Count, Any, Select), so a lazy sequence would be evaluated
        /// again each time.
        /// </summary>
        private readonly IEnumerable<Pair<AbstractObject, PropertyDescriptor>> ownersAndDescriptors;
        /// <summary>
        /// Same order and length as ownersAndDescriptors, with wrapper and translation descriptors
        /// resolved to the objects that actually hold the value.
        /// </summary>
        private readonly List<Pair<AbstractObject, PropertyDescriptor>> realOwnersAndDescriptors;
        private readonly bool overrideReadOnly = false;
        private readonly string value;
        /// <summary>
        /// Set only by the literal branches of the constructor. When it is not null, it replaces
        /// both Value and its string representation.
        /// </summary>
        private readonly string overrideValue = null;
        private readonly bool hideExternalEditor = false;

        private readonly string name;
        private readonly string displayName;
        /// <summary>
        /// Set by the merge constructor or by ApplyMerge.
        /// </summary>
        Decoration decoration;
        private string group;
        /// <summary>
        /// Cache flag for CalculateErrorsAndWarnings. The Value setter clears it after a change.
        /// </summary>
        private bool errorsAndWarningsCalculated = false;
        private bool? hasConflicts;
        private string errors;
        private string warnings;
        private readonly IPropertiesBasePresenter presenter;
        /// <summary>
        /// Set by ApplyMerge for local presenters only, and null otherwise.
        /// </summary>
        private string mergedData;

        #endregion
    }
}
