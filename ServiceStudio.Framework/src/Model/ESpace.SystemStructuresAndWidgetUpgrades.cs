/*
 * Part of the ESpace model that finds module references whose elements are no longer in use, loads
 * reference signatures through a per-module deserializer, builds the built-in Attachment
 * structure, and holds static routines that rewrite module data from older formats.
 * InitializeSignatureDeserializer must run before LoadSignatures. CreateSystemStructures raises
 * IsCreatingSystemStructures while CreateAttachmentStructure builds the structure and its list,
 * and AddSystemStructureBasedTypesToSystemObjectsCollection registers the results.
 * UpgradeRecordIndex and UpgradeComboBox act only while IsUpgrading is true, because they read raw
 * properties that the IsUpgrading setter clears. Both resolve attribute parents through
 * UpgradeAttributeParent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C5;

using WeakReferences = ServiceStudio.WeakReferences;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.Extensions;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Oml;

using BridaNia.RuntimeCommon;

using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Presenter;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;

using BridaNia.Model.Plugins;
using ServiceStudio.Framework.Model;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Common.Observability;
using SkiaSharp;
using System.Threading;
using BridaNia.ServiceStudio.Encryption;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Represents an Espace.
    /// </summary>
    public sealed partial class ESpace : AbstractObject,
        IModule,
        IDisposable,
        BridaNia.Model.IObject,
        BridaNia.Model.IObjectSignature,
        ServiceStudio.PluginAPI.Model.IEspace,
        ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
        IObjectWithDestinationProperty,
        Interfaces.IObjectWithPropertiesReferedByName,
        Interfaces.IReferer,
        Interfaces.IObject,
        ServiceStudio.Undo.ITrackableObject,
        ServiceStudio.Serialization.ISSSerializable,
        ServiceStudio.WeakReferences.IObjectWithIdentifier,
        ServiceStudio.Serialization.IXmlSerializable,
        ServiceStudio.Commands.ICommandTarget,
        ServiceStudio.Import.IImportTarget,
        ServiceStudio.CopyPaste.IPasteTarget,
        ServiceStudio.DragDrop.IDropTarget,
        ServiceStudio.DragDrop.IDraggableObject,
        ServiceStudio.PluginAPI.DragDrop.IDraggableType,
        ICompoundDataTypeProvider,
        Interfaces.ITopLevelReferenceableElementParent,
        Interfaces.IObjectWithDescription,
        IObjectWithInvisibleWebStyleSheet,
        IObjectWithCustomizableIcon,
        Interfaces.IObjectWithTopLevelJsController,
        Interfaces.IObjectWithJsController,
        Interfaces.IObjectWithJsModule,
        Interfaces.IObjectWithTopLevelJsModel,
        Interfaces.IObjectWithJsModel,
        Interfaces.IObjectWithServerSideController,
        IObjectWithScriptDependencies,
        Interfaces.IObjectWithClientEntities,
        Interfaces.IObjectWithClientVariables,
        Interfaces.IObjectWithWritableName,
        Interfaces.IObjectWithEntities
    {
        // Created on first read of WidgetsToolbarCache and kept for the lifetime of this module.
        internal ToolbarCache<Interfaces.IWebBlock> widgetsToolbarCache;
        // Assigned by InitializeSignatureDeserializer; LoadSignatures asserts it is set before
        // delegating to it.
        private SignatureDeserializer signatureDeserializer;
        #region Public methods

        // Runs a fixed-point search. Each pass asks every reference for its unused elements, given
        // the unused set known so far. Elements used only by already-unused elements therefore
        // surface in later passes. Example: B is unused and A is used only by B; pass one finds B,
        // pass two finds A, pass three finds nothing new and the loop ends. The result keeps
        // references that are not content-only extensions and whose innermost top-level reference
        // elements are all in the set. A reference with no such elements also qualifies, because
        // All over an empty sequence is true.
        internal IEnumerable<Reference> CalculateUnusedDependencies()
        {
            // Captured by the lambda below and passed on each pass, so every pass sees the
            // elements found in earlier passes.
            System.Collections.Generic.HashSet<BridaNia.Model.IObjectSignature> unusedElements = new System.Collections.Generic.HashSet<BridaNia.Model.IObjectSignature>();

            var commandServices = BridaNia.Model.ServicesProvider.Instance.GetService<ICommandServices>();
            Func<Interfaces.ITopLevelReferenceElement[]> findUnusedReferenceElements = () =>
                References.SelectMany(r => r.GetUnusedElements(t => commandServices.FindUnusedElements(t, unusedElements))).ToArray();

            // Keep collecting unused elements until no new ones are found
            Interfaces.ITopLevelReferenceElement[] unusedReferenceElements = findUnusedReferenceElements();
            // Except drops elements already known, so the loop continues only while a pass yields
            // at least one new element; the set only grows.
            while (unusedReferenceElements.Cast<AbstractObject>().Except<BridaNia.Model.IObjectSignature>(unusedElements).Any())
            {
                foreach (Interfaces.ITopLevelReferenceElement element in unusedReferenceElements)
                {
                    // Stored as the AbstractObject form, since the Except above and the final
                    // Contains check compare AbstractObject instances.
                    unusedElements.Add(element.AsAbstractObject);
                }

                unusedReferenceElements = findUnusedReferenceElements();
            }

            // Return all the references that do not have any of its dependent elements being used elsewhere
            return
                References.Where(r =>
                    !r.IsContentOnlyExtension &&
                    r.GetAllChildrenOfType<Interfaces.ITopLevelReferenceElement>()
                        .Where(elem =>
                            elem.AsAbstractObject.GetAllChildrenOfType<Interfaces.ITopLevelReferenceElement>()
                                .IsEmpty())
                        .All(e => unusedElements.Contains(e.AsAbstractObject))
                    );
        }

        // Only a change to the Structures collection resets HasRecordCycleVisitor, and it does so
        // before the base handler runs; changes to other collections leave the visitor untouched.
        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            if (collection.Equals(Structures))
            {
                HasRecordCycleVisitor.Reset();
            }

            base.InnerOnAfterCollectionUpdate(collection, reason);
        }

        public IEnumerable<Reference> LoadSignatures(IBaseTopLevelPresenter baseTopLevelPresenter, IEnumerable<ObjectKey> signatures, CancellationToken token = default)
        {
            // Signature loading is asserted to happen only on an ESpace that ESpaceInstances
            // reports as unregistered.
            DebugExtensions.MustBeTrue(ESpaceInstances.IsUnregisteredESpace(this));
            DebugExtensions.MustBeSet(this.signatureDeserializer);

            // The cancellation token is forwarded unchanged; the result is whatever the
            // deserializer returns for these keys.
            return this.signatureDeserializer.Load(signatures, token);
        }

        /// <summary>
        /// Set local behaviours for SignatureDeserializer.
        ///
        /// These behaviours can't be static, because each ESpace can have multiple deserializer instances running at the same time.
        /// </summary>
        /// <param name="loadSignatureInfo">Given a signature, returns the ReferenceInfo for that signature</param>
        /// <param name="telemetryReporter">Wrapper for sending information about signature loading to telemetry</param>
        public void InitializeSignatureDeserializer(
            Func<IEnumerable<ObjectKey>, IEnumerable<ReferenceInfo>> loadSignatureInfo,
            Action<ObjectKey, int>? telemetryReporter = null,
            Action<int, int>? progressReporter = null,
            ILogger? logger = null)
        {
            // Each call replaces any earlier deserializer, so later LoadSignatures calls use the
            // newest callbacks.
            this.signatureDeserializer = new SignatureDeserializer(this, loadSignatureInfo, telemetryReporter, progressReporter, logger);
        }

        #endregion Public methods

        #region Private methods

        private void CreateSystemStructures()
        {
            // The flag is cleared in the finally block, so an exception while building the
            // structure does not leave it raised.
            this.IsCreatingSystemStructures = true;

            try
            {
                // The attachment structure is built for new-runtime modules, or for service
                // modules when the feature flag allows it. In both cases the model feature below
                // must also be loadable.
                if (this.IsNewRuntime || (FeaturesProvider.Values.AttachmentSystemStructureOnServiceModules && IsServiceEspace))
                {
                    if (ModelFeatures.ModelFeatures.CanBeLoaded(ModelFeatures.ModelFeatures.ReactiveEmailAttachments))
                    {
                        // Building and registering are separate steps; the out values from the
                        // first call feed the second.
                        CreateAttachmentStructure(out var attachment, out var attachmentList);
                        AddSystemStructureBasedTypesToSystemObjectsCollection(attachment, attachmentList);
                    }
                }
            }
            finally
            {
                this.IsCreatingSystemStructures = false;
            }
        }

        // Builds the Attachment structure with FileName and MimeType as text and FileContent as
        // binary data. FileName and FileContent are mandatory, while MimeType is optional. The
        // keys come from FixedKeys, so they stay the same for every module.
        private void CreateAttachmentStructure(out SystemStructure attachment, out ListType attachmentList)
        {
            attachment = new SystemStructure(
                this, "Attachment", FixedKeys.Attachment, FixedKeys.AttachmentAnonymous, FixedKeys.AttachmentAnonymousAttribute, FixedKeys.AttachmentAnonymousList);

            StructureAttribute filename = new StructureAttribute(attachment, FixedKeys.AttachmentFileName, "FileName");
            StructureAttribute fileContent = new StructureAttribute(attachment, FixedKeys.AttachmentFileContent, "FileContent");
            StructureAttribute mimeType = new StructureAttribute(attachment, FixedKeys.AttachmentMimeType, "MimeType");

            filename.Type = global::ServiceStudio.Model.BasicTypes.GetTextType(this);
            fileContent.Type = global::ServiceStudio.Model.BasicTypes.GetBinaryDataType(this);
            mimeType.Type = global::ServiceStudio.Model.BasicTypes.GetTextType(this);

            filename.IsMandatory = true;
            fileContent.IsMandatory = true;
            mimeType.IsMandatory = false;

            attachmentList = new ListType(this, attachment, FixedKeys.AttachmentList);

            // These assertions confirm that the SystemStructure constructor produced the singleton
            // anonymous structure and its list type, which the registration step dereferences
            // without null checks.
            DebugExtensions.MustBeSet(attachment.SingletonAnonymousStructure);
            DebugExtensions.MustBeSet(attachment.SingletonAnonymousStructure.ListType);

            // Unless the feature flag says otherwise, the list-type and anonymous-structure
            // collections are swapped for read-only views once the attachment list type exists.
            if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
            {
                _listTypes = _listTypes.AsReadOnly();
                _anonymousStructures = _anonymousStructures.AsReadOnly();
            }
        }

        // Adds the list type, each attribute, the singleton anonymous structure, its list type and
        // each of its attributes to SystemObjects. The SystemStructure passed in is not added
        // here.
        private void AddSystemStructureBasedTypesToSystemObjectsCollection(SystemStructure systemStructure, ListType systemStructureListType)
        {
            SystemObjects.Add(systemStructureListType);

            systemStructure.Attributes.Apply(systemStructAttribute =>
            {
                SystemObjects.Add(systemStructAttribute);
            });

            SystemObjects.Add(systemStructure.SingletonAnonymousStructure);
            SystemObjects.Add(systemStructure.SingletonAnonymousStructure.ListType);

            systemStructure.SingletonAnonymousStructure.Attributes.Apply(anonSystemStructAttribute =>
            {
                SystemObjects.Add(anonSystemStructAttribute);
            });
        }

        public ToolbarCache<Interfaces.IWebBlock> WidgetsToolbarCache
        {
            get
            {
                // Lazy creation: the first caller builds the cache, and later calls return the
                // same instance.
                if (this.widgetsToolbarCache == null)
                {
                    this.widgetsToolbarCache = new ToolbarCache<Interfaces.IWebBlock>(this);
                }

                return this.widgetsToolbarCache;
            }
        }

        private bool isUpgrading;

        internal bool IsUpgrading
        {
            get { return this.isUpgrading; }

            // Raw properties of this module and every loaded child are cleared when a value is
            // assigned while upgrading is already on. Going from true to false clears them, and so
            // does assigning true again. Going from false to true does not. The raw-property reads
            // in the upgrade routines therefore work only before upgrading ends.
            private set
            {
                if (this.isUpgrading)
                {
                    this.DoForSelfAndAllLoadedChildren(c => c.ClearRawProperties());
                }

                this.isUpgrading = value;
            }
        }

        internal bool NeedsExpressionsReparse
        {
            get
            {
                // Reports false when no oml is attached; otherwise it defers to the oml's own
                // flag.
                return this.oml != null && this.oml.NeedsExpressionsReparse;
            }
        }
        #endregion Private methods
        #region Auxiliary methods

        public static void RemoveHiddenReferencesInExcess(ESpace espace)
        {
            // The hidden elements are copied to an array before deletion, so deleting does not
            // alter the child sequence being enumerated.
            espace.GetAllChildrenOfType<Interfaces.ITopLevelReferenceElement>().
                Where(r => r.Hidden).
                ToArray().
                Apply(r => r.TryDelete(false));
        }

        // Migrates uses of a set-prompt block from the rich widgets reference onto the Input
        // widgets themselves. An instance with no prompt is deleted. An instance whose Id argument
        // resolves to an Input has its prompt text copied to that Input and is then deleted.
        // Otherwise the instance stays. The block reference is removed once nothing refers to it.
        private static void UpgradeInput_SetPrompt(ESpace eSpace)
        {
            // SingleOrDefault yields null when the module has no such reference and throws if more
            // than one reference carries the key.
            var richWidgetsESpace = eSpace.References.SingleOrDefault(r => r.ReferenceKey == Constants.RichWidgetsESpaceKey);

            if (richWidgetsESpace != null)
            {
                var inputSetPromptKey = ObjectKey.Parse("2RhN7EvNjM5o95+FReILqQ");
                var inputWidgetInputSetPromptReference = richWidgetsESpace.GetAllChildrenOfType<ReferenceWebBlock>().SingleOrDefault(b => b.OriginalKey == inputSetPromptKey);
                if (inputWidgetInputSetPromptReference != null)
                {
                    var inputWidgetIdParameterKey = ObjectKey.Parse("ns3ucszFqteSBZlWp+FNjw");
                    // Single throws when the reference lacks the parameter or has more than one
                    // match, so a reference with a different signature stops the upgrade.
                    var inputWidgetIdParameter = inputWidgetInputSetPromptReference.InputParameters.Single(p => p.OriginalKey == inputWidgetIdParameterKey);
                    var promptParameterKey = ObjectKey.Parse("UPXqV+FpkB0hwVFZkEwpTQ");
                    var promptParameter = inputWidgetInputSetPromptReference.InputParameters.Single(p => p.OriginalKey == promptParameterKey);

                    // The instances are copied to an array because instances are deleted inside
                    // the loop.
                    foreach (var inputWidgetInputSetPromptInstance in inputWidgetInputSetPromptReference.ReferersOfType<WebWidgets.WebBlockInstance>().ToArray())
                    {
                        var inputWidgetIdArgument = inputWidgetInputSetPromptInstance.Arguments.Single(a => a.Parameter == inputWidgetIdParameter);
                        var promptArgument = inputWidgetInputSetPromptInstance.Arguments.Single(a => a.Parameter == promptParameter);

                        if (promptArgument.Value == null)
                        {
                            inputWidgetInputSetPromptInstance.Delete();
                            continue;
                        }

                        // Try to find corresponding Input using the Id property of the Widget
                        WebWidgets.Input? correspondingInput = GetCorrespondingInput(inputWidgetIdArgument.Value);
                        if (correspondingInput != null)
                        {
                            // The prompt expression is copied as its text, not as an expression
                            // object.
                            correspondingInput.SetPrompt(promptArgument.Value.GetText());
                            inputWidgetInputSetPromptInstance.Delete();

                        }
                    }
                    // If no longer used, delete
                    if (inputWidgetInputSetPromptReference.Referers.IsEmpty())
                    {
                        inputWidgetInputSetPromptReference.Delete();
                    }
                }
            }
        }

        // Accepts only a parsed expression shaped as Widget.Id, where the trailing name matches
        // "Id" case-insensitively, and returns the widget if it is an Input. Example: "Input1.Id"
        // yields the Input1 widget, while "Input1.Name", a literal, or an unparsed expression
        // yields null.
        private static WebWidgets.Input? GetCorrespondingInput(AbstractExpression? inputWidgetIdExpr)
        {
            if (inputWidgetIdExpr is not ParsedExpression)
            {
                return null;
            }

            var wrappedInputWidgetIdExpr = inputWidgetIdExpr.RootExpressionElement;
            if (wrappedInputWidgetIdExpr is not CompoundIdentifier compoundIdentifier)
            {
                return null;
            }

            if (compoundIdentifier.Rest is not Identifier idIdentifier)
            {
                return null;
            }

            if (idIdentifier.Reference is not ExpressionElementReferenceByName idReference ||
                !idReference.DisplayValue.EqualsIgnoreCase("Id"))
            {
                return null;
            }

            var input = compoundIdentifier.ReferedObject;
            return input as WebWidgets.Input;
        }

        // Keeps the first value seen for each attribute in every entity's sample record and
        // deletes the rest. Example: for values a1, a2 and b1, where a1 and a2 share an attribute,
        // a1 marks a2, a2 is skipped as already marked, b1 marks nothing, and only a2 is deleted.
        private static void RemoveDuplicateSampleRecordAttributeValues(ESpace eSpace)
        {
            foreach (var entity in eSpace.GetAllChildrenOfType<AbstractEntity>())
            {
                var sampleRecord = entity.GetSampleRecord();
                if (sampleRecord != null)
                {
                    var existingAttributeValues = new System.Collections.Generic.HashSet<AbstractAttributeValue>();

                    foreach (var attributeValue in sampleRecord.GetAttributeValues())
                    {
                        // Values already marked as duplicates are skipped, so they never mark the
                        // first value of their attribute for deletion.
                        if (existingAttributeValues.Contains(attributeValue))
                        {
                            continue;
                        }

                        existingAttributeValues.AddRange(sampleRecord.GetAttributeValues().Where(a => a != attributeValue && a.GetAttribute() == attributeValue.GetAttribute()));
                    }


                    // Deletion happens after the scan, so the values from GetAttributeValues are
                    // not changed while they are being enumerated.
                    existingAttributeValues.Apply(a =>
                    {
                        a.Delete();
                    });
                }
            }
        }

        // Replaces every occurrence of the old curvy-corners condition with the new one, first in
        // the module's JavaScript and then in each interactive content node's JavaScript; null
        // scripts are skipped.
        private static void UpgradeCurvyCornersCondition(ESpace eSpace)
        {
            // Search for the javascript used to check if the esp applies curvy corners
            if (eSpace.JavaScript.Value != null && eSpace.JavaScript.Value.Contains(oldCurvyCornersCondition))
            {
                eSpace.JavaScript.Value = eSpace.JavaScript.Value.Replace(oldCurvyCornersCondition, newCurvyCornersCondition);
            }

            eSpace.GetAllChildrenOfType<Nodes.AbstractWebInteractiveContentNode>().Apply(node =>
            {
                if (node.JavaScript.Value != null && node.JavaScript.Value.Contains(oldCurvyCornersCondition))
                {
                    node.JavaScript.Value = node.JavaScript.Value.Replace(oldCurvyCornersCondition, newCurvyCornersCondition);
                }
            });
        }

        // Moves the raw Width of each single-record cell into its style extended property as an
        // expression. Example: Width 50% with no style gives "width: 50%;" as a text literal. If
        // the style already holds expression E, the result is that literal followed by " + E". The
        // style lookup matches the attribute name case-insensitively, and a new property is
        // created when none exists.
        private static void UpgradeEditRecordAndShowRecordCells(ESpace eSpace)
        {
            foreach (var cell in eSpace.GetAllChildrenOfType<AbstractWidget>()
                .OfType<WebWidgets.AbstractSingleRecordCell>())
            {
                string width = cell.GetRawProperty("Width");
                if (width != null)
                {
                    ExtendedProperty styleProperty = cell.ExtendedProperties.Where(e => e.AttributeName != null && e.AttributeName.EqualsIgnoreCase("style")).FirstOrDefault();
                    if (styleProperty == null)
                    {
                        styleProperty = new ExtendedProperty(cell)
                        {
                            AttributeName = "style"
                        };
                    }

                    string styleValue = "";
                    if (styleProperty.Value != null)
                    {
                        // The old style is appended as its display text, so whatever expression it
                        // held stays part of the concatenation.
                        styleValue = " + " + styleProperty.Value.DisplayName;
                    }
                    styleProperty.SetValue("\"width: " + width + ";\"" + styleValue);
                }
            }
        }

        // For each table, copies the raw CellPadding and Border values into cellpadding and border
        // extended properties. This happens only when the raw value is non-empty and no extended
        // property with that name exists yet. Tables that are neither of the two handled kinds get
        // no property.
        private static void UpgradeBorderAndCellPadding(ESpace eSpace)
        {
            foreach (var table in eSpace.GetAllChildrenOfType<IAbstractTable>())
            {
                Action<string, string> setPropertyOnExtProperty = (string propertyName, string extendedPropertyName) =>
                {
                    string propertyValue = table.AsAbstractObject.GetRawProperty(propertyName);
                    if (!propertyValue.IsEmpty() && !table.ExtendedProperties.Any(p => p.Name.EqualsIgnoreCase(extendedPropertyName)))
                    {
                        AbstractExtendedProperty extendedProperty = null;
                        if (table is WebWidgets.AbstractTable)
                        {
                            extendedProperty = new ExtendedProperty((WebWidgets.AbstractTable)table);
                        }
                        else if (table is WebWidgets.AbstractReferenceTable)
                        {
                            extendedProperty = new ReferenceExtendedProperty((WebWidgets.AbstractReferenceTable)table);
                        }
                        if (extendedProperty != null)
                        {
                            extendedProperty.AttributeName = extendedPropertyName;
                            int intValue;
                            // Integers are written as they are, and anything else becomes a
                            // source-code literal. Example: "2" is stored as 2, while "2px" is
                            // stored as a quoted text literal.
                            if (int.TryParse(propertyValue, out intValue))
                            {
                                extendedProperty.SetValue(propertyValue);
                            }
                            else
                            {
                                extendedProperty.SetValue(propertyValue.ToSourceCode());
                            }
                        }
                    }
                };

                setPropertyOnExtProperty("CellPadding", "cellpadding");
                setPropertyOnExtProperty("Border", "border");
            }
        }

        private static void ConvertRecordJoinsToAnonymousStructures(ESpace eSpace)
        {
            // Query types are invalidated before the record and record-list composite widgets are
            // synchronized.
            eSpace.GetAllChildrenOfType<Nodes.AbstractQuery>().Apply(q => q.InvalidateType());
            eSpace.GetAllChildrenOfType<IRecordCompositeWidget>().Apply(w => ScopeUtils.SyncronizeType(w));
            eSpace.GetAllChildrenOfType<IRecordListCompositeWidget>().Apply(w => ScopeUtils.SyncronizeType(w));
        }

        private static void UpgradeRecordIndex(ESpace eSpace)
        {
            // Exits unless upgrading, since the index values it needs are raw properties that
            // exist only during upgrade.
            if (!eSpace.IsUpgrading)
            {
                return;
            }

            foreach (Nodes.RecordListToExcel recordListToExcel in eSpace.GetAllChildrenOfType<Nodes.RecordListToExcel>())
            {
                AnonymousStructure? recordElementType = recordListToExcel.RecordList.GetRecordListElementType() as AnonymousStructure;
                // Only Excel attribute selections that have an attribute but no parent are
                // touched, so rerunning leaves already-upgraded selections unchanged.
                foreach (RecordListToExcelAttribute excelAttr in recordListToExcel.AttributeSelection.Where(a => a.Attribute != null && a.AttributeParent == null))
                {
                    excelAttr.AttributeParent = GetUpgradedAttributeParent(eSpace, excelAttr.Attribute, recordElementType, excelAttr.GetRawProperty("AttributeRecordIndex"));
                }
            }
            foreach (WebWidgets.ListBox listBox in eSpace.GetAllChildrenOfType<WebWidgets.ListBox>())
            {
                AnonymousStructure? recordElementType = listBox.SourceRecordList.GetRecordListElementType() as AnonymousStructure;
                // Source and selection parents share the element type of the source record list,
                // each with its own raw index property.
                listBox.SourceAttributeParent = GetUpgradedAttributeParent(eSpace, listBox.SourceAttribute, recordElementType, listBox.GetRawProperty("SourceAttributeRecordIndex"));
                listBox.SelectionAttributeParent = GetUpgradedAttributeParent(eSpace, listBox.SelectionAttribute, recordElementType, listBox.GetRawProperty("SelectionAttributeRecordIndex"));
            }
        }

        private static void UpgradeComboBox(ESpace eSpace)
        {
            if (!eSpace.IsUpgrading)
            {
                return;
            }

            foreach (WebWidgets.ComboBox comboBox in eSpace.GetAllChildrenOfType<WebWidgets.ComboBox>())
            {
                // Combo boxes that already have a source attribute parent are left unchanged.
                if (comboBox.SourceAttributeParent == null)
                {
                    string? sourceRecordRaw = comboBox.GetRawProperty("SourceRecord");
                    if (!sourceRecordRaw.IsEmpty())
                    {
                        string _;
                        // The raw SourceRecord key is resolved relative to the combo box. The cast
                        // throws if the key resolves to an object that is not a named record.
                        var sourceRecord = (AbstractNamedRecord?)WeakReferences.CompoundKeyResolver.TryGetObject(OmlAttrParser.ParseReferenceKey(sourceRecordRaw, out _), comboBox);
                        if (sourceRecord != null)
                        {
                            AnonymousStructure? recordElementType = null;
                            if (comboBox.SourceRecordList != null)
                            {
                                recordElementType = comboBox.SourceRecordList.GetRecordListElementType() as AnonymousStructure;
                            }

                            comboBox.SourceAttributeParent = UpgradeAttributeParent(
                                eSpace,
                                sourceRecord,
                                recordElementType,
                                comboBox.GetRawProperty("SourceRecordIndex")
                                );
                        }
                    }
                }
            }
        }

        // A null attribute yields null; otherwise the attribute's parent, which must be a named
        // record, is upgraded with the given index.
        private static AbstractAttribute? GetUpgradedAttributeParent(ESpace eSpace, AbstractAttribute? attribute, AnonymousStructure? elementType, string indexStr)
        {
            if (attribute == null)
            {
                return null;
            }

            return UpgradeAttributeParent(eSpace, (AbstractNamedRecord)attribute.GetParent(), elementType, indexStr);
        }

        // An empty index yields null; index "1" maps to an empty suffix and any other index n to
        // "_n". It first looks in the element type for an attribute typed as the record whose
        // custom name equals the suffix, treating a missing custom name as empty. Example: index
        // "2" on record R looks for an R-typed attribute named "_2". If none is found, the single
        // attribute of the anonymous structure from GetAnonymousStructure, named with R's base
        // name plus "_2", is used.
        private static AbstractAttribute? UpgradeAttributeParent(ESpace eSpace, AbstractNamedRecord? attributeParent, AnonymousStructure? elementType, string indexStr)
        {
            if (indexStr.IsEmpty())
            {
                return null;
            }

            // We don't want to create a _1 attribute just as a walkarround to do this upgrade
            // In this case we return null and this won't generate any code since this property is set to null
            string indexSuffix = indexStr == "1" ? string.Empty : "_" + indexStr;
            AbstractAttribute? structureAttribute = null;
            if (elementType != null)
            {
                // SingleOrDefault throws if the element type holds more than one attribute
                // matching both type and suffix.
                structureAttribute = elementType.Attributes.SingleOrDefault(attr => attr.AttributeType == attributeParent && (attr.CustomName ?? string.Empty) == indexSuffix);
            }

            // If the attribute doesn't exist, take it from the matching anonymous structure
            if (structureAttribute == null)
            {
                var upgradeStructure = new Pair<string, AbstractType>(attributeParent!.GetBaseNameForCalculatedName(AbstractAttributeKind<AnonymousStructureAttribute.Kind>.Instance) + indexSuffix, attributeParent!).ToEnumerable();
                structureAttribute = eSpace.GetAnonymousStructure(upgradeStructure).Attributes.Single();
            }

            return structureAttribute;
        }
        #endregion Auxiliary methods
    }
}
