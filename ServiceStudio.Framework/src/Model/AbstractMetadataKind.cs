/*
 * Defines the shared behaviour of metadata kinds: which parent kinds a metadata element may be
 * placed under, and how its instances are grouped and documented. Placement is decided by
 * IsAllowedInKind, which first requires BaseIsAllowedInKind and then a match against fixed kind
 * singletons or abstract kind families. Grouping goes through the explicit IIntermediateObjectKind
 * implementation, which hands the object to GetCategory. Because that handoff uses an "as" cast,
 * an object that is not AbstractMetadata gets the default group name rather than an exception. The
 * class keeps no instance state, so each answer depends only on the argument passed in.
 */
using BridaNia.RuntimeCommon;
using System;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Base kind for metadata elements. It decides which parent kinds may hold metadata and which
    /// property group the metadata is listed under.
    /// </summary>
    public abstract class AbstractMetadataKind : AbstractObjectKind,
                                                 IIntermediateObjectKind
    {
        /// <summary>
        /// Group name used when the object is not AbstractMetadata or its Category is null.
        /// </summary>
        private const string DefaultCategory = "Template Information";

        /// <summary>
        /// The property group is the metadata's own category, so the same kind can sort its
        /// instances into different groups.
        /// </summary>
        string IIntermediateObjectKind.GetPropertyGroup(Interfaces.IIntermediateObject obj)
        {
            // The "as" cast turns a null argument, or any object that is not AbstractMetadata,
            // into null, and GetCategory maps that null to DefaultCategory. For example, a
            // metadata item whose Category is "Layout" is grouped under "Layout". Any other kind
            // of object is grouped under "Template Information".
            return GetCategory(obj as AbstractMetadata);
        }

        /// <summary>
        /// Null-tolerant: a null metadata or a null Category both give DefaultCategory, so callers
        /// never receive null.
        /// </summary>
        public static string GetCategory(AbstractMetadata metadata)
        {
            // Only null triggers the fallback. The "?." operator yields null when metadata itself
            // is null, and "??" then substitutes the constant. A non-null Category is returned
            // unchanged, whatever its text, so two items with different Category strings always
            // land in different groups.
            return metadata?.Category ?? DefaultCategory;
        }

        /// <summary>
        /// The group is not prefixed to the object name, so two metadata items in different
        /// categories cannot be told apart by name alone.
        /// </summary>
        bool IIntermediateObjectKind.GroupIsPartOfName => false;

        /// <summary>
        /// A parent kind qualifies when the base check passes and then either of two tests holds.
        /// The first test succeeds when parentKind is none of the long list of excluded kinds. The
        /// second test succeeds when it is one of the explicitly allowed kinds after the "||"
        /// lines.
        /// </summary>
        public override bool IsAllowedInKind(AbstractObjectKind parentKind)
        {
            // The base check is always required. Inside the parentheses, the "!( ... == false &&
            // ...)" form is true exactly when parentKind matches at least one kind in the first
            // list, so that list acts as an allow list rather than a deny list. Kinds matched by
            // the "||" lines are also allowed. Exact kinds are compared by singleton identity with
            // ReferenceEquals. Abstract families are tested with "is", so any subclass of those
            // families is covered. A new kind reaches neither test unless it is added or derives
            // from a listed family. Adding a kind to only one of the two groups has the same
            // effect, since both groups admit.
            return BaseIsAllowedInKind(parentKind)
                       && (!(ReferenceEquals(parentKind, JavaScript.Kind.Instance) == false
                            && ReferenceEquals(parentKind, InteractionScript.Kind.Instance) == false
                            && ReferenceEquals(parentKind, RichJavaScript.Kind.Instance) == false
                            && ReferenceEquals(parentKind, EspaceConfigurations.Kind.Instance) == false
                            && ReferenceEquals(parentKind, WebStyleSheet.Kind.Instance) == false
                            && ReferenceEquals(parentKind, InvisibleWebStyleSheet.Kind.Instance) == false
                            &&
                            ReferenceEquals(parentKind, ESpace.Kind.Instance) == false
                            && ReferenceEquals(parentKind, InitialMetadata.Kind.Instance) == false
                            && ReferenceEquals(parentKind, ModelFolder.Kind.Instance) == false
                            && ReferenceEquals(parentKind, TestCaseFolder.Kind.Instance) == false
                            &&
                            ReferenceEquals(parentKind, WebBlockCustomEvent.Kind.Instance) == false
                            && (parentKind is Variables.AbstractGlobalVariableKind) == false
                            && (parentKind is Variables.AbstractGlobalClientVariableKind) == false
                            && ReferenceEquals(parentKind, Variables.CustomRuntimeProperty.Kind.Instance) == false
                            && ReferenceEquals(parentKind, Variables.ValidRuntimeProperty.Kind.Instance) == false
                            &&
                            ReferenceEquals(parentKind, Variables.SyntheticInputParameter.Kind.Instance) == false
                            && (parentKind is Variables.AbstractQueryParameterKind) == false
                            && ReferenceEquals(parentKind, Variables.JSInputParameter.Kind.Instance) == false
                            && ReferenceEquals(parentKind, Variables.JSOutputParameter.Kind.Instance) == false
                            && ReferenceEquals(parentKind, Variables.GenericInputParameter.Kind.Instance) == false
                            && ReferenceEquals(parentKind, Variables.WebReferenceGenericInputParameter.Kind.Instance) ==
                            false
                            && (parentKind is Variables.CustomActionInput.Kind) == false
                            && ReferenceEquals(parentKind, Variables.GenericOutputParameter.Kind.Instance) == false
                            &&
                            ReferenceEquals(parentKind, Variables.WebReferenceGenericOutputParameter.Kind.Instance) == false
                            && (parentKind is Variables.CustomActionOutput.Kind) == false
                            && ReferenceEquals(parentKind, Variables.SerializableInputParameter.Kind.Instance) == false
                            && (parentKind is Variables.AbstractURLSerializableInputParameterKind) == false
                            && ReferenceEquals(parentKind, Variables.ConstantDBInputParameter.Kind.Instance) == false
                            && ReferenceEquals(parentKind, Variables.ActivityOutput.Kind.Instance) == false
                            && ReferenceEquals(parentKind, Variables.ProcessInput.Kind.Instance) == false
                            && ReferenceEquals(parentKind, Variables.ProcessOutput.Kind.Instance) == false
                            && ReferenceEquals(parentKind, Variables.SerializableOutputParameter.Kind.Instance) == false
                            &&
                            ReferenceEquals(parentKind, Variables.LocalVariable.Kind.Instance) == false
                            && ReferenceEquals(parentKind, DataSetImplicitParameter.Kind.Instance) == false
                            &&
                            ReferenceEquals(parentKind, EntityAttribute.Kind.Instance) == false
                            && ReferenceEquals(parentKind, MetaEntityAttribute.Kind.Instance) == false
                            && (parentKind is CustomEntityAttribute.Kind) == false
                            && ReferenceEquals(parentKind, SystemActionStructureAttribute.Kind.Instance) == false
                            && (parentKind is AbstractReferenceableStructureAttributeKind) == false
                            && ReferenceEquals(parentKind, AnonymousStructure.Kind.Instance) == false
                            && ReferenceEquals(parentKind, AnonymousStructureAttribute.Kind.Instance) == false
                            && (parentKind is AbstractReferenceableEntityKind) == false
                            && ReferenceEquals(parentKind, MetaEntity.Kind.Instance) == false
                            && (parentKind is AbstractReferenceableStaticRecordKind) == false
                            && ReferenceEquals(parentKind, MetaStaticRecord.Kind.Instance) == false
                            && ReferenceEquals(parentKind, SampleRecord.Kind.Instance) == false
                            && ReferenceEquals(parentKind, EventFilter.Kind.Instance) == false
                            && ReferenceEquals(parentKind, StaticRecordAttributeValue.Kind.Instance) == false
                            && ReferenceEquals(parentKind, CustomStaticRecordAttributeValue.Kind.Instance) == false
                            && ReferenceEquals(parentKind, MetaStaticRecordAttributeValue.Kind.Instance) == false
                            &&
                            ReferenceEquals(parentKind, SampleRecordAttributeValue.Kind.Instance) == false
                            && (parentKind is AbstractReferenceableDatabaseViewKind) == false
                            && ReferenceEquals(parentKind, SystemStructure.Kind.Instance) == false
                            && ReferenceEquals(parentKind, SystemActionStructure.Kind.Instance) == false
                            && (parentKind is AbstractReferenceableStructureKind) == false
                            && ReferenceEquals(parentKind, EntityIndex.Kind.Instance) == false
                            && ReferenceEquals(parentKind, EntityIndexAttribute.Kind.Instance) == false &&
                            ReferenceEquals(parentKind, WebReference.Kind.Instance) == false
                            && (parentKind is AbstractWebReferenceExternalDataKind) == false
                            && ReferenceEquals(parentKind, WebService.Kind.Instance) == false
                            && ReferenceEquals(parentKind, CustomProperty.Kind.Instance) == false
                            && (parentKind is CustomClient.Kind) == false && (parentKind is CustomService.Kind) == false
                            && (parentKind is CustomAction.Kind) == false && ReferenceEquals(parentKind, Timer.Kind.Instance) == false && ReferenceEquals(parentKind, Role.Kind.Instance) == false
                            && ReferenceEquals(parentKind, SystemRole.Kind.Instance) == false &&
                            ReferenceEquals(parentKind, ESpaceSentinel.Kind.Instance) == false
                            && ReferenceEquals(parentKind, PreviousScreen.Kind.Instance) == false
                            && (parentKind is AbstractExceptionKind) == false
                            && (parentKind is AbstractQueryRecordKind) == false
                            && ReferenceEquals(parentKind, QueryCondition.Kind.Instance) == false
                            && (parentKind is AbstractQueryOrderItemKind) == false
                            && (parentKind is AbstractDataTableKind) == false
                            && ReferenceEquals(parentKind, AttributeReference.Kind.Instance) == false
                            && (parentKind is AbstractTableOperationKind) == false
                            && ReferenceEquals(parentKind, DataSource.Kind.Instance) == false
                            && ReferenceEquals(parentKind, JoinCondition.Kind.Instance) == false
                            && ReferenceEquals(parentKind, Filter.Kind.Instance) == false
                            && ReferenceEquals(parentKind, AttributeSort.Kind.Instance) == false
                            && ReferenceEquals(parentKind, CalculatedAttribute.Kind.Instance) == false
                            && ReferenceEquals(parentKind, GroupByAttribute.Kind.Instance) == false
                            && ReferenceEquals(parentKind, AggregateAttribute.Kind.Instance) == false
                            && ReferenceEquals(parentKind, DetailsAttribute.Kind.Instance) == false
                            && ReferenceEquals(parentKind, Image.Kind.Instance) == false
                            && ReferenceEquals(parentKind, Locale.Kind.Instance) == false
                            && ReferenceEquals(parentKind, LocalizedImage.Kind.Instance) == false
                            && ReferenceEquals(parentKind, Resource.Kind.Instance) == false
                            && ReferenceEquals(parentKind, ScriptDependency.Kind.Instance) == false
                            && ReferenceEquals(parentKind, Script.Kind.Instance) == false && ReferenceEquals(parentKind, SMSPattern.Kind.Instance) == false
                            && ReferenceEquals(parentKind, SMSPatternToken.Kind.Instance) == false &&
                            (parentKind is AbstractFlowKind) == false
                            && (parentKind is AbstractElementActionSignatureKind) == false
                            && ReferenceEquals(parentKind, WebReferenceMethod.Kind.Instance) == false
                            && ReferenceEquals(parentKind, RecordLiteralField.Kind.Instance) == false
                            && ReferenceEquals(parentKind, ListLiteralItem.Kind.Instance) == false
                            && ReferenceEquals(parentKind, Assignment.Kind.Instance) == false
                            && ReferenceEquals(parentKind, Argument.Kind.Instance) == false
                            && ReferenceEquals(parentKind, TypeConversion.Kind.Instance) == false
                            && ReferenceEquals(parentKind, AttributeMapping.Kind.Instance) == false
                            && ReferenceEquals(parentKind, AttributeMappingTarget.Kind.Instance) == false
                            && ReferenceEquals(parentKind, AttributeMappingSource.Kind.Instance) == false
                            && ReferenceEquals(parentKind, CustomEventHandler.Kind.Instance) == false
                            && ReferenceEquals(parentKind, SwitchCondition.Kind.Instance) == false)
                           //Propertypen
                           || ReferenceEquals(parentKind, ExtendedProperty.Kind.Instance)
                           || ReferenceEquals(parentKind, ExtendedEvent.Kind.Instance)
                           || ReferenceEquals(parentKind, Permission.Kind.Instance)
                           || parentKind is AbstractLinkKind
                           || ReferenceEquals(parentKind, ViewDataSourceDependency.Kind.Instance)
                           || parentKind is Nodes.AbstractTerminalNodeKind
                           || parentKind is Nodes.AbstractGoToDestinationNodeKind
                           || parentKind is Nodes.AbstractContentNodeKind
                           || parentKind is Nodes.AbstractQueryKind
                           || ReferenceEquals(parentKind, Nodes.ApplicationPhone.Kind.Instance)
                           || ReferenceEquals(parentKind, Nodes.WebEntry.Kind.Instance)
                           || ReferenceEquals(parentKind, Nodes.WebExternalSite.Kind.Instance)
                           || ReferenceEquals(parentKind, Nodes.Start.Kind.Instance)
                           || parentKind is Nodes.AbstractExecuteActionKind
                           || ReferenceEquals(parentKind, Nodes.SendEmail.Kind.Instance)
                           || ReferenceEquals(parentKind, Nodes.AttachEmailContent.Kind.Instance)
                           || ReferenceEquals(parentKind, Nodes.If.Kind.Instance)
                           || ReferenceEquals(parentKind, Nodes.Switch.Kind.Instance)
                           || ReferenceEquals(parentKind, Nodes.ForEach.Kind.Instance)
                           || ReferenceEquals(parentKind, Nodes.Assign.Kind.Instance)
                           || ReferenceEquals(parentKind, Nodes.QueueInteractiveSMS.Kind.Instance)
                           || ReferenceEquals(parentKind, Nodes.ErrorHandler.Kind.Instance)
                           || ReferenceEquals(parentKind, Nodes.AjaxRefresh.Kind.Instance)
                           || ReferenceEquals(parentKind, Nodes.RefreshQuery.Kind.Instance)
                           || ReferenceEquals(parentKind, Nodes.RecordListToExcel.Kind.Instance)
                           || ReferenceEquals(parentKind, Nodes.ExcelToRecordList.Kind.Instance)
                           || ReferenceEquals(parentKind, Nodes.JSONSerialize.Kind.Instance)
                           || ReferenceEquals(parentKind, Nodes.JSONDeserialize.Kind.Instance)
                           || ReferenceEquals(parentKind, Nodes.Comment.Kind.Instance)
                           || ReferenceEquals(parentKind, Nodes.WaitForMessage.Kind.Instance)
                           || parentKind is NRNodes.AbstractContentNodeKind
                           || ReferenceEquals(parentKind, NRNodes.JavascriptNode.Kind.Instance)
                           || ReferenceEquals(parentKind, NRNodes.FeedbackMessage.Kind.Instance)
                           || ReferenceEquals(parentKind, NRNodes.TriggerEvent.Kind.Instance)
                           || ReferenceEquals(parentKind, NRNodes.SendEmail.Kind.Instance)
                           || ReferenceEquals(parentKind, NRNodes.WebExternalSite.Kind.Instance)
                           //Integration Studio
                           || ReferenceEquals(parentKind, RecordListToExcelAttribute.Kind.Instance)
                           //SSP
                           || parentKind is ProcessNodes.AbstractProcessActivityKind
                           //WebBlocks
                           || parentKind is AbstractBuiltinWebWidgetEventKind
                           || parentKind is NREvents.AbstractClientSideEventKind
                           || parentKind is AbstractNonReferenceWidgetKind
                           //CalendarPicker
                           || ReferenceEquals(parentKind, SpecialListEntry.Kind.Instance)
                           || parentKind is AbstractDatabaseTypeKind
                           //DataTypes
                           || ReferenceEquals(parentKind, ListType.Kind.Instance)
                           || ReferenceEquals(parentKind, BasicTypes.Object.Kind.Instance)
                           || ReferenceEquals(parentKind, BasicTypes.UnknownRecord.Kind.Instance)
                           || ReferenceEquals(parentKind, BasicTypes.UnknownList.Kind.Instance)
                           || ReferenceEquals(parentKind, BasicTypes.UnknownRecordList.Kind.Instance)
                           || parentKind is AbstractGenericTypeKind
                           //Diagram
                           || ReferenceEquals(parentKind, Nodes.DiagramEntity.Kind.Instance)
                           || ReferenceEquals(parentKind, Variables.ScriptTaskOutputParameter.Kind.Instance)
                           || ReferenceEquals(parentKind, ScriptActionCallback.Kind.Instance)
                           || ReferenceEquals(parentKind, ScriptNodes.ExecuteScriptAction.Kind.Instance)
                           || ReferenceEquals(parentKind, ScriptNodes.Validate.Kind.Instance)
                           || parentKind is ScriptNodes.AbstractPointerKind
                           || ReferenceEquals(parentKind, ScriptNodes.ClearPointers.Kind.Instance)
                           || ReferenceEquals(parentKind, ScriptNodes.ExecuteTutorialBlock.Kind.Instance)
                           || ReferenceEquals(parentKind, BuiltinScriptAction.Kind.Instance)
                           || ReferenceEquals(parentKind, ThemeValues.Kind.Instance)
                           || ReferenceEquals(parentKind, Theme.Kind.Instance)
                           || parentKind is AbstractExternalAttributeValueKind

                           //Tests
                           || ReferenceEquals(parentKind, ExpectedRecord.Kind.Instance)
                           || parentKind is TestNodes.AbstractAssertKind
                           || ReferenceEquals(parentKind, TestNodes.ExecuteQuery.Kind.Instance)

                           || ReferenceEquals(parentKind, NewRuntime.Theme.Kind.Instance)
                           );
        }

        /// <summary>
        /// Name shown for this kind in generated documentation.
        /// </summary>
        public override string DocName
        {
            // Every kind derived from this class reports the same fixed documentation name unless
            // a subclass overrides this property.
            get { return "Metadata"; }
        }

        /// <summary>
        /// Metadata kinds are left out of scripting metadata generation. Named records opt in to
        /// it.
        /// </summary>
        public override bool GenerateScriptingMetadata
        {
            // The value is a constant false for every metadata kind. A subclass whose instances
            // should appear in scripting metadata must override this property and return true.
            get { return false; }
        }
    }
}
