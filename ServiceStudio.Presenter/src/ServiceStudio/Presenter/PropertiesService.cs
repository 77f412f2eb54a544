/*
 * Drives the properties pane for the selected model object. It decides which quick-pick values a
 * property row offers, what a double-click on a row does, and how a property's editor is opened
 * through a registry of merge-aware editors. ComputePredefinedValuesForProperty combines three
 * sources into one list: descriptor values, interaction suggestions and editor entries.
 * DoubleClickProperty picks one action per row and can reach OpenOrChangeProperty, which first
 * makes a wrapped object concrete inside a command if it is not loaded. GetPropertiesForObject
 * yields extra rows that come from no descriptor of the object, and the suggestion logic uses it
 * to skip those rows. Most paths branch on the presenter's merge context, read-only mode and
 * sparse mode.
 */
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.BuiltInBehaviors;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.Observability;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework;
using ServiceStudio.Merge;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Links;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.TestFlows;
using static ServiceStudio.Model.TestNodes;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
using CreateStructureFromRecordTypeDefinition = ServiceStudio.BuiltInBehaviors.Commands.CompoundDataTypeCommands.CreateStructureFromRecordTypeDefinition;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Holds no state of its own; every method reads and writes state only through the presenter
    /// and the model objects it is given.
    /// </summary>
    public static class PropertiesService
    {
        /// <summary>
        /// Help topic passed to Documentation.GetHelpUrl when OpenDataTypeDocumentationOnFirstOpen
        /// builds the link for its message.
        /// </summary>
        internal const int HelpTopicId = 17095;
        /// <summary>
        /// Text and link label of the info row that GetPropertiesForObject adds for a
        /// JSONDeserialize object that can be turned into a structure.
        /// </summary>
        internal const string CompoundDataTypesHint = "Learn more about creating compound data types.";
        internal const string DOCUMENTATION_LABEL_TEXT = "More...";
        /// <summary>
        /// Label and hint of the self row that GetPropertiesForObject adds for a DataAssert.
        /// </summary>
        internal const string IndexesAndMoreLabel = "Indexes and more";
        internal const string IndexesAndMoreHint = "Indexes and more";
        internal const string CONVERT_TO_STRUCTURE_DESCRIPTION = "To make changes to JSON Deserialize record type, you must convert it to a Structure.";
        /// <summary>
        /// Label of the action row that runs the convert-to-structure command on a JSONDeserialize.
        /// </summary>
        internal const string CONVERT_TO_STRUCTURE_NAME = "Convert to structure and edit";

        /// <summary>
        /// HasFlag checks single bits, so a combined value such as ModelChanged plus other flags
        /// still counts as relevant.
        /// </summary>
        private static bool IsRelevantEnvironmentChange(EnvironmentChangeType environmentChange)
        {
            return environmentChange.HasFlag(EnvironmentChangeType.SelectedObjectChanged) || environmentChange.HasFlag(EnvironmentChangeType.ModelChanged);
        }

        public static void PreparePredefinedValuesForProperty(
            EnvironmentChangeType environmentChange,
            IPropertiesPresenter propertiesPresenter)
        {
            // FirstIfSingleOrDefault can give null, and then the property pattern in the next
            // check fails and nothing is prepared.
            AbstractObject? currentObject = propertiesPresenter.SelectedObjects.FirstIfSingleOrDefault();
            // Preparing happens only when the pane and the object are both writable, at least one
            // property of the object can still be edited, and the change touched the selection or
            // the model.
            if (!propertiesPresenter.ReadOnlyMode && currentObject is { IsReadOnly: false } && !currentObject.Properties.All(p => p.IsReadOnly(currentObject)) && IsRelevantEnvironmentChange(environmentChange))
            {
                // Suggestions are skipped while the companion editor is shown or when the AI
                // property-suggestion feature is off.
                if (!propertiesPresenter.IsCompanionEditorVisible && FeaturesProvider.Values.AI_NBX_PropertySuggestions)
                {
                    PropertyDescriptor? superPropertyDescriptor;
                    // Picks the descriptor in this order: the selected row, then the object's
                    // default property, then the first descriptor in PropertiesInOrder, else null.
                    // The cast expects SelectedProperty to be a Property or null; any other
                    // IProperty type makes it throw.
                    if (((Property?)propertiesPresenter.SelectedProperty)?.PropertyDescriptor is { } selectedPropertyDescriptor)
                    {
                        superPropertyDescriptor = selectedPropertyDescriptor;
                    }
                    else if (currentObject.DefaultProperty is { } defaultPropertyDescriptor)
                    {
                        superPropertyDescriptor = defaultPropertyDescriptor;
                    }
                    else if (currentObject.PropertiesInOrder is { } propertiesInOrder)
                    {
                        // OfType skips entries in PropertiesInOrder that are not descriptors; the
                        // result is null if none is a descriptor.
                        superPropertyDescriptor = propertiesInOrder.OfType<PropertyDescriptor>().FirstOrDefault();
                    }
                    else
                    {
                        superPropertyDescriptor = null;
                    }

                    PropertyDescriptor.PreparePredefinedValues(currentObject, superPropertyDescriptor);
                }
            }
        }

        public static IEnumerable<PropertyDescriptor.PredefinedValue> ComputePredefinedValuesForProperty(IProperty iProperty, IPropertiesBasePresenter propertiesPresenter)
        {
            // All work runs inside Runtime.SafeExecute with an empty-array fallback under
            // ExceptionType.PropertiesPane, so a failure while building values gives the pane an
            // empty list.
            return Runtime.SafeExecute<IEnumerable<PropertyDescriptor.PredefinedValue>>(ExceptionType.PropertiesPane, _ => Array.Empty<PropertyDescriptor.PredefinedValue>(), () =>
            {
                // A row with no predefined values, or a read-only row, gets an empty list, and
                // nothing below runs.
                if (!iProperty.HasPredefinedValues)
                {
                    return Array.Empty<PropertyDescriptor.PredefinedValue>();
                }
                
                if (iProperty.IsReadOnly)
                {
                    return Array.Empty<PropertyDescriptor.PredefinedValue>();
                }

                // Only Property instances reach this point; any other IProperty implementation
                // makes the cast throw, and SafeExecute then handles it.
                var property = (Property) iProperty;

                IEnumerable<PropertyDescriptor.PredefinedValue> result = Enumerable.Empty<PropertyDescriptor.PredefinedValue>();

                // Values that the descriptor itself declares for this owner form the base of the
                // list.
                if (property.PropertyDescriptor.HasPredefinedValues(property.PropertyOwner))
                {
                    result = property.PredefinedValues;
                }

                // Suggestions are added only to rows that come from a descriptor, because the
                // synthetic rows from GetPropertiesForObject are excluded, and never during
                // multi-object edit. Contains compares against newly built Property instances, so
                // the match depends on Property's equality.
                if (!GetPropertiesForObject(propertiesPresenter, propertiesPresenter.ObjectInEdition).Contains(property) && !property.IsMultipleObjectEdition)
                {
                    // Each applicable PropertySuggestions interaction becomes one value, in
                    // interaction order with separators dropped, and goes after the descriptor's
                    // values.
                    result = result.Concat(propertiesPresenter.ApplicableInteractions(property, InteractionType.PropertySuggestions)
                                               .InOrder()
                                               .Where(i => !i.IsSeparator)
                                               .Select(p =>
                                               {
                                                   // The telemetry codes are inserted into the text as
                                                   // the user sees it, with the accelerator markers
                                                   // removed.
                                                   var internalId = p.Text.WithoutAccelerators();
                                                   // The format of the text that is associated with this internal id should always be something like "My text value\tdd-MM-yyyy HH:mm"
                                                   var tabCharIndex = internalId.LastIndexOf('\t');

                                                   // For "abc\tX" the tab is at 3 and the length is 5,
                                                   // so the text becomes "abc\t", then the
                                                   // clicked-code, then "X", then the clicked-suffix.
                                                   // Text with no tab, or with the tab as its last
                                                   // character, stays unchanged.
                                                   if (tabCharIndex != -1 && tabCharIndex + 1 != internalId.Length)
                                                   {
                                                       internalId = internalId.Substring(0, tabCharIndex + 1) + PropertiesPaneTelemetryConstants.dateTimePropertyClickedSurfixCode + internalId.Substring(tabCharIndex + 1) + PropertiesPaneTelemetryConstants.dateTimePropertyClickedSuffix;
                                                   }

                                                   return new PropertyDescriptor.PredefinedValue(internalId, p.Icon, p.Action, false, true);
                                               }));
                }

                // Editor entries are collected apart from the rest, so that they can be sorted and
                // put first.
                List<PropertyDescriptor.PredefinedValue> predefinedValues = new List<PropertyDescriptor.PredefinedValue>();

                // Editor entries are listed only when the descriptor shows editors for this owner
                // and a single object is being edited.
                if (property.PropertyDescriptor.ShowEditors(property.PropertyOwner) &&
                    !property.IsMultipleObjectEdition)
                {
                    // Adds one entry per candidate editor for this owner, descriptor and merge
                    // context. The entry's action is the editor object itself, labelled with its
                    // merge label and icon.
                    foreach (IPropertyMergeEditor editorPresenterData in EditorRegistry.GetCandidates(
                                 property.PropertyOwner, property.PropertyDescriptor, propertiesPresenter.MergeContext))
                    {
                        string displayName = editorPresenterData.GetMergeLabel(property.PropertyOwner, property.PropertyDescriptor, propertiesPresenter.MergeContext).AndCheckNotEmpty();
                        Icon icon = editorPresenterData.GetIcon(property.PropertyOwner, property.PropertyDescriptor);
                        predefinedValues.Add(new PropertyDescriptor.PredefinedValue(displayName, icon, editorPresenterData, false, false));
                    }

                    // Sorts the editor entries by their displayed text with the default string
                    // comparer, so their order does not depend on registry order.
                    predefinedValues = predefinedValues.OrderBy(p => p.StringRepresentation).ToList();
                }

                // Adds a Suggestions header only if the list is not empty, does not already start
                // with a category, and holds at least one real value. There must also be something
                // to set it apart from: inline editing or editor entries.
                if (!result.IsEmpty() && !result.First().IsCategory && (property.HasInlineEditing || predefinedValues.Any()) && result.Any(v => v.IsRealValue))
                {
                    result = new[] { PropertyDescriptor.SuggestionsCategory }.Concat(result);
                }

                // Final order: sorted editor entries, then the optional header, then descriptor
                // values, then suggestions. For example, two editors plus one descriptor value on
                // an inline-editable row give editor A, editor B, the header, then the value.
                if (predefinedValues.Any())
                {
                    result = predefinedValues.Concat(result);
                }

                return result;
            }, propertiesPresenter.GetPresenterContext());
        }

        public static void DoubleClickProperty(IProperty iProperty, IPropertiesBasePresenter propertiesPresenter)
        {
            // A sparse-mode pane ignores double-clicks completely.
            if (propertiesPresenter.SparseMode)
            {
                return;
            }
            // The branches below are checked in order and only the first match acts; the cast
            // expects a Property.
            var property = (Property) iProperty;

            // Contextual actions first, SINCE EVERY ELEMENT NEEDS THEM
            if (property.PropertyDescriptor is CustomActionPropertyDescriptor customActionPropertyDescriptor)
            {
                // A custom action runs even on a read-only row or in a read-only pane, because
                // this branch checks neither.
                customActionPropertyDescriptor.CustomAction();
            }
            // Change of Boolean properties
            else if (!property.IsReadOnly && !propertiesPresenter.ReadOnlyMode && (property.PropertyType == PropertyType.Bool || property.PropertyType == PropertyType.String && property.Value is bool))
            {
                // The last-changed pair is cleared before the value is assigned, so the assignment
                // is not tied to an earlier change.
                propertiesPresenter.LastChangedRealProperty = null;
                propertiesPresenter.LastChangedPropertyRealPropertyOwner = null;
                // The unboxing cast needs the current value to be a bool; on a Bool property a
                // null value would throw here.
                property.Value = !(bool) property.Value;
            }
            else if (!property.IsReadOnly && !propertiesPresenter.ReadOnlyMode && property.PropertyDescriptor is IEnumPropertyDescriptor enumDescriptor && enumDescriptor.CanGetNextValue)
            {
                propertiesPresenter.LastChangedRealProperty = null;
                propertiesPresenter.LastChangedPropertyRealPropertyOwner = null;
                // Moves to the next enum value. A custom wrapper descriptor gets the displayed
                // string instead of the raw value to work from.
                property.Value = enumDescriptor.GetNextValue(property.ObjectInEdition, enumDescriptor is CustomPropertyWrapperPropertyDescriptor ? property.ValueStringRepresentation : property.Value);
            }
            else if (property.IsMultipleObjectEdition)
            {
                // Multi-object rows are not edited by a double-click; the click is only logged
                // with the row's name.
                SSTelemetry.SystemEvent.Generic(PropertiesPaneTelemetryEvent.MultipleObjectsDoubleClickProperty.ToString(), null, property.DisplayName);
            }
            else if (!property.ExternalEditor.IsEmpty())
            {
                // Do not start an editor if there are no editor ("...") buttons
                // Check if it is a merge property and its direct or if it has deletions or insertions
                if (property is { PropertyDescriptor: null } and ({ LCSValue: not null } or { MatchedLCSValue: not null }))
                {
                    Match match = property.PropertyOwner.Match;
                    string valueName = property.DisplayName;
                    string localValue;
                    IEnumerable<LCSAtom> localLCSValue;
                    string remoteValue;
                    IEnumerable<LCSAtom> remoteLCSValue;

                    (localValue, localLCSValue, remoteValue, remoteLCSValue) = propertiesPresenter.MergeContext.IsLocalPresenter()
                        ? (property.ValueStringRepresentation, property.LCSValue, property.MatchedValueStringRepresentation, property.MatchedLCSValue)
                        : (property.MatchedValueStringRepresentation, property.MatchedLCSValue, property.ValueStringRepresentation, property.LCSValue);

                    propertiesPresenter.Aggregator.Concrete().CallOpenEditorRequested(new CustomMergeObjectData(match, valueName, localValue, localLCSValue, remoteValue, remoteLCSValue));
                }
                // If we have a specific handler for the object summary descriptor, use it
                else if (property.PropertyDescriptor is ObjectSummaryPropertyDescriptor objectSummaryDescriptor && objectSummaryDescriptor.SummaryObject != null)
                {
                    // An object-summary row with a summary object selects that object through a
                    // named command instead of opening an editor.
                    Command.Execute(propertiesPresenter.GetPresenterContext(), CommandsMessages.SELECT_OBJECT_COMMAND + objectSummaryDescriptor.SummaryObject.DisplayName, () => CommandResult.Select(objectSummaryDescriptor.SummaryObject));
                }
                // If we have an editor we can use, use it
                else if (property.PropertyDescriptor == null || property.PropertyDescriptor.ShowEditors(property.PropertyOwner))
                {
                    AbstractObject objectInEdition = property.PropertyOwner;
                    // Outside a merge the editor comes from the registry; if none is found, the
                    // double-click does nothing.
                    if (propertiesPresenter.MergeContext.IsNone())
                    {
                        PropertyDescriptor propertyDescriptor = property.PropertyDescriptor;
                        IPropertyMergeEditor? editorPresenterData = EditorRegistry.FindElement(objectInEdition, propertyDescriptor, propertiesPresenter.MergeContext);
                        if (editorPresenterData != null)
                        {
                            // The row is read-only while the descriptor alone is not, so a
                            // read-only descriptor is made so that the editor cannot write through
                            // it.
                            if (property.IsReadOnly && property.IsReadOnly != propertyDescriptor.IsReadOnly(objectInEdition))
                            {
                                propertyDescriptor = propertyDescriptor.CreateReadonlyPropertyDescriptor();
                            }

                            OpenOrChangeProperty(editorPresenterData, objectInEdition, propertyDescriptor, propertiesPresenter);
                        }

                        // Returning here stops the non-merge path from also raising the
                        // aggregator's open request below.
                        return;
                    }

                    // Inside a merge, opening is left to the aggregator with the owner and the
                    // original descriptor.
                    propertiesPresenter.AsPresenter.Aggregator.CallOpenEditorRequested(objectInEdition, property.PropertyDescriptor);
                }
            }
        }

        internal static string GetSelectedText(IPropertyEditorPresenter propertiesPresenter)
        {
            // With no selected row, the text is empty and the method returns before reading the
            // selection.
            string? formattedValue = propertiesPresenter.SelectedProperty?.ValueStringRepresentation ?? string.Empty;

            if(formattedValue.IsEmpty())
            {
                return string.Empty;
            }

            TextSelection? selection = ((IEditorPresenter)propertiesPresenter).TextSelection;
            if (selection == null) return string.Empty;

            // Clamps the selection to the text. For "abcde" with start 7 and length 3, start is
            // min(4, 7) = 4 and length is min(1, 3) = 1, which gives "e".
            var expressionStart = Math.Min(formattedValue.Length - 1, selection.SelectionStart);
            var expressionLength = Math.Min(formattedValue.Length - expressionStart, selection.SelectionLength);
            return formattedValue.Substring(expressionStart, expressionLength);
        }

        /// <summary>
        /// Returns null for rows without a descriptor, such as merge-only rows; the cast expects a
        /// Property.
        /// </summary>
        public static BridaNia.RuntimeCommon.Pair<AbstractObject, PropertyDescriptor>? GetPropertyPair(this IProperty prop)
        {
            var property = (Property)prop;
            if (property.PropertyDescriptor != null)
            {
                return new BridaNia.RuntimeCommon.Pair<AbstractObject, PropertyDescriptor>(property.PropertyOwner, property.PropertyDescriptor);
            }

            return null;
        }

        internal static void OpenOrChangeProperty(IPropertyMergeEditor editorPresenterData, AbstractObject abstractObject, PropertyDescriptor propertyDescriptor, IPropertiesBasePresenter propertiesPresenter)
        {
            // Clears the last-changed pair before any editor opens or any value is written.
            propertiesPresenter.LastChangedRealProperty = null;
            propertiesPresenter.LastChangedPropertyRealPropertyOwner = null;

            // If it is a wrapped object property descriptor, open the property of the wrapped object instead. Otherwise the property holder can never be set
            // which makes it impossible to do precise node unmatching on the client.
            if (propertyDescriptor is not IWrapperPropertyDescriptor wrapperPropertyDescriptor)
            {
                OpenEditor(editorPresenterData, abstractObject, propertyDescriptor, propertiesPresenter.AsPresenter);
                return;
            }

            // Stays empty unless a concretization command must be run, in which case that command
            // gets a fresh id.
            Guid operationId = Guid.Empty;

            // A null or not-loaded wrapped object has to be made concrete before any editor can
            // use it.
            if (wrapperPropertyDescriptor.WrappedObject is not { IsLoaded: true })
            {
                operationId = Guid.NewGuid();

                try
                {
                    // Making the object concrete writes to the model, so the descriptor must be
                    // writable here. If it is not, diagnostics are logged to telemetry and
                    // attached to the exception, and then it is rethrown.
                    DebugExtensions.MustBeFalse(propertyDescriptor.IsReadOnly(abstractObject));
                }
                catch (Exception e)
                {
                    Dictionary<string, string> extraInfo = new Dictionary<string, string>
                    {
                        { "EditorType", editorPresenterData?.EditorType.ToString() },
                        { "Property Descriptor", propertyDescriptor.ToLogInfo() },
                        { "Is read only", propertyDescriptor.IsReadOnly(abstractObject).ToLogInfo() },
                        { "Parent object", abstractObject?.ToLogInfo() },
                        { "WrappedObject == null", (wrapperPropertyDescriptor.WrappedObject == null).ToString() },
                        { "Wrapped object is loaded", (wrapperPropertyDescriptor.WrappedObject?.IsLoaded).ToString() },
                        { "Wrapped object is loading or importing", (wrapperPropertyDescriptor.WrappedObject?.IsLoadingOrImporting).ToString() },
                        { "Wrapped object is readonly", (wrapperPropertyDescriptor.WrappedObject?.IsReadOnly).ToString() },
                    };

                    Runtime.Instance.LogToTelemetry("client_object_is_readonly", extraInfo);

                    e.AddExtraInfo("client_object_is_readonly", extraInfo);

                    // A bare throw rethrows the same exception with its stack trace, now carrying
                    // the extra info.
                    throw;
                }

                // MakeConcrete runs as an undoable command named after the property change,
                // grouped under operationId.
                Command.Execute(propertiesPresenter.GetPresenterContext(), propertyDescriptor.GetChangeCommandDisplayName(abstractObject, null), () =>
                {
                    wrapperPropertyDescriptor.MakeConcrete();
                }, operationId);
            }

            // From here on the wrapped object must exist, because both editor paths below act on
            // it.
            DebugExtensions.MustBeSet(wrapperPropertyDescriptor.WrappedObject);

            if (PresenterExtensions.IsModal(editorPresenterData.EditorType, propertiesPresenter.MergeContext))
            {
                // A modal editor applies its result to the wrapped object at once and reports
                // whether it did.
                bool tryGetProperty = editorPresenterData.ApplyMerge(propertiesPresenter.AsPresenter, propertiesPresenter.MergeContext, wrapperPropertyDescriptor.WrappedObject!, propertyDescriptor, null, null);

                // If the wrapper still needs setting and the editor did not apply, the current
                // value is written back through ChangeProperty on the outer object.
                if (IsPropertyWrapperSetterNecessary(propertiesPresenter, abstractObject, wrapperPropertyDescriptor))
                {
                    if (!tryGetProperty)
                    {
                        PropertiesCommands.ChangeProperty(abstractObject, propertyDescriptor, propertyDescriptor.GetValue(abstractObject), Guid.Empty, propertiesPresenter);
                    }
                }
            }
            else
            {
                // Every non-modal editor reaching this point must be a standalone modeless one;
                // the cast below depends on that.
                DebugExtensions.MustBeEqualTo(editorPresenterData.EditorType, EditorType.StandaloneModeless);

                // The editor works on the wrapped object, using WrappedProperty when it is set and
                // the wrapper descriptor otherwise.
                AbstractStandaloneEditorPresenter? editorPresenter = (AbstractStandaloneEditorPresenter?)editorPresenterData.CreateEditorPresenter(propertiesPresenter.AsPresenter, propertiesPresenter.MergeContext, wrapperPropertyDescriptor.WrappedObject!, wrapperPropertyDescriptor.WrappedProperty ?? propertyDescriptor, null, false);
                
                if (editorPresenter == null)
                {
                    // With no editor presenter there is nothing to close, so no write-back is
                    // hooked up.
                    return;
                }
                
                // A modeless editor finishes after this method has returned, so the write-back
                // check is put off until the editor closes and then run again against the state at
                // that time.
                editorPresenter.Closed += () =>
                {
                    if (IsPropertyWrapperSetterNecessary(propertiesPresenter, abstractObject, wrapperPropertyDescriptor))
                    {
                        PropertiesCommands.ChangeProperty(abstractObject, propertyDescriptor, propertyDescriptor.GetValue(abstractObject), Guid.Empty, propertiesPresenter);
                    }
                };
            }
        }

        internal static void OpenEditor(IPropertyMergeEditor editorPresenterData, AbstractObject abstractObject, PropertyDescriptor propertyDescriptor, AbstractPresenter propertiesPresenter)
        {
            // Modal editors apply at once and their result is ignored; modeless editors are
            // created and left to run on their own.
            if (PresenterExtensions.IsModal(editorPresenterData.EditorType, propertiesPresenter.MergeContext))
            {
                editorPresenterData.ApplyMerge(propertiesPresenter, propertiesPresenter.MergeContext, abstractObject, propertyDescriptor, null, null);
            }
            else
            {
                editorPresenterData.CreateEditorPresenter(propertiesPresenter, propertiesPresenter.MergeContext, abstractObject, propertyDescriptor, null, false);
            }
        }

        /// <summary>
        /// An iterator: nothing runs until the result is enumerated, and each enumeration builds
        /// new Property objects. Apart from the first if/else chain, the sections are independent,
        /// so one object can collect rows from several of them.
        /// </summary>
        internal static IEnumerable<Property> GetPropertiesForObject(IPropertiesBasePresenter presenter, AbstractObject? rootObject)
        {
            if (rootObject is Relationship rel)
            {
                // A relationship gets two read-only info rows: the parent of its attribute and the
                // display name of its delete rule.
                yield return new Property(presenter, rel, IWIInteractSwitchConditionName.IN_INTERACTIONS_INDEX, IWIInteractSwitchConditionName.IN_INTERACTIONS_INDEX, rel.Attribute.GetParent().DisplayName);
                yield return new Property(presenter, rel, IWIInteractSwitchConditionName.RECORD_SELECTION_MODE, IWIInteractSwitchConditionName.RECORD_SELECTION_MODE, BridaNia.Model.Implementation.Enumerations.DisplayNames.DisplayName(rel.Attribute.DeleteRule));
            }
            else if (rootObject is Condition condition && condition.ReferersOfType<SwitchCondition>().SingleOrDefault() is { } truthy)
            {
                yield return new Property(presenter, new SwitchConditionWrapperPropertyDescriptor(truthy, Enumerable.Empty<SwitchCondition>()), truthy.Parent);
            }
            else if (rootObject is AbstractTestCase testCase)
            {
                yield return new Property(presenter, rootObject, AbstractTestCase.STATUS_CATEGORY, AbstractTestCase.STATUS_CATEGORY, BridaNia.Model.Implementation.Enumerations.DisplayNames.DisplayName(testCase.Status));
                // A LastRun equal to default(DateTime) means the test has not run, so the row
                // shows nothing.
                yield return new Property(presenter, rootObject, AbstractTestCase.LAST_RUN_CATEGORY, ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_LAST_RUN_PROPERTY, testCase.LastRun == new DateTime() ? null : testCase.LastRun.GetDateTimeString());
                // The whole duration is shown in milliseconds, e.g. 1.25 s shows
                // "1250ms"; a zero duration shows nothing.
                yield return new Property(presenter, rootObject, AbstractTestCase.LAST_RUN_CATEGORY, ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_LAST_RUN_DURATION_PROPERTY, (long)testCase.LastRunDuration.TotalMilliseconds != 0 ? (long)testCase.LastRunDuration.TotalMilliseconds + "ms" : null);
            }

            // The entity self row is left out inside an entity editor and during a merge.
            if (!(presenter.ParentPresenter is IEntityEditorPresenter) && rootObject is AbstractEntity entity && presenter.MergeContext.IsNone())
            {
                // Reference and client entities are labelled as an ID row; other entities are
                // labelled with the entity type name.
                if (entity is ReferenceEntity || entity.IsClientEntity)
                {
                    yield return new Property(presenter, new SelfPropertyDescriptor(entity, presenter.MergeContext, ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_ID_PROPERTY, ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_ID_PROPERTY), entity);
                }
                else
                {
                    string label = (entity.IsStaticEntity ? LabelHelper.GetObjectTypeName(ObjectNames.Entity) : LabelHelper.GetObjectTypeName(ObjectNames.Entity));
                    yield return new Property(presenter, new SelfPropertyDescriptor(entity, presenter.MergeContext, label, label), entity);
                }
            }
            
            // A DataAssert gets a self row labelled "Indexes and more".
            if (rootObject is DataAssert)
            {
                yield return new Property(presenter, new SelfPropertyDescriptor(rootObject, presenter.MergeContext, IndexesAndMoreLabel, IndexesAndMoreHint), rootObject);
            }
            
            // Check if it's a custom object, and display its ID
            if (presenter.MergeContext.IsNone() && rootObject is ICustomObject customObject)
            {
                PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor = customObject.GetCustomObjectDescriptor();
                // A custom object gets an ID row only when its editor is not the standard one and
                // no property is tied to that editor.
                if (customObjectDescriptor is { EditorType: not PluginAPI.Editors.EditorType.Standard, PropertyForEditor: null })
                {
                    yield return new Property(presenter, new SelfPropertyDescriptor(rootObject, presenter.MergeContext, ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_ID_PROPERTY, ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_ID_PROPERTY), rootObject);
                }
            }

            // DONT show this possibly private information in a sparse mode designer
            if (!presenter.SparseMode && rootObject is IObjectWithChangeTracking objectWithCT)
            {
                // A null CreatedBy gives no author row; otherwise the value is the author label
                // followed by the name.
                string? actualCreater = objectWithCT.CreatedBy is null ? null : ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_AUTHOR_PROPERTIES_PANE + objectWithCT.CreatedBy;
                // A default LastModifiedDate gives no modifier row. Otherwise the value is the
                // modifier label, the user or a no-user text, the "at" label and the local time.
                string? actualModifier = objectWithCT.LastModifiedDate != new DateTime()
                    ? $"{ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_MODIFIER_PROPERTIES_PANE}{objectWithCT.LastModifiedBy ?? ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_NO_USER_AVAILABLE}{ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_AT_PROPERTIES_PANE}{objectWithCT.LastModifiedDate.ToLocalTime().GetDateTimeString(true)}"
                    : null;

                if (presenter.MergeContext.IsNone())
                {
                    if (actualCreater.IsNotEmpty())
                    {
                        yield return new Property(presenter, rootObject, ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_WORKING_VERSION_PROPERTIES_PANE, ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_AUTHOR_PROPERTIES_PANE, actualCreater, true);
                    }

                    if (actualModifier.IsNotEmpty())
                    {
                        yield return new Property(presenter, rootObject, ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_WORKING_VERSION_PROPERTIES_PANE, ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_MODIFIER_PROPERTIES_PANE, actualModifier, true);
                    }
                }
                else
                {
                    // In a merge, the matched object on the other side supplies the values to
                    // compare; if it does not track changes, both of its values stay null.
                    var matchedObjectWithChangeTracking = rootObject.MatchedWith as IObjectWithChangeTracking;
                    string? otherCreater = matchedObjectWithChangeTracking?.CreatedBy is null ? null : ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_AUTHOR_PROPERTIES_PANE + matchedObjectWithChangeTracking.CreatedBy;
                    string? otherModifier = matchedObjectWithChangeTracking != null && matchedObjectWithChangeTracking.LastModifiedDate != new DateTime()
                        ? $"{ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_MODIFIER_PROPERTIES_PANE}{matchedObjectWithChangeTracking.LastModifiedBy ?? ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_NO_USER_AVAILABLE}{ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_AT_PROPERTIES_PANE}{matchedObjectWithChangeTracking.LastModifiedDate.ToLocalTime().GetDateTimeString(true)}"
                        : null;

                    if (actualCreater.IsNotEmpty() || otherCreater.IsNotEmpty())
                    {
                        // A merge row appears when either side has a value, with values ordered
                        // local first and remote second for this presenter's side.
                        yield return new Property(presenter, rootObject, new MergeExtraPropertyPair(rootObject.Match, ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_AUTHOR_PROPERTIES_PANE, presenter.MergeContext.IsLocalPresenter() ? actualCreater : otherCreater, presenter.MergeContext.IsLocalPresenter() ? otherCreater : actualCreater, rootObject.Match.Difference, false), true);
                    }

                    if (actualModifier.IsNotEmpty() || otherModifier.IsNotEmpty())
                    {
                        yield return new Property(presenter, rootObject, new MergeExtraPropertyPair(rootObject.Match, ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_MODIFIER_PROPERTIES_PANE, presenter.MergeContext.IsLocalPresenter() ? actualModifier : otherModifier, presenter.MergeContext.IsLocalPresenter() ? otherModifier : actualModifier, rootObject.Match.Difference, false), true);
                    }
                }
            }

            // Technical data and JSON conversion rows appear only outside a merge.
            if (presenter.MergeContext.IsNone())
            {
                if (rootObject is ESpace esp)
                {
                    if (!string.IsNullOrEmpty(esp.ActivationCode))
                    {
                        yield return new Property(presenter, rootObject, PropertiesPaneMessages.ACTIVATION_CODE_DISPLAY_NAME, PropertiesPaneMessages.ACTIVATION_CODE_DESCRIPTION, esp.ActivationCode) { Group = ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_TECHNICAL_DATA_GROUP };
                    }

                    // The product name and open-source rows are added only when a product id is
                    // set, and both go in the technical data group.
                    if (!string.IsNullOrEmpty(esp.ProductId))
                    {
                        yield return new Property(presenter, rootObject, ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_PRODUCTNAME_PROPERTY, ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_PRODUCTNAME_PROPERTY, $"{esp.ProductName} ({esp.ProductId})") { Group = ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_TECHNICAL_DATA_GROUP };

                        yield return new Property(presenter, rootObject, ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_ISOPENSOURCE_PROPERTY, ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_ISOPENSOURCE_DESCRIPTION, esp.IsOpenSource ? PropertiesPaneMessages.TRUE : PropertiesPaneMessages.FALSE) { Group = ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_TECHNICAL_DATA_GROUP };
                    }
                }
                
                // Adds an info row and a convert action only if the conversion command currently
                // applies to this JSONDeserialize.
                if (rootObject is JSONDeserialize && AutoRegistryType<CreateStructureFromRecordTypeDefinition>.Instance.AppliesTo(rootObject, presenter))
                {
                    yield return new Property(presenter, new InfoPropertyDescriptor(CompoundDataTypesHint, DOCUMENTATION_LABEL_TEXT), rootObject);
                    yield return new Property(presenter, new CustomActionPropertyDescriptor(CONVERT_TO_STRUCTURE_NAME, delegate
                    {
                        // The check is run again at click time, because the model can change
                        // between building the row and clicking it.
                        if (AutoRegistryType<CreateStructureFromRecordTypeDefinition>.Instance.AppliesTo(rootObject, presenter))
                        {
                            AutoRegistryType<CreateStructureFromRecordTypeDefinition>.Instance.Execute(rootObject, presenter);
                        }
                    }), rootObject);
                }
            }
        }

        private static bool IsPropertyWrapperSetterNecessary(IPropertiesBasePresenter propertiesPresenter, AbstractObject abstractObject, IWrapperPropertyDescriptor wrapperPropertyDescriptor)
        {
            // All checks read the wrapper as a plain descriptor on the outer object, not on the
            // wrapped one.
            PropertyDescriptor propertyDescriptor = wrapperPropertyDescriptor.AsPropertyDescriptor;

            // When the read-only strategy feature is on, a descriptor that is read-only for the
            // owner is never written back.
            if (FeaturesProvider.Values.AlwaysOn_CheckIfPropertyIsReadOnlyBeforeSet_Strategy && propertyDescriptor.IsReadOnly(abstractObject))
            {
                return false;
            }

            IProperty? propertyViewModel = propertiesPresenter.GetProperty(abstractObject, propertyDescriptor);
            
            // This check only happens in cases where we allow clicking to change the value, e.g: double click to change boolean value
            // There might be a case where the following check is wrong, in which case the truthful solution might be on the currently not perfectly well working feature
            // (only works for properties that give propertyDescriptor.IsReadOnly(...) = true and CommandExtensions.IsInsideReadOnlyCommand(...) == false)
            // which is creating new icheckbox or combobox subpresenters on the fly in order to acually check if they would apply...
            if (propertyViewModel is { IsReadOnly: true })
            {
                return false;
            }
            
            // No write-back happens while a read-only command is running on this aggregator.
            if (Command.IsInsideReadOnlyCommand(propertiesPresenter.Aggregator))
            {
                return false;
            }

            // Even after all checks pass, the write-back needs a wrapped object that exists and is
            // loaded.
            return wrapperPropertyDescriptor.WrappedObject != null && wrapperPropertyDescriptor.WrappedObject.IsLoaded;
        }

        private static void OpenDataTypeDocumentationOnFirstOpen(IPropertiesBasePresenter presenter)
        {
            // Shows the ChangingDataTypes message with a documentation link built from
            // HelpTopicId, parented to the top-level presenter.
            AbstractMessagesProvider.Instance.ShowMessage(
                MessageDefinition.GetMessage((MessageId)PresenterMessageId.ChangingDataTypes),
                false,
                presenter.TopLevelPresenter.Concrete(),
                new Uri(Documentation.GetHelpUrl(HelpTopicId)),
                ApplicationStudioPropertyPaneMessages.PROPERTIES_PANE_LINK,
                null,
                null);
        }
    }
}
