/*
 * Maps each kind of model element to a name string through one nested static class of compile-time
 * constants inside a partial static class, with no methods and no mutable state. Many constants
 * are declared from another constant, so they change with it, while others repeat a literal on
 * their own and change independently. Several unrelated kinds end up with one value, such as
 * "Folder", "Input Parameter", "Connector" or "Cell", so a value alone cannot identify the kind
 * that produced it. C# copies const values into each consuming assembly at compile time, so an
 * edited value reaches other assemblies only once they are rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.IO;

// ReSharper disable InconsistentNaming

namespace ServiceStudio.Model {
    public static partial class ModelFrameworkConstants {
        // The domain ids MUST NEVER be changed.
        // If you do add or remove something from here, you may want to change ModelReferenceConstants in MVP as well.

        public static class DisplayNames {
            /// <summary>
            /// The value repeats the identifier text with no spaces. Many abstract entries below do
            /// the same, but not all: AbstractSystemException, AbstractScriptDependency and
            /// WebWidgets_AbstractContainer carry spaced or shorter words instead. Check the
            /// pattern for each constant rather than assume it from the name prefix.
            /// </summary>
            public const string AbstractObject = "AbstractObject";
            /// <summary>
            /// Identifier-style value that no other constant in the class shares, so it can be
            /// matched against a string without ambiguity.
            /// </summary>
            public const string TextResources = "TextResources";
            // Kept in 'ServiceCenter' domain to prevent files conflict
            public const string JavaScript="JavaScript";
            /// <summary>
            /// InteractionScript and RichJavaScript hold their identifier text. The JavaScript
            /// constant above holds the same word as NRNodes_JavascriptNode further down, so the
            /// value "JavaScript" maps back to both.
            /// </summary>
            public const string InteractionScript = "InteractionScript";
            public const string RichJavaScript = "RichJavaScript";
            /// <summary>
            /// The value keeps the identifier spelling with a lowercase "s" after the leading "E".
            /// Comparisons are case-sensitive by default in C#, so "ESpaceConfigurations" is not
            /// equal to it.
            /// </summary>
            public const string EspaceConfigurations = "EspaceConfigurations";
            public const string AbstractStyleSheet="AbstractStyleSheet";
            /// <summary>
            /// Unlike the abstract name above it, this value contains a space. An ordinal
            /// comparison against "WebStyleSheet" or "StyleSheet" will not match it, so compare
            /// against the constant itself.
            /// </summary>
            public const string WebStyleSheet="Style Sheet";
            /// <summary>
            /// The visible and invisible style sheet names differ only by the leading "Invisible "
            /// word. A test such as EndsWith("Style Sheet") therefore accepts both.
            /// </summary>
            public const string InvisibleWebStyleSheet="Invisible Style Sheet";
            /// <summary>
            /// Declared from WebStyleSheet rather than as a literal, so editing WebStyleSheet
            /// renames both at once. Every constant here that is defined by another constant's name
            /// behaves the same way, and the compiler resolves the whole chain when it builds.
            /// </summary>
            public const string ReferenceWebStyleSheet = WebStyleSheet;
            /// <summary>
            /// The reference variant of the invisible style sheet takes the same value as the
            /// non-reference one, so the two cannot be told apart by value.
            /// </summary>
            public const string ReferenceInvisibleWebStyleSheet = InvisibleWebStyleSheet;
            /// <summary>
            /// Unlike the two reference style sheet names before it, the image and resource
            /// reference names keep their own identifier text. They therefore stay distinct from
            /// Image and Resource in the resources region.
            /// </summary>
            public const string ReferenceStyleSheetImage = "ReferenceStyleSheetImage";
            public const string ReferenceStyleSheetResource = "ReferenceStyleSheetResource";
            /// <summary>
            /// The value is the word "Module", not the identifier. Searches or comparisons using
            /// "ESpace" will not find this name, while ESpaceSentinel further down does keep its
            /// identifier text.
            /// </summary>
            public const string ESpace = "Module";
            // The top folder in each eSpace tree.
            public const string InitialMetadata="InitialMetadata";

            /// <summary>
            /// Identifier-style abstract name. The three concrete folder names that follow all
            /// collapse to one word.
            /// </summary>
            public const string AbstractModelFolder="AbstractModelFolder";
            /// <summary>
            /// ModelFolder, ReferenceModelFolder and TestCaseFolder each repeat the literal
            /// "Folder" rather than referring to one another. Editing one leaves the others
            /// unchanged, and while they agree, the value "Folder" cannot tell a model folder, a
            /// reference folder and a test case folder apart.
            /// </summary>
            public const string ModelFolder="Folder";
            public const string ReferenceModelFolder= "Folder";
            public const string TestCaseFolder = "Folder";

            public const string AbstractCustomEvent = "AbstractCustomEvent";
            /// <summary>
            /// Holds the single word "Event". NRWebWidgetEvents_EventHandler in the new runtime
            /// events also holds "Event" as its own literal, whereas WebWidgets_EventHandler uses
            /// "On Event".
            /// </summary>
            public const string WebBlockCustomEvent = "Event";
            /// <summary>
            /// Aliases WebBlockCustomEvent, so the reference variant is renamed together with it.
            /// </summary>
            public const string ReferenceWebBlockCustomEvent = WebBlockCustomEvent;

            #region Variable
            /// <summary>
            /// Most identifier-style values in this region belong to abstract kinds and most spaced
            /// values to concrete ones. The exceptions are Variables_AbstractQueryParameter,
            /// Variables_AbstractActivityOutput and Variables_AbstractSerializableOutputParameter,
            /// which hold spaced words, and the valid runtime property pair, which holds identifier
            /// text.
            /// </summary>
            public const string AbstractVariable="AbstractVariable";
            public const string Variables_AbstractScopedVariable="AbstractScopedVariable";
            public const string Variables_AbstractGlobalVariable = "AbstractGlobalVariable";
            public const string Variables_AbstractGlobalClientVariable = "AbstractGlobalClientVariable";
            public const string Variables_AbstractVariableWithoutStorage = "AbstractVariableWithoutStorage";
            public const string Variables_AbstractReferenceParameter = "AbstractReferenceParameter";
            /// <summary>
            /// The concrete reference parameter name. Variables_ReferenceReferenceParameter is
            /// declared from it, so both always hold the same text.
            /// </summary>
            public const string Variables_ReferenceParameter = "Reference Parameter";
            public const string Variables_ReferenceReferenceParameter = Variables_ReferenceParameter;
            /// <summary>
            /// Abstract non-builtin runtime properties are the properties no longer used by LifeTime (their value 
            /// cannot be configured by the user).
            /// However, if they still have some reference on the espace extended properties, we need to 
            /// define them as non-builtin, in order to still being able to upgrade the espace till the moment
            /// the references are cleaned.
            /// </summary>
            public const string Variables_AbstractNonBuiltinRuntimeProperty = "AbstractNonBuiltinRuntimeProperty";
            /// <summary>
            /// The custom runtime property group has the usual shape: an identifier-style abstract
            /// name, a spaced concrete name, and a reference name aliased to the concrete one.
            /// </summary>
            public const string Variables_AbstractCustomRuntimeProperty = "AbstractCustomRuntimeProperty";
            public const string Variables_CustomRuntimeProperty = "Runtime Property";
            public const string Variables_ReferenceCustomRuntimeProperty = Variables_CustomRuntimeProperty;
            /// <summary>
            /// The valid runtime property group breaks that shape. Its concrete and reference names
            /// are separate identifier-style literals, so ValidRuntimeProperty and
            /// ReferenceValidRuntimeProperty differ in value, unlike CustomRuntimeProperty and its
            /// reference twin.
            /// </summary>
            public const string Variables_AbstractValidRuntimeProperty = "AbstractValidRuntimeProperty";
            public const string Variables_ValidRuntimeProperty = "ValidRuntimeProperty";
            public const string Variables_ReferenceValidRuntimeProperty = "ReferenceValidRuntimeProperty";
            public const string Variables_AbstractScopedVariableWithDefaultValue = "AbstractScopedVariableWithDefaultValue";
            /// <summary>
            /// The abstract input parameter names form a chain of identifier-style values, each
            /// used by no other constant in the class.
            /// </summary>
            public const string Variables_AbstractInputParameter="AbstractInputParameter";
            public const string Variables_AbstractSerializableInputParameter="AbstractSerializableInputParameter";
            public const string Variables_AbstractGenericInputParameter="AbstractGenericInputParameter";
            /// <summary>
            /// One of many constants holding "Input Parameter". Variables_JSInputParameter is
            /// declared from this one. The generic, serializable, URL-serializable, constant-DB and
            /// process input names each carry their own copy of the literal.
            /// </summary>
            public const string Variables_SyntheticInputParameter="Input Parameter";
            public const string Variables_AbstractOutputParameter="AbstractOutputParameter";
            public const string Variables_AbstractGenericOutputParameter="AbstractGenericOutputParameter";
            /// <summary>
            /// Although named as abstract, this holds the spaced text "Query Parameter". The simple
            /// and advanced query debugging parameters below hold the same text as independent
            /// literals, so the three cannot be told apart by value.
            /// </summary>
            public const string Variables_AbstractQueryParameter = "Query Parameter";
            public const string Variables_JSInputParameter = Variables_SyntheticInputParameter;
            /// <summary>
            /// Variables_JSOutputParameter is a literal, not an alias of
            /// Variables_GenericOutputParameter, even though both read "Output Parameter".
            /// </summary>
            public const string Variables_JSOutputParameter = "Output Parameter";
            /// <summary>
            /// Site property, session variable and client variable each have a distinct spaced name
            /// with no reference alias in this class.
            /// </summary>
            public const string Variables_SiteProperty = "Site Property";
            public const string Variables_SessionVariable = "Session Variable";
            public const string Variables_ClientVariable = "Client Variable";
            // Not defining GenericVariableParameter because it is the same for ServerAction and ClientAction
            public const string Variables_GenericInputParameter = "Input Parameter";
            /// <summary>
            /// This and the next two constants alias Variables_GenericInputParameter. A change
            /// there reaches the reference, web reference and custom action input names together,
            /// while the other "Input Parameter" literals in this region do not follow.
            /// </summary>
            public const string Variables_ReferenceGenericInputParameter = Variables_GenericInputParameter;
            public const string Variables_WebReferenceGenericInputParameter = Variables_GenericInputParameter;
            public const string Variables_CustomActionInput = Variables_GenericInputParameter;
            /// <summary>
            /// Outputs follow the same pattern. The three following names alias
            /// Variables_GenericOutputParameter, while the activity, process, serializable, script
            /// task and JS output names repeat "Output Parameter" independently.
            /// </summary>
            public const string Variables_GenericOutputParameter = "Output Parameter";
            public const string Variables_ReferenceGenericOutputParameter = Variables_GenericOutputParameter;
            public const string Variables_WebReferenceGenericOutputParameter = Variables_GenericOutputParameter;
            public const string Variables_CustomActionOutput = Variables_GenericOutputParameter;
            /// <summary>
            /// The serializable input pair is linked by alias, so
            /// Variables_ReferenceSerializableInputParameter follows this value.
            /// </summary>
            public const string Variables_SerializableInputParameter="Input Parameter";
            public const string Variables_ReferenceSerializableInputParameter=Variables_SerializableInputParameter;
            /// <summary>
            /// URL-serializable and constant-DB inputs keep identifier-style abstract names and
            /// spaced concrete names, with no reference variants here.
            /// </summary>
            public const string Variables_AbstractURLSerializableInputParameter="AbstractURLSerializableInputParameter";
            public const string Variables_URLSerializableInputParameter="Input Parameter";
            public const string Variables_AbstractConstantDBInputParameter="AbstractConstantDBInputParameter";
            public const string Variables_ConstantDBInputParameter="Input Parameter";
            /// <summary>
            /// All three activity output names, the abstract one included, are separate "Output
            /// Parameter" literals. Nothing ties them together, so renaming one leaves the rest
            /// unchanged.
            /// </summary>
            public const string Variables_AbstractActivityOutput="Output Parameter";
            public const string Variables_ActivityOutput="Output Parameter";
            public const string Variables_ReferenceActivityOutput="Output Parameter";
            /// <summary>
            /// Process inputs and outputs keep identifier-style abstract names. Their concrete and
            /// reference variants repeat the parameter literal instead of aliasing each other.
            /// </summary>
            public const string Variables_AbstractProcessInput="AbstractProcessInput";
            public const string Variables_ProcessInput="Input Parameter";
            public const string Variables_ReferenceProcessInput="Input Parameter";
            public const string Variables_AbstractProcessOutput="AbstractProcessOutput";
            public const string Variables_ProcessOutput="Output Parameter";
            public const string Variables_ReferenceProcessOutput="Output Parameter";
            /// <summary>
            /// As with activity outputs, the abstract serializable output name is a spaced literal
            /// rather than identifier text. The concrete and reference names beside it are copies,
            /// not aliases.
            /// </summary>
            public const string Variables_AbstractSerializableOutputParameter="Output Parameter";
            public const string Variables_SerializableOutputParameter="Output Parameter";
            public const string Variables_ReferenceSerializableOutputParameter="Output Parameter";
            /// <summary>
            /// The only constant in this class with the value "Local Variable".
            /// </summary>
            public const string Variables_LocalVariable = "Local Variable";

            // Query Debugging variables
            public const string Variables_SimpleQueryParameter = "Query Parameter";
            /// <summary>
            /// Simple and advanced query parameters share "Query Parameter", so telling them apart
            /// needs something other than this string.
            /// </summary>
            public const string Variables_AdvancedQueryParameter = "Query Parameter";

            // Static Datasets DebugVariables
            // eventually these names will have other meanings when the fields parameter is no longer implicit so, 
            // don't have in mind that these parameters will always be implicit.
            public const string DataSetImplicitParameter = "Implicit Parameter";
            #endregion

            #region Attribute
            // Attribute type DisplayNames are simple 'Attribute'
            // For simple types name, they end there but if the attribute is an object type, we follow the type name 
            // with a 'dot' (e.g. 'Employee.' in a Employee_Name attribute of a custom entity record).
            // Attributes (metadata)
            public const string AbstractAttribute="AbstractAttribute";
            /// <summary>
            /// Of the entity attribute kinds, the meta variant has its own spaced name. Custom and
            /// reference entity attributes alias EntityAttribute and so share "Entity Attribute".
            /// </summary>
            public const string AbstractEntityAttribute="AbstractEntityAttribute";
            public const string EntityAttribute="Entity Attribute";
            public const string MetaEntityAttribute="Meta Entity Attribute";
            public const string CustomEntityAttribute=EntityAttribute;
            public const string ReferenceEntityAttribute=EntityAttribute;
            public const string AbstractStructureAttribute="AbstractStructureAttribute";
            /// <summary>
            /// SystemActionStructureAttribute holds "Structure Attribute" as its own literal, the
            /// same text as StructureAttribute but not linked to it. The web reference, custom and
            /// reference structure attributes alias StructureAttribute instead.
            /// </summary>
            public const string SystemActionStructureAttribute="Structure Attribute";
            public const string AbstractReferenceableStructureAttribute="AbstractReferenceableStructureAttribute";
            public const string StructureAttribute="Structure Attribute";
            public const string WebReferenceStructureAttribute=StructureAttribute;
            public const string CustomStructureAttribute=StructureAttribute;
            public const string ReferenceStructureAttribute=StructureAttribute;
            #endregion

            #region Records
            // Records
            // Anonymous Record
            public const string AbstractRecord="AbstractRecord";
            public const string AbstractNamedRecord="AbstractNamedRecord";
            /// <summary>
            /// Record-like names reuse short words. AnonymousStructure, StaticRecord,
            /// RecordLiteralExpression and BasicTypes_UnknownRecord all hold "Record", and
            /// AnonymousStructureAttribute, AttributeReference and RecordLiteralField all hold
            /// "Attribute", each as a separate literal.
            /// </summary>
            public const string AnonymousStructure="Record";
            public const string AnonymousStructureAttribute="Attribute";

            // Entity Record
            public const string EntityRecord = "Entity Record";
            #endregion

            #region Entities
            // Entities
            // Abstract
            public const string AbstractEntity="AbstractEntity";
            public const string AbstractReferenceableEntity="AbstractReferenceableEntity";
            public const string AbstractCoreEntity="AbstractCoreEntity";
            /// <summary>
            /// CustomEntity supplies "Entity", and Entity, SyntheticEntity and ReferenceEntity are
            /// declared from it. Nodes_DiagramEntity in the entity diagram region holds "Entity" as
            /// an unlinked literal, and MetaEntity stays distinct as "Meta Entity".
            /// </summary>
            public const string CustomEntity="Entity";
            public const string Entity=CustomEntity;
            public const string SyntheticEntity=CustomEntity;
            public const string MetaEntity="Meta Entity";
            public const string ReferenceEntity=CustomEntity;

            // Abstract constant entities
            public const string AbstractPredefinedRecord="AbstractPredefinedRecord";
            /// <summary>
            /// These abstract record kinds keep identifier-style names that no other constant
            /// shares.
            /// </summary>
            public const string AbstractStaticRecord="AbstractStaticRecord";
            public const string AbstractSampleRecord="AbstractSampleRecord";
            public const string AbstractReferenceableStaticRecord="AbstractReferenceableStaticRecord";

            // Constant entities
            public const string StaticRecord="Record";
            /// <summary>
            /// Custom, meta and reference static records alias StaticRecord, so all four read
            /// "Record".
            /// </summary>
            public const string CustomStaticRecord=StaticRecord;
            public const string MetaStaticRecord=StaticRecord;
            public const string ReferenceStaticRecord=StaticRecord;
            /// <summary>
            /// The sample record's value is "Example Record" and does not contain the word
            /// "Sample". Its reference variant aliases it.
            /// </summary>
            public const string SampleRecord="Example Record";
            public const string ReferenceSampleRecord=SampleRecord;

            // Miscellaneous
            public const string EventFilter = "EventFilter";
            #endregion

            #region Record values
            // Abstract
            public const string AbstractAttributeValue="AbstractAttributeValue";
            public const string AbstractStaticRecordAttributeValue="AbstractStaticRecordAttributeValue";
            public const string AbstractSampleRecordAttributeValue="AbstractSampleRecordAttributeValue";

            // Constant
            public const string StaticRecordAttributeValue="StaticRecordAttributeValue";
            /// <summary>
            /// Unlike the record names, each attribute-value constant here is its own
            /// identifier-style literal. No two of them share a value, even where the record kinds
            /// they pair with do.
            /// </summary>
            public const string CustomStaticRecordAttributeValue= "CustomStaticRecordAttributeValue";
            public const string MetaStaticRecordAttributeValue="MetaStaticRecordAttributeValue";
            public const string ReferenceStaticRecordAttributeValue="ReferenceStaticRecordAttributeValue";
            public const string SampleRecordAttributeValue="SampleRecordAttributeValue";
            public const string ReferenceSampleRecordAttributeValue="ReferenceSampleRecordAttributeValue";
            #endregion

            #region Views
            // Views
            // Abstract
            public const string AbstractDatabaseView="AbstractDatabaseView";
            public const string AbstractReferenceableDatabaseView="AbstractReferenceableDatabaseView";

            // Constant
            public const string DataSetView="View";
            /// <summary>
            /// ReferenceDatabaseView keeps identifier text and so differs from DataSetView's
            /// "View". This is unlike most reference names, which alias their concrete counterpart.
            /// </summary>
            public const string ReferenceDatabaseView="ReferenceDatabaseView";
            #endregion

            #region Structure
            // Abstract
            public const string AbstractStructure="AbstractStructure";
            /// <summary>
            /// SystemStructure holds identifier text. SystemActionStructure holds "Structure" as a
            /// literal equal to Structure but not linked with it, while the web reference, custom
            /// and reference structures alias Structure.
            /// </summary>
            public const string SystemStructure="SystemStructure";
            public const string SystemActionStructure="Structure";
            public const string AbstractReferenceableStructure="AbstractReferenceableStructure";
            public const string Structure="Structure";
            public const string WebReferenceStructure=Structure;
            public const string CustomStructure=Structure;
            public const string ReferenceStructure=Structure;
            #endregion

            #region Entity indexes and index attributes
            // Entity indexes

            // Abstract
            public const string AbstractEntityIndex="AbstractEntityIndex";
            /// <summary>
            /// Entity index and index attribute names each have one reference alias. The index
            /// value is the single word "Index".
            /// </summary>
            public const string EntityIndex="Index";
            public const string ReferenceEntityIndex=EntityIndex;

            // Entity index attributes
            public const string AbstractEntityIndexAttribute="AbstractEntityIndexAttribute";
            public const string EntityIndexAttribute="Entity Index Attribute";
            public const string ReferenceEntityIndexAttribute=EntityIndexAttribute;
            #endregion

            #region Extension Content
            // Contents external to eSpace
            public const string ReferenceExtensionContent = "Extension Content";
            #endregion

            #region Web Reference ("Web Service" in UI)

            // The Reference display name shouldn't be used as a reference element, because web/soap references
            // were migrated to somewhere else.
            public const string Reference = "Reference";

            /// <summary>
            /// This value begins with the full text of WebService, "SOAP Web Service", so
            /// StartsWith("SOAP Web Service") matches both. Only an exact comparison separates
            /// them.
            /// </summary>
            public const string WebReference="SOAP Web Service (Deprecated)";
            /// <summary>
            /// The web reference import, schema and external data names are identifier-style and
            /// unique in the class.
            /// </summary>
            public const string AbstractWebReferenceExternalData="AbstractWebReferenceExternalData";
            public const string WebReferenceImport="WebReferenceImport";
            public const string WebReferenceExternalSchema="WebReferenceExternalSchema";
            public const string WebService="SOAP Web Service";
            #endregion

            #region Custom Extended Properties
            /// <summary>
            /// Custom property names keep identifier text. ReferenceCustomProperty is a literal
            /// rather than an alias, so the two differ.
            /// </summary>
            public const string CustomProperty = "CustomProperty";
            public const string ReferenceCustomProperty = "ReferenceCustomProperty";
            #endregion

            /// <summary>
            /// Client, service and action are single words. CustomAction's "Action" equals the
            /// value of Flows_AbstractCustomActionFlow and Flows_CustomActionFlow, but only
            /// Flows_CustomActionFlow is linked, and it is linked to the flow constant, not to
            /// CustomAction.
            /// </summary>
            public const string CustomClient="Client";
            public const string CustomService="Service";
            public const string CustomAction="Action";

            public const string Timer="Timer";

            #region Authorization model
            // Authorization model
            public const string AbstractRole = "AbstractRole";
            /// <summary>
            /// Role, SystemRole and ReferenceRole resolve to one value through aliases, so a role
            /// name string carries no system or reference distinction.
            /// </summary>
            public const string Role = "Role";
            public const string SystemRole = Role;
            public const string ReferenceRole = Role;
            #endregion

            /// <summary>
            /// Sentinel names keep identifier text and differ from each other.
            /// </summary>
            public const string ESpaceSentinel = "ESpaceSentinel";
            public const string ReferenceSentinel = "ReferenceSentinel";

            /// <summary>
            /// The parentheses are part of the value, so a comparison with "Previous Screen" will
            /// not match.
            /// </summary>
            public const string PreviousScreen = "(Previous Screen)";

            #region Exceptions
            public const string AbstractException = "AbstractException";

            /// <summary>
            /// Here the abstract name holds the plain word "Exception" and the concrete
            /// SystemException holds identifier text, the reverse of the usual pattern.
            /// UserRaisableSystemException aliases SystemException.
            /// </summary>
            public const string AbstractSystemException = "Exception";
            public const string SystemException = "SystemException";
            public const string UserRaisableSystemException = SystemException;
            /// <summary>
            /// User and role exceptions have distinct spaced names and no aliases.
            /// </summary>
            public const string UserException = "User Exception";
            public const string RoleException = "Role Exception";
            #endregion

            #region Queries

            #region Old
            /// <summary>
            /// Among the query record names, the simple one is spaced, while the abstract and
            /// advanced ones keep identifier text.
            /// </summary>
            public const string AbstractQueryRecord = "AbstractQueryRecord";
            public const string SimpleQueryRecord = "Query Entity";
            public const string AdvancedQueryRecord = "AdvancedQueryRecord";

            /// <summary>
            /// Query condition and order-by names are unique literals, some spaced and some
            /// identifier-style.
            /// </summary>
            public const string QueryCondition = "Query Condition";

            public const string AbstractQueryOrderItem = "AbstractQueryOrderItem";
            public const string QueryOrderByAttribute = "Query Order By Attribute";
            public const string QueryOrderByParameter = "Query Order By Parameter";
            #endregion

            #region Dataset
            /// <summary>
            /// AbstractDataTable and DataTable both keep identifier text.
            /// </summary>
            public const string AbstractDataTable = "AbstractDataTable";
            public const string DataTable = "DataTable";

            // Dataset Attribute, like records and records lists, shall not be displayed (why would someone do that, anyway?)
            public const string AttributeReference = "Attribute";

            // Dataset operations
            public const string AbstractTableOperation = "AbstractTableOperation";

            //Entries in DataTableCombo
            public const string DataSetOperations_AddSource = "Data Source";
            /// <summary>
            /// DataSetOperations_AddSource above and DataSource below both hold "Data Source" as
            /// independent literals. A combo entry and a data source therefore share one value
            /// without being linked.
            /// </summary>
            public const string DataSetOperations_CombineSources = "Combine Sources";
            public const string DataSetOperations_GroupBy = "Group By";

            // Abstract
            // Constant
            public const string DataSource = "Data Source";
            /// <summary>
            /// Join condition and filter use short words. The attribute kinds keep the word
            /// "Attribute" in their value, which separates them from the plain "Attribute" of
            /// AttributeReference.
            /// </summary>
            public const string JoinCondition = "Join";
            public const string Filter = "Filter";
            public const string AttributeSort = "Order By Attribute";
            public const string CalculatedAttribute = "Calculated Attribute";
            public const string GroupByAttribute = "Group By Attribute";
            public const string AggregateAttribute = "Aggregate Attribute";
            public const string DetailsAttribute = "Details Attribute";
            #endregion
            #endregion

            #region Resources
            // Web Resources
            public const string AbstractImage="AbstractImage";
            // The constant image
            public const string Image="Image";
            /// <summary>
            /// ReferenceImage aliases Image. LocalizedImage and Resource below follow the same
            /// alias pattern for their reference variants.
            /// </summary>
            public const string ReferenceImage = Image;
            /// <summary>
            /// Locale is a single word that no other constant shares.
            /// </summary>
            public const string Locale = "Locale";

            public const string AbstractLocalizedImage="AbstractLocalizedImage";
            public const string LocalizedImage="Localized Image";
            public const string ReferenceLocalizedImage = LocalizedImage;

            public const string AbstractResource="AbstractResource";
            public const string Resource="Resource";
            public const string ReferenceResource = Resource;

            /// <summary>
            /// The alias direction is reversed here: the concrete and reference script dependencies
            /// are declared from the abstract name, so all three read "Required Script".
            /// </summary>
            public const string AbstractScriptDependency="Required Script";
            public const string ScriptDependency = AbstractScriptDependency;
            public const string ReferenceScriptDependency = AbstractScriptDependency;

            /// <summary>
            /// The script group returns to the usual shape, with an identifier-style abstract name
            /// and a reference name aliased to the concrete one.
            /// </summary>
            public const string AbstractScript="AbstractScript";
            public const string Script = "Script";
            public const string ReferenceScript = Script;
            #endregion
            
            /// <summary>
            /// SMSPattern is spaced, while SMSPatternToken keeps identifier text.
            /// </summary>
            public const string SMSPattern = "SMS Pattern";
            public const string SMSPatternToken = "SMSPatternToken";

            #region Flows

            // Abstract
            public const string AbstractFlow="AbstractFlow";
            public const string Flows_AbstractFlowWithScope="AbstractFlowWithScope";

            #region Server flows
            // Web flows
            // Abstract flows
            public const string Flows_AbstractActionFlow="AbstractActionFlow";
            public const string Flows_AbstractScreenFlow="AbstractScreenFlow";

                /// <summary>
                /// Indentation in this class varies but has no effect. Every constant is a direct
                /// member of DisplayNames however far it is indented.
                /// </summary>
                public const string Flows_AbstractServerScreenFlow="AbstractServerScreenFlow";
                public const string Flows_AbstractContentNodeActionFlow="AbstractContentNodeActionFlow";

            public const string Flows_AbstractStandaloneActionFlow = "AbstractStandaloneActionFlow";
            public const string Flows_AbstractPreparationFlow="AbstractPreparationFlow";
            /// <summary>
            /// Flows_OnSubmitAction is a concrete name placed among abstract flow names, and its
            /// value "On Submit" drops the word "Action".
            /// </summary>
            public const string Flows_OnSubmitAction="On Submit";
            public const string Flows_AbstractScreenActionFlow="AbstractScreenActionFlow";
            public const string Flows_AbstractExceptionHandlingFlow="AbstractExceptionHandlingFlow";

            // SMS flows
            public const string Flows_AbstractSMSPreparationFlow="AbstractSMSPreparationFlow";
            public const string Flows_AbstractServerExceptionHandlingFlow="AbstractServerExceptionHandlingFlow";

            // Constant flows
            public const string Flows_ServerFlowExceptionHandlingFlow="On Exception Action";

            /// <summary>
            /// The SMS preparation pair is linked by alias, while the email, web and script task
            /// preparations each hold "Preparation" as a separate literal. Five constants share the
            /// text, and only two of them are linked.
            /// </summary>
            public const string Flows_NonQueueSMSPreparation="Preparation";
            public const string Flows_QueueSMSPreparation=Flows_NonQueueSMSPreparation;

            public const string Flows_AbstractScreenPreparationFlow="AbstractScreenPreparationFlow";
            public const string Flows_EmailPreparation="Preparation";
            public const string Flows_WebPreparation="Preparation";
            /// <summary>
            /// Web and SMS screen actions both hold "Screen Action" as separate literals.
            /// </summary>
            public const string Flows_WebScreenAction="Screen Action";
            public const string Flows_SMSScreenAction="Screen Action";

                public const string Flows_AbstractUserAction="AbstractUserAction";
            /// <summary>
            /// Flows_UserAction holds "Server Action", the same text as ReferenceAction in the
            /// reference actions region, yet the two are unlinked literals.
            /// </summary>
            public const string Flows_UserAction="Server Action";
            public const string Flows_WebServiceMethod="Web Service Method";

            /// <summary>
            /// Flows_ServiceAPIMethod and ReferenceServiceAPIMethod are both declared from this
            /// abstract name, so all three read "Service Action".
            /// </summary>
            public const string Flows_AbstractServiceAPIMethod="Service Action";
            public const string Flows_ServiceAPIMethod=Flows_AbstractServiceAPIMethod;

            /// <summary>
            /// Flows_CustomActionFlow aliases this abstract name, so the concrete custom action
            /// flow and its abstract base share "Action".
            /// </summary>
            public const string Flows_AbstractCustomActionFlow = "Action";
            public const string Flows_CustomActionFlow=Flows_AbstractCustomActionFlow;

            // This flow is used in Extensions to be called from Client Actions. Will be RETIRED once the new type system works fully.
            public const string Flows_CustomCallbackFlow = "Callback";

            /// <summary>
            /// ReferenceWebFlow and NewRuntime_ReferenceWebFlow alias this constant, while
            /// NRFlows_WebFlow repeats "UI Flow" as its own literal. Editing Flows_WebFlow would
            /// change the new runtime reference name but not NRFlows_WebFlow.
            /// </summary>
            public const string Flows_WebFlow="UI Flow";

            public const string Flows_SMSFlow="SMS Flow";

            /// <summary>
            /// ReferenceProcess aliases Flows_Process, so both read "Process".
            /// </summary>
            public const string Flows_Process="Process";
            public const string Flows_AbstractProcessCallback="AbstractProcessCallback";
            /// <summary>
            /// Process-level callbacks use "On Process Start" and "On Activity ..." phrases, while
            /// the activity callbacks further down use the shorter "On Open", "On Ready" and so on.
            /// Flows_OnReady's text also equals NREvents_OnReady.
            /// </summary>
            public const string Flows_OnProcessStart="On Process Start";
            public const string Flows_OnActivityOpen="On Activity Open";
            public const string Flows_OnActivityReady="On Activity Ready";
            public const string Flows_OnActivityStart="On Activity Start";
            public const string Flows_OnActivityClose="On Activity Close";
            public const string Flows_OnActivitySkip="On Activity Skip";
            public const string Flows_AbstractActivityAction="AbstractActivityAction";
            public const string Flows_AbstractActivityCallback="AbstractActivityCallback";
            public const string Flows_OnOpen="On Open";
            public const string Flows_OnReady="On Ready";
            public const string Flows_OnStart="On Start";
            public const string Flows_OnClose="On Close";
            public const string Flows_OnSkip="On Skip";
            public const string Flows_AbstractActivityNodeAction="AbstractActivityNodeAction";
            /// <summary>
            /// Flows_Decision and ProcessNodes_Decision both hold "Decision" as separate literals.
            /// Flows_Activity's "Activity" differs from ProcessNodes_Activity's "Automatic
            /// Activity".
            /// </summary>
            public const string Flows_Activity="Activity";
            public const string Flows_Decision="Decision";
            
            public const string Flows_AbstractSystemAction="AbstractSystemAction";
                public const string Flows_AbstractSystemServerAction="AbstractSystemServerAction";
            #endregion

            #region Native mobile flows and actions
            public const string NRFlows_AbstractClientActionFlow = "AbstractClientActionFlow";
            /// <summary>
            /// The abstract and concrete client screen action flows alias this constant, so three
            /// names read "Client Action". ReferenceClientAction holds the same text as an unlinked
            /// literal.
            /// </summary>
            public const string NRFlows_ClientActionFlow = "Client Action";
            public const string NRFlows_AbstractClientScreenActionFlow = NRFlows_ClientActionFlow;
            public const string NRFlows_ClientScreenActionFlow = NRFlows_ClientActionFlow;

            public const string NRFlows_AbstractServerScreenActionFlow = "AbstractServerScreenActionFlow";
            /// <summary>
            /// The data screen action is the only constant here with the text "Data Action".
            /// </summary>
            public const string NRFlows_DataScreenActionFlow = "Data Action";

            public const string NRFlows_AbstractClientExceptionHandlingFlow = "AbstractClientExceptionHandlingFlow";
            /// <summary>
            /// Holds "On Exception Action", which Flows_ServerFlowExceptionHandlingFlow and
            /// AbstractReferenceFlowExceptionHandlingFlow also hold as independent literals.
            /// ReferenceFlowExceptionHandlingFlow holds the shorter "On Exception".
            /// </summary>
            public const string NRFlows_FlowExceptionHandlingFlow = "On Exception Action";

            public const string NRFlows_WebFlow = "UI Flow";

            public const string NRFlows_AbstractSystemClientAction = "AbstractSystemClientAction";
            #endregion

            #region Flow referenced elements
            // Flows
            public const string ReferenceProcess=Flows_Process;

            public const string ReferenceWebFlow=Flows_WebFlow;
            #endregion
            #endregion

            #region System Actions
            // System Actions
            // We're removing the System Actions domain
            // (so that we can change an action's signature without changing its domain key).
            public const string SystemActions_OnDeliveryReport="On Delivery Report";
            /// <summary>
            /// System action and system client action names are each unique spaced phrases with no
            /// aliases.
            /// </summary>
            public const string SystemActions_OnSessionStart="On Session Start";
            public const string SystemActions_OnBeginWebRequest="On Begin Web Request";

            public const string SystemActions_OnMobileOriginatedMessage="On Mobile Originated Message";
            public const string SystemActions_OnMobileTerminatedMessage="On Mobile Terminated Message";

            public const string SystemClientActions_OnApplicationReady="On Application Ready";
            public const string SystemClientActions_OnApplicationResume="On Application Resume";
            #endregion
            
            #region Action Signature
            // Action Signature

            // Abstract
            public const string AbstractActionSignature="AbstractActionSignature";
            public const string AbstractElementActionSignature="AbstractElementActionSignature";

            #region Role Actions
            public const string AbstractRoleAction="AbstractRoleAction";
            /// <summary>
            /// Role action names each read as a verb followed by "Role", and none shares a value
            /// with another constant.
            /// </summary>
            public const string RoleActions_RevokeRole="Revoke Role";
            public const string RoleActions_GrantRole="Grant Role";
            public const string RoleActions_CheckRole="Check Role";
            #endregion

            #region Timer Action
            public const string AbstractTimerAction="AbstractTimerAction";
            public const string TimerActions_WakeTimer="Wake Timer";
            #endregion

            #region Database Entity Action
            public const string AbstractEntityAction="AbstractEntityAction";
            public const string EntityActions_AbstractCreateEntity="AbstractCreateEntity";
            /// <summary>
            /// Each entity action value contains the word "Entity".
            /// EntityActions_GetEntityForUpdate reads "Get Entity For Update", which starts with
            /// the text of EntityActions_GetEntity, so a StartsWith("Get Entity") check matches
            /// both.
            /// </summary>
            public const string EntityActions_CreateEntity="Create Entity";
            public const string EntityActions_CreateOrUpdateEntity="Create Or Update Entity";
            /// <summary>
            /// The identifier says All, but the value reads "Create Or Update Some Entity", so code
            /// matching on the value must use the word "Some".
            /// </summary>
            public const string EntityActions_CreateOrUpdateAllEntity="Create Or Update Some Entity";
            public const string EntityActions_UpdateEntity="Update Entity";
            public const string EntityActions_GetEntity="Get Entity";
            public const string EntityActions_GetEntityForUpdate="Get Entity For Update";
            public const string EntityActions_DeleteEntity="Delete Entity";
            public const string EntityActions_DeleteAllEntity="Delete All Entity";
            #endregion

            #region Process Action
            public const string AbstractProcessAction="AbstractProcessAction";
            public const string ProcessActions_LaunchProcess="Launch Process";
            #endregion

            #region Activity Element Action
            public const string AbstractActivityElementAction="AbstractActivityElementAction";
            public const string ActivityElementActions_StartActivity="Start Activity";
            public const string ActivityElementActions_CloseActivity="Close Activity";
            #endregion

            #region Reference Actions
            public const string AbstractReferenceAction="AbstractReferenceAction";
            /// <summary>
            /// ReferenceServiceAPIMethod and WebReferenceMethod alias constants from the flows
            /// region, so they read "Service Action" and "Web Service Method".
            /// </summary>
            public const string ReferenceServiceAPIMethod=Flows_AbstractServiceAPIMethod;
                public const string AbstractReferenceServerAction="AbstractReferenceServerAction";
            /// <summary>
            /// ReferenceAction and ReferenceClientAction are literals equal to Flows_UserAction and
            /// NRFlows_ClientActionFlow but not linked to them.
            /// </summary>
            public const string ReferenceAction="Server Action";
                public const string AbstractReferenceClientAction = "AbstractReferenceClientAction";
            public const string ReferenceClientAction = "Client Action";
            public const string WebReferenceMethod=Flows_WebServiceMethod;
            #endregion

            #endregion

            #region Expression

            // Abstract
            public const string AbstractExpression="AbstractExpression";

            /// <summary>
            /// Parsed and not-parsed expression names keep identifier text. The SQL variants below
            /// do the same, but use "NotFullyParsed" rather than "NotParsed".
            /// </summary>
            public const string ParsedExpression="ParsedExpression";
            public const string NotParsedExpression="NotParsedExpression";

            // Abstract
            public const string AbstractObjectExpression="AbstractObjectExpression";
            /// <summary>
            /// Literal expressions reuse short words. "Record" and "List" also belong to record and
            /// type names elsewhere, and "Attribute" to AnonymousStructureAttribute, so these
            /// values are not unique.
            /// </summary>
            public const string RecordLiteralExpression="Record";
            public const string RecordLiteralField="Attribute";
            public const string ListLiteralExpression="List";
            public const string ListLiteralItem="Element";

            // Reference
            public const string ReferenceExpression="ReferenceExpression";

            public const string AbstractSQLExpression="AbstractSQLExpression";

            public const string ParsedSQLExpression="ParsedSQLExpression";
            public const string NotFullyParsedSQLExpression="NotFullyParsedSQLExpression";

            public const string JavascriptExpression="JavascriptExpression";
            public const string AbstractLightweightExpression="AbstractLightweightExpression";
            public const string LightweightExpression="LightweightExpression";
            #endregion

            #region Event handling argument
            // Abstract
            public const string Assignment="Assignment";
            /// <summary>
            /// ReferenceParameterArgument is declared from Argument, while ReferenceArgument keeps
            /// its own identifier-style value.
            /// </summary>
            public const string Argument="Argument";
            public const string TypeConversion="TypeConversion";

            /// <summary>
            /// The attribute mapping trio keeps identifier text, each value unique.
            /// </summary>
            public const string AttributeMapping="AttributeMapping";
            public const string AttributeMappingTarget="AttributeMappingTarget";
            public const string AttributeMappingSource="AttributeMappingSource";

            public const string ReferenceArgument="ReferenceArgument";

            public const string ReferenceParameterArgument = Argument;
            #endregion

            #region Miscellaneous
            // Miscellaneous
            public const string CustomEventHandler="CustomEventHandler";
            #endregion

            #region Switch Conditions
            /// <summary>
            /// SwitchCondition reads "Condition", while Links_Condition reads "Connector", so the
            /// two do not share a value.
            /// </summary>
            public const string SwitchCondition = "Condition";
            #endregion

            #region Extended Property
            public const string AbstractExtendedProperty = "AbstractExtendedProperty";
            /// <summary>
            /// ReferenceExtendedProperty aliases ExtendedProperty. ExtendedEvent and Permission
            /// have no reference variant here.
            /// </summary>
            public const string ExtendedProperty = "Extended Property";
            public const string ReferenceExtendedProperty = ExtendedProperty;
            public const string ExtendedEvent = "Extended Event";
            public const string Permission = "Permission";
            #endregion

            #region Links
            // Links
            // Abstract
            public const string AbstractLink="AbstractLink";

            public const string ViewDataSourceDependency = "ViewDataSourceDependency";

            /// <summary>
            /// Links_Sequence supplies "Connector" to eight other link constants declared from it.
            /// Renaming it renames the navigation, named, comment, true, false, cycle, otherwise
            /// and condition links together. In this group only Links_AbstractSwitchLink keeps its
            /// own identifier-style value.
            /// </summary>
            public const string Links_Sequence="Connector";
            public const string Links_Navigation=Links_Sequence;
            public const string Links_Named=Links_Sequence;
            public const string Links_Comment=Links_Sequence;
            public const string Links_True=Links_Sequence;
            public const string Links_False=Links_Sequence;
            public const string Links_Cycle=Links_Sequence;
            public const string Links_AbstractSwitchLink="AbstractSwitchLink";
            public const string Links_Otherwise=Links_Sequence;
            public const string Links_Condition=Links_Sequence;
            #endregion

            #region Nodes
            // Node
            // Abstract
            public const string AbstractNode="AbstractNode";

            #region Control
            // Control
            // Abstract
            public const string Nodes_AbstractTerminalNode="AbstractTerminalNode";
            public const string Nodes_AbstractGoToDestinationNode="AbstractGoToDestinationNode";
            public const string Nodes_AbstractDestinationNode="AbstractDestinationNode";
            // Web Flow
            public const string Nodes_AbstractContentNode="AbstractContentNode";
            public const string Nodes_AbstractWebContentNode="AbstractWebContentNode";
            public const string Nodes_AbstractWebInteractiveContentNode="AbstractWebInteractiveContentNode";
            public const string Nodes_AbstractSMSContentNode="AbstractSMSContentNode";
                public const string Nodes_AbstractNonQueueSMSContentNode="AbstractNonQueueSMSContentNode";
            public const string Nodes_AbstractQueueSMSContentNode="AbstractQueueSMSContentNode";
            #endregion

            #region Database
            // Database
            // Abstract queries
            public const string Nodes_AbstractQuery="AbstractQuery";
            // Constant queries
            public const string Nodes_SimpleQuery="Query";
            /// <summary>
            /// The advanced query reads "SQL" and the simple query above reads "Query". Neither
            /// value contains the identifier's "Simple" or "Advanced".
            /// </summary>
            public const string Nodes_AdvancedQuery="SQL";

            // Dataset
            public const string Nodes_AbstractDataSet="Aggregate";
            // The constant dataset name
            public const string Nodes_DataSet="Aggregate";

            /// <summary>
            /// Nodes_AbstractDataSet and Nodes_DataSet above, and NRNodes_WebScreenDataSet in the
            /// new runtime region, all hold "Aggregate" as separate literals. This entity data set
            /// reads "Entity Data" instead.
            /// </summary>
            public const string Nodes_ViewEntityDataDataSet="Entity Data";
            #endregion

            // Web Flow
            public const string Nodes_ApplicationPhone="Application Phone";
            /// <summary>
            /// Entry and destination names spell out their SMS and go-to variants in full, so
            /// "Destination" and "SMS Destination" differ as strings.
            /// </summary>
            public const string Nodes_WebEntry="Entry";
            public const string Nodes_GoToWebDestination="Go To Destination";
            public const string Nodes_GoToSMSDestination="Go To SMS Destination";
            public const string Nodes_WebDestination="Destination";
            public const string Nodes_SMSDestination="SMS Destination";
            /// <summary>
            /// Nodes_Download and NRNodes_Download both read "Download" as unlinked literals.
            /// Nodes_WebExternalSite and NRNodes_WebExternalSite do the same with "External Site".
            /// </summary>
            public const string Nodes_Download="Download";
            public const string Nodes_WebExternalSite="External Site";

                #region Web Flow

            /// <summary>
            /// Nodes_Start shares "Start" with ProcessNodes_Start, and both Nodes_End and
            /// Nodes_UpdateScreen read "End", whereas ProcessNodes_End reads "Process End".
            /// </summary>
            public const string Nodes_Start="Start";
            public const string Nodes_End="End";
            public const string Nodes_Outcome="Decision Outcome";
            public const string Nodes_UpdateScreen="End";

            #region Web Flow - Logic
            // Abstract
            public const string Nodes_AbstractExecuteAction="AbstractExecuteAction";
            // Constant
            public const string Nodes_ExecuteAction="Run Server Action";
            /// <summary>
            /// Nodes_SendEmail, NRNodes_SendEmail and ProcessNodes_SendEmailActivity each hold
            /// "Send Email" independently.
            /// </summary>
            public const string Nodes_SendEmail="Send Email";
            public const string Nodes_AttachEmailContent="Attach File";
            public const string Nodes_If="If";
            /// <summary>
            /// A one-character value, "?", kept apart from Nodes_If. Joined to another text,
            /// "Valid" plus this constant gives "Valid?".
            /// </summary>
            public const string Nodes_If_suffix="?";
            public const string Nodes_Switch="Switch";
            public const string Nodes_ForEach="For Each";
            public const string Nodes_Assign="Assign";
            /// <summary>
            /// The value "Start iSMS" mixes case inside a word. Ordinal comparisons are
            /// case-sensitive, so "Start ISMS" does not match.
            /// </summary>
            public const string Nodes_QueueInteractiveSMS="Start iSMS";
            public const string Nodes_RaiseError="Raise Exception";
            public const string Nodes_ErrorHandler="Exception Handler";
            public const string Nodes_AjaxRefresh="Ajax Refresh";
            public const string Nodes_RefreshQuery="Refresh Data";
            /// <summary>
            /// The trailing space is part of the eight-character value, so concatenating it with
            /// "Orders" yields "Refresh Orders" with no separator needed. A trimmed copy of the
            /// constant would produce "RefreshOrders" instead.
            /// </summary>
            public const string Nodes_RefreshQuery_prefix="Refresh ";
            public const string Nodes_RecordListToExcel="Record List To Excel";
            public const string Nodes_ExcelToRecordList="Excel To Record List";
            /// <summary>
            /// The two JSON names differ by "De" and by case. An ordinal Contains("Serialize")
            /// matches only "JSON Serialize", because "JSON Deserialize" has a lowercase s at that
            /// spot.
            /// </summary>
            public const string Nodes_JSONSerialize="JSON Serialize";
            public const string Nodes_JSONDeserialize="JSON Deserialize";
            /// <summary>
            /// Nodes_Comment, WebWidgets_Comment and TutorialWidgets_Comment each read "Comment" as
            /// separate literals, while Links_Comment reads "Connector".
            /// </summary>
            public const string Nodes_Comment="Comment";
            public const string Nodes_WaitForMessage="Wait for Message";
            #endregion

            #region Web Flow - Content
            // Abstract
            // Constant
            public const string Nodes_WebScreen="Web Screen";
            /// <summary>
            /// Nodes_EmailScreen and NRNodes_EmailScreen both read "Email", which also equals
            /// BasicTypes_Email, though none are linked.
            /// </summary>
            public const string Nodes_EmailScreen="Email";
            public const string Nodes_WebBlock="Web Block";
            /// <summary>
            /// Nodes_QueueSMS aliases Nodes_SMSScreen, so both read "Send Message". The bulk
            /// variant has its own phrase.
            /// </summary>
            public const string Nodes_SMSScreen="Send Message";
            public const string Nodes_InteractiveSMS="Interactive SMS";
            public const string Nodes_QueueSMS=Nodes_SMSScreen;
            public const string Nodes_QueueBulkSMS="Send Bulk Messages";
            #endregion
                #endregion

            #region New Runtime Web Flow
            /// <summary>
            /// Differs from Nodes_ExecuteAction's "Run Server Action" by one word only.
            /// </summary>
            public const string NRNodes_ExecuteClientAction = "Run Client Action";

            // Web Flow - Content
            public const string NRNodes_AbstractContentNode = "AbstractContentNode";

            /// <summary>
            /// Shares "JavaScript" with the JavaScript constant at the top of DisplayNames, with no
            /// link between them.
            /// </summary>
            public const string NRNodes_JavascriptNode = "JavaScript";

            public const string NRNodes_FeedbackMessage = "Message";

            public const string NRNodes_TriggerEvent = "Trigger Event";

            public const string NRNodes_AbstractWebContentNode = "AbstractWebContentNode";

            public const string NRNodes_AbstractWebInteractiveContentNode = "AbstractWebInteractiveContentNode";

            /// <summary>
            /// New runtime screens and blocks use the shorter "Screen" and "Block", which keeps
            /// them distinct from "Web Screen" and "Web Block" in the older node names.
            /// NewRuntime_ReferenceWebScreen and NewRuntime_ReferenceWebBlock hold the same short
            /// words as separate literals.
            /// </summary>
            public const string NRNodes_WebScreen = "Screen";
            public const string NRNodes_WebBlock = "Block";
            public const string NRNodes_EmailScreen = "Email";
            public const string NRNodes_SendEmail = "Send Email";
            public const string NRNodes_WebExternalSite = "External Site";

            #region NR - Databse
            // Database
            // Constant queries
            public const string NRNodes_WebScreenDataSet = "Aggregate";
            #endregion

            // Web Flow
            public const string NRNodes_Download = "Download";
            #endregion

            /// <summary>
            /// Keeps identifier text, unlike the spaced Nodes_RecordListToExcel it sits near.
            /// </summary>
            public const string RecordListToExcelAttribute = "RecordListToExcelAttribute";

            #region Process
            public const string ProcessNodes_AbstractProcessActivity="AbstractProcessActivity";
            public const string ProcessNodes_AbstractNamedProcessActivity="AbstractNamedProcessActivity";
            public const string ProcessNodes_Start="Start";
            /// <summary>
            /// ProcessNodes_End adds "Process" to its value, while ProcessNodes_Start reads just
            /// "Start", like Nodes_Start.
            /// </summary>
            public const string ProcessNodes_End="Process End";
            /// <summary>
            /// The value "Automatic Activity" holds a word that does not appear in the identifier.
            /// </summary>
            public const string ProcessNodes_Activity="Automatic Activity";
            public const string ProcessNodes_Decision="Decision";
            public const string ProcessNodes_HumanActivity="Human Activity";
            public const string ProcessNodes_WaitActivity="Wait";
            public const string ProcessNodes_ExecuteProcess="Execute Process";
            public const string ProcessNodes_ConditionalStart="Conditional Start";
            public const string ProcessNodes_SendEmailActivity="Send Email";
            
            // Abstract reference activity
            public const string AbstractReferenceActivity="AbstractReferenceActivity";
            // Constant reference activity
            public const string ReferenceHumanActivity="Human Activity";
            /// <summary>
            /// The reference human activity, wait and conditional start names repeat the text of
            /// their process node counterparts as literals rather than aliasing them.
            /// </summary>
            public const string ReferenceWaitActivity="Wait";
            public const string ReferenceConditionalStart="Conditional Start";
            #endregion

            #region Flow Referenced Elements
            /// <summary>
            /// ReferenceWebScreen reads "Web Screen", equal to Nodes_WebScreen but unlinked.
            /// </summary>
            public const string ReferenceWebScreen="Web Screen";
            // There are separate constants for the Content Node Web Screen (NRNodes_WebScreen) 
            // and the Reference Web Screen so each can evolve independently.
            public const string NewRuntime_ReferenceWebScreen = "Screen";

            // AbstractReferenceFlowExceptionHandlingFlow used to be an Abstract only Flow, 
            // but it was incorrect, so it is a Reference name that no longer needs to be filtered.
            public const string AbstractReferenceFlowExceptionHandlingFlow="On Exception Action";
            /// <summary>
            /// The reference exception flow reads "On Exception", shorter than the abstract
            /// reference name's "On Exception Action". The new runtime variant keeps identifier
            /// text without the NewRuntime_ prefix.
            /// </summary>
            public const string ReferenceFlowExceptionHandlingFlow="On Exception";
            public const string NewRuntime_ReferenceFlowExceptionHandlingFlow = "ReferenceFlowExceptionHandlingFlow";

                public const string AbstractReferenceWebBlock="AbstractReferenceWebBlock";
            /// <summary>
            /// ReferenceWebBlock reads "Web Block", like Nodes_WebBlock,
            /// WebWidgets_WebBlockInstance and WebWidgets_EmailWebBlockInstance, while
            /// NewRuntime_ReferenceWebBlock reads "Block".
            /// </summary>
            public const string ReferenceWebBlock="Web Block";
            public const string NewRuntime_ReferenceWebBlock = "Block";
            #endregion
            #endregion

            #region Web Flow - Events
            // Abstract
            public const string AbstractBuiltinWebWidgetEvent="AbstractBuiltinWebWidgetEvent";
            // Submit Widget events
            public const string WebWidgetEvents_AbstractSubmitWidgetOnClickEvent="AbstractSubmitWidgetOnClickEvent";

            // Ajax Events (widget OnChange, OnClick and OnNotify)
            public const string WebWidgetEvents_AbstractAjaxEvent="AbstractAjaxEvent";
            public const string WebWidgetEvents_AbstractBuiltinAjaxEvent="AbstractBuiltinAjaxEvent";
            // ("On Change" is used in eSpaces like This Old CRM, and Expenses)
            public const string WebWidgetEvents_OnChange="On Change";
            /// <summary>
            /// Container, link, email link and button click events each hold "On Click" as separate
            /// literals, so the value does not reveal which widget the event belongs to.
            /// </summary>
            public const string WebWidgetEvents_ContainerOnClick="On Click";
                public const string WebWidgetEvents_OnNotify="On Notify";
            /// <summary>
            /// WebWidgets_EventHandler reads "On Event", while NRWebWidgetEvents_EventHandler in
            /// the new runtime region reads "Event".
            /// </summary>
            public const string WebWidgetEvents_EventHandler="On Event";
            // Link events
            public const string WebWidgetEvents_LinkOnClick="On Click";
            public const string WebWidgetEvents_EmailLinkOnClick="On Click";
            // Button events
            public const string WebWidgetEvents_ButtonOnClick="On Click";
            #endregion

            #region New Runtime Events
            public const string NREvents_AbstractClientSideEvent = "AbstractClientSideEvent";
            public const string NREvents_AbstractLifecycleEvent = "AbstractLifecycleEvent";
            /// <summary>
            /// New runtime lifecycle event names are spaced phrases. NREvents_OnReady matches
            /// Flows_OnReady's "On Ready" without being linked to it.
            /// </summary>
            public const string NREvents_OnAfterFetch = "On After Fetch";
            public const string NREvents_OnInitialize = "On Initialize";
            public const string NREvents_OnReady = "On Ready";
            public const string NREvents_OnRender = "On Render";
            public const string NREvents_OnParametersChanged = "On Parameters Changed";
            public const string NREvents_OnDestroy = "On Destroy";

            public const string NRWebWidgetEvents_EventHandler = "Event";
            #endregion

            #region Web Widgets
            // Abstract
            public const string AbstractWidget="AbstractWidget";
            public const string AbstractReferenceWidget="AbstractReferenceWidget";
            public const string AbstractNonReferenceWidget="AbstractNonReferenceWidget";
            public const string AbstractReferenceableWidget="AbstractReferenceableWidget";
            public const string AbstractWebWidget="AbstractWebWidget";
            public const string AbstractServerWebWidget="AbstractServerWebWidget";
            public const string AbstractNRWebWidget="AbstractNRWebWidget";
            // Constant widgets
            public const string WebWidgets_AbstractTopLevelWidget="AbstractTopLevelWidget";
            /// <summary>
            /// These keep identifier text identical to NRWebWidgets_CustomPlaceholderWidget and
            /// NRWebWidgets_CustomWidget, so web and new runtime widgets of these kinds share
            /// values.
            /// </summary>
            public const string WebWidgets_CustomPlaceholderWidget="CustomPlaceholderWidget";
            public const string WebWidgets_CustomWidget="CustomWidget";
            public const string WebWidgets_AbstractTopLevelWidgetWithParentEditRecord="AbstractTopLevelWidgetWithParentEditRecord";
            public const string WebWidgets_AbstractTopLevelWidgetWithParentEditRecordAndValidation="AbstractTopLevelWidgetWithParentEditRecordAndValidation";

            public const string WebWidgets_AbstractInput="AbstractInput";

            public const string WebWidgets_AbstractSubmitWidget="AbstractSubmitWidget";

                public const string WebWidgets_AbstractTable="AbstractTable";
                public const string WebWidgets_AbstractSingleRecordTable="AbstractSingleRecordTable";

            public const string WebWidgets_AbstractRow="AbstractRow";
                public const string WebWidgets_AbstractTableRecordsRow="AbstractTableRecordsRow";
                public const string WebWidgets_AbstractSingleRecordRow="AbstractSingleRecordRow";

            public const string WebWidgets_AbstractCell="AbstractCell";
            public const string WebWidgets_AbstractCellWithColumnSpan="AbstractCellWithColumnSpan";
                public const string WebWidgets_AbstractTableRecordsCell="AbstractTableRecordsCell";
            public const string WebWidgets_AbstractCellWithColumnAndRowSpan="AbstractCellWithColumnAndRowSpan";
                public const string WebWidgets_AbstractSingleRecordCell="AbstractSingleRecordCell";

            #region Container
            /// <summary>
            /// WebWidgets_Text holds "Text", as do BasicTypes_Text, NRWebWidgets_Text and
            /// TutorialWidgets_Text as separate literals. SMSWidgets_Text and
            /// WebWidgets_ReferenceText alias this constant.
            /// </summary>
            public const string WebWidgets_Text="Text";
            public const string WebWidgets_Comment="Comment";
            /// <summary>
            /// The abstract container supplies "Container" to WebWidgets_Container and
            /// WebWidgets_EmailContainer, and the retirement aliases at the end also lead back to
            /// it. Changing this value renames every web container name.
            /// </summary>
            public const string WebWidgets_AbstractContainer="Container";
            public const string WebWidgets_Container=WebWidgets_AbstractContainer;
            public const string WebWidgets_EmailContainer=WebWidgets_AbstractContainer;
            // Conditional
            public const string WebWidgets_InlineExpression="Expression";
            /// <summary>
            /// If and IfBranch are repeated as literals in the new runtime and tutorial widget
            /// groups, while the SMS widgets alias these web constants.
            /// </summary>
            public const string WebWidgets_If="If";
            public const string WebWidgets_IfBranch="IfBranch";
            // Data
            // Layout
            public const string WebWidgets_EditRecord="Edit Record";
            /// <summary>
            /// Edit record, show record and table records rows and cells reuse "Row" and "Cell",
            /// which WebWidgets_TableRow and WebWidgets_TableCell also hold. Only the header row
            /// has its own phrase.
            /// </summary>
            public const string WebWidgets_EditRecordRow="Row";
            public const string WebWidgets_EditRecordCell="Cell";
            public const string WebWidgets_ShowRecord="Show Record";
            public const string WebWidgets_ShowRecordRow="Row";
            public const string WebWidgets_ShowRecordCell="Cell";
            public const string WebWidgets_TableRecords="Table Records";
            public const string WebWidgets_TableRecordsHeaderRow="Header Row";
            public const string WebWidgets_TableRecordsDataRow="Row";
            public const string WebWidgets_TableRecordsHeaderCell="Cell";
            public const string WebWidgets_TableRecordsDataCell="Cell";
            public const string WebWidgets_ListRecords="List Records";

            public const string WebWidgets_Input="Input";
            public const string WebWidgets_InputPassword="Input Password";

            public const string WebWidgets_CheckBox="Check Box";
            public const string WebWidgets_RadioButton="Radio Button";
            public const string WebWidgets_ComboBox="Combo Box";
            public const string WebWidgets_ListBox="List Box";
            /// <summary>
            /// The file input widget reads "Upload", not a phrase containing "Input".
            /// </summary>
            public const string WebWidgets_InputFilename="Upload";

            public const string WebWidgets_Button="Button";
            public const string WebWidgets_Link="Link";
            /// <summary>
            /// The email link repeats "Link" as a literal rather than aliasing WebWidgets_Link.
            /// TutorialWidgets_Link also reads "Link".
            /// </summary>
            public const string WebWidgets_EmailLink="Link";
            /// <summary>
            /// Reads "Image", like the Image resource constant and TutorialWidgets_Image, each
            /// declared separately.
            /// </summary>
            public const string WebWidgets_Image="Image";
            #endregion

            #region Placeholder and widget tags
            /// <summary>
            /// The placeholder and placeholder content names are repeated as literals by the new
            /// runtime group below.
            /// </summary>
            public const string WebWidgets_Placeholder="Placeholder";
            public const string WebWidgets_PlaceholderArgument="Placeholder Content";
            public const string WebWidgets_AbstractWebBlockInstance="AbstractWebBlockInstance";
            public const string WebWidgets_EmailWebBlockInstance="Web Block";
            public const string WebWidgets_WebBlockInstance="Web Block";
            public const string WebWidgets_Table = "Table";
            public const string WebWidgets_TableRow = "Row";
            public const string WebWidgets_TableCell = "Cell";
            #endregion

            #region New Runtime Web Widgets
            /// <summary>
            /// New runtime widget names repeat the web widget literals, except
            /// NRWebWidgets_WebBlockInstance, which reads "Block" rather than "Web Block".
            /// </summary>
            public const string NRWebWidgets_AbstractTopLevelWidget = "AbstractTopLevelWidget";
            public const string NRWebWidgets_CustomPlaceholderWidget = "CustomPlaceholderWidget";
            public const string NRWebWidgets_Placeholder = "Placeholder";
            public const string NRWebWidgets_PlaceholderArgument = "Placeholder Content";
            public const string NRWebWidgets_CustomWidget = "CustomWidget";
            public const string NRWebWidgets_Text = "Text";
            public const string NRWebWidgets_WebBlockInstance = "Block";
            public const string NRWebWidgets_If = "If";
            public const string NRWebWidgets_IfBranch = "IfBranch";
            #endregion
            #endregion
            #region SMS Widgets
            public const string AbstractSMSWidget="AbstractSMSWidget";
            // Constant widgets
            public const string SMSWidgets_AbstractTopLevelWidget="AbstractTopLevelWidget";
            /// <summary>
            /// Apart from SMSWidgets_AbstractTopLevelWidget and SMSWidgets_Paragraph, the SMS
            /// widget names alias web widget constants and change whenever those names change. The
            /// top-level one is a literal equal to its web, new runtime and tutorial counterparts.
            /// </summary>
            public const string SMSWidgets_Text=WebWidgets_Text;
            public const string SMSWidgets_Paragraph="Paragraph";
            
            public const string SMSWidgets_InlineExpression=WebWidgets_InlineExpression;
            public const string SMSWidgets_If=WebWidgets_If;
            public const string SMSWidgets_IfBranch=WebWidgets_IfBranch;

            public const string SMSWidgets_ShowRecord=WebWidgets_ShowRecord;
            public const string SMSWidgets_ListRecords=WebWidgets_ListRecords;
            #endregion

            #region Miscellaneous (SECTION TO COLLECT NEW STUFF)
            /// <summary>
            /// The special list entry pair is linked by alias.
            /// </summary>
            public const string AbstractSpecialListEntry="AbstractSpecialListEntry";
            public const string SpecialListEntry="Special List Entry";
            public const string ReferenceSpecialListEntry=SpecialListEntry;

            #region Types

            /// <summary>
            /// The type abstractions keep unique identifier-style names. ListType's "List" is
            /// shared with BasicTypes_UnknownList, ListLiteralExpression and TutorialWidgets_List.
            /// </summary>
            public const string AbstractType="AbstractType";
            public const string AbstractSerializableType="AbstractSerializableType";
            public const string AbstractURLSerializableType="AbstractURLSerializableType";
            public const string AbstractDatabaseType="AbstractDatabaseType";
            public const string AbstractConstantDBType="AbstractConstantDBType";
            // Constant types
            public const string ListType="List";

            #region Basic Types
            // In the product these display names cannot be translated
            public const string BasicTypes_Text="Text";
            /// <summary>
            /// Basic type values put spaces where the identifier joins words, so
            /// BasicTypes_LongInteger reads "Long Integer" and BasicTypes_DateTime reads "Date
            /// Time". An ordinal Contains("Date") therefore matches both BasicTypes_Date and
            /// BasicTypes_DateTime.
            /// </summary>
            public const string BasicTypes_Integer="Integer";
            public const string BasicTypes_Decimal="Decimal";
            public const string BasicTypes_LongInteger="Long Integer";
            public const string BasicTypes_Boolean="Boolean";
            public const string BasicTypes_DateTime="Date Time";
            public const string BasicTypes_Date="Date";
            public const string BasicTypes_Time="Time";
            public const string BasicTypes_PhoneNumber="Phone Number";
            /// <summary>
            /// Reads "Email", the same text as Nodes_EmailScreen and NRNodes_EmailScreen.
            /// </summary>
            public const string BasicTypes_Email="Email";
            public const string BasicTypes_BinaryData="Binary Data";
            public const string BasicTypes_Object="Object";
            public const string BasicTypes_Currency="Currency";

            // Entity identifier
            public const string BasicTypes_LongIntegerEntityIdentifier="Long Integer Identifier";

            // Keep the type name "Integer Identifier", even though the DisplayName changed to "Integer Entity Identifier"
            public const string BasicTypes_EntityIdentifier="Integer Identifier";
            // Keep the type name "Text Identifier", even though the DisplayName changed to "Text Entity Identifier"
            public const string BasicTypes_TextEntityIdentifier="Text Identifier";

            /// <summary>
            /// Other constants also hold the unknown record and list values, such as
            /// RecordLiteralExpression and ListType. "Record List" starts with "Record", so a
            /// StartsWith("Record") test matches both.
            /// </summary>
            public const string BasicTypes_UnknownRecord = "Record";
            public const string BasicTypes_UnknownList = "List";
            public const string BasicTypes_UnknownRecordList = "Record List";
            #endregion

            #region Generic Types
            /// <summary>
            /// EntityIdentifierType keeps identifier text. The three identifier generic types below
            /// alias the basic identifier types, so GenericTypes_EntityIdentifierGenericType reads
            /// "Integer Identifier".
            /// </summary>
            public const string EntityIdentifierType="EntityIdentifierType";
            public const string AbstractGenericType="AbstractGenericType";
            /// <summary>
            /// The remaining generic types are spaced literals that all begin with "Generic".
            /// </summary>
            public const string GenericTypes_GenericType="Generic Type";
            public const string GenericTypes_RecordGenericType="Generic Record";
            public const string GenericTypes_RecordListGenericType="Generic Record List";
            public const string GenericTypes_LongIntegerEntityIdentifierGenericType=BasicTypes_LongIntegerEntityIdentifier;
            public const string GenericTypes_EntityIdentifierGenericType=BasicTypes_EntityIdentifier;
            public const string GenericTypes_TextEntityIdentifierGenericType=BasicTypes_TextEntityIdentifier;
            #endregion
            #endregion

            /// <summary>
            /// NoType reads "None" and AnyType reads "Any", and no other constant here uses either
            /// word.
            /// </summary>
            public const string NoType = "None";
            public const string AnyType = "Any";

            #region Entity Diagram
            /// <summary>
            /// The entity diagram names use spaced words. Nodes_DiagramEntity's "Entity" equals
            /// CustomEntity's value without being linked to it.
            /// </summary>
            public const string Flows_EntityDiagram = "Entity Diagram";

            public const string Nodes_DiagramEntity = "Entity";

            public const string Links_Relationship = "Relationship";
            #endregion
            #endregion

            #region SCRIPTING
            /// <summary>
            /// One more independent "Output Parameter" literal, separate from the generic output
            /// parameter aliases.
            /// </summary>
            public const string Variables_ScriptTaskOutputParameter = "Output Parameter";

            public const string ScriptFlows_AbstractScriptActionFlow = "AbstractScriptActionFlow";
            public const string ScriptFlows_UserScriptAction = "Script Action";
            public const string ScriptFlows_TaskPreparation = "Preparation";
            public const string ScriptFlows_AbstractTaskFlow = "AbstractTaskFlow";
            public const string ScriptFlows_AbstractTutorial = "AbstractTutorial";
            public const string ScriptFlows_TutorialBlock = "Tutorial Block";
            /// <summary>
            /// Tutorial, Tutorial Block and Contextual Tutorial all contain "Tutorial", as does
            /// Execute Tutorial Block below, so substring tests on that word match several kinds.
            /// </summary>
            public const string ScriptFlows_Tutorial = "Tutorial";
            public const string ScriptFlows_ContextualTutorial = "Contextual Tutorial";
            public const string ScriptFlows_AbstractTaskValidations = "AbstractTaskValidations";
            public const string ScriptFlows_TaskValidations = "Task Validations";

            public const string ScriptFlows_AppliesTo = "Applies To";

            public const string ScriptActionCallback = "ScriptActionCallback";

            public const string ScriptNodes_ExecuteScriptAction = "Execute Script Action";
            /// <summary>
            /// The alternate prefix adds a trailing space, making it nine characters against eight.
            /// Text that starts with "Validate " also starts with "Validate", but not the reverse.
            /// </summary>
            public const string ScriptNodes_Validate = "Validate";
            public const string ScriptNodes_Validate_alternatePrefix = "Validate ";

            public const string ScriptNodes_AbstractPointer = "AbstractPointer";
            public const string ScriptNodes_Pointer = "Pointer";
            /// <summary>
            /// The ampersand is a literal character of the value.
            /// </summary>
            public const string ScriptNodes_DragDropPointer = "Drag & Drop Pointer";
            public const string ScriptNodes_ClearPointers = "Clear Pointers";
            public const string ScriptNodes_Task = "Task";
            public const string ScriptNodes_ExecuteTutorialBlock = "Execute Tutorial Block";

            /// <summary>
            /// The value includes the hyphen in "Built-in".
            /// </summary>
            public const string BuiltinScriptAction = "Built-in Script Action";

            #region Tutorial Widgets
            public const string AbstractTutorialWidget = "AbstractTutorialWidget";

            #region Constant Widgets
            /// <summary>
            /// Shares "AbstractTopLevelWidget" with the web, SMS and new runtime top-level widget
            /// names, so even this identifier-style value is not unique.
            /// </summary>
            public const string TutorialWidgets_AbstractTopLevelWidget = "AbstractTopLevelWidget";
            public const string TutorialWidgets_Text = "Text";
            public const string TutorialWidgets_InlineExpression = "Expression";
            public const string TutorialWidgets_If = "If";
            public const string TutorialWidgets_IfBranch = "IfBranch";

            public const string TutorialWidgets_SubTasksContainer = "Sub Tasks Container";
            public const string TutorialWidgets_SubTask = "Sub Task";

            public const string TutorialWidgets_List = "List";
            public const string TutorialWidgets_ListItem = "List Item";

            /// <summary>
            /// Reads "Container" like the web containers but is not linked to them. The tooltip and
            /// highlight containers add a qualifying word.
            /// </summary>
            public const string TutorialWidgets_AbstractContainer = "Container";
            public const string TutorialWidgets_ToolTipContainer = "ToolTip Container";
            public const string TutorialWidgets_HighlightContainer = "Highlight Container";

            public const string TutorialWidgets_Icon = "Icon";

            public const string TutorialWidgets_Comment = "Comment";

            public const string TutorialWidgets_AbstractLink = "AbstractLink";
            /// <summary>
            /// PDFLink and TutorialLink keep identifier text, while TutorialWidgets_Link reads
            /// "Link".
            /// </summary>
            public const string TutorialWidgets_PDFLink = "PDFLink";
            public const string TutorialWidgets_Link = "Link";
            public const string TutorialWidgets_TutorialLink = "TutorialLink";

            public const string TutorialWidgets_Image = "Image";
            #endregion
            #endregion

            #endregion

            #region Themes

            /// <summary>
            /// All three theme values names keep identifier text, so ReferenceThemeValues differs
            /// from ThemeValues, whereas ReferenceTheme below aliases Theme.
            /// </summary>
            public const string AbstractThemeValues = "AbstractThemeValues";
            public const string ThemeValues = "ThemeValues";
            public const string ReferenceThemeValues = "ReferenceThemeValues";

            public const string AbstractTheme = "AbstractTheme";
            public const string Theme = "Theme";
            public const string ReferenceTheme = Theme;

            #endregion

            #region TESTING

            // Test model entities
            public const string AbstractExternalAttributeValue = "AbstractExternalAttributeValue";
            /// <summary>
            /// The test attribute value names keep identifier text, while ExpectedRecord is spaced.
            /// </summary>
            public const string TestAttributeValue = "TestAttributeValue";

            public const string ExpectedRecord = "Expected Record";
            public const string ExpectedRecordAttributeValue = "ExpectedRecordAttributeValue";

            #region Test Flows
            public const string TestFlows_AbstractTestFlow = "AbstractTestFlow";
            public const string TestFlows_AbstractTestCase = "AbstractTestCase";

            /// <summary>
            /// TestFlows_TestCaseInsideFolder aliases TestFlows_TestCase, so both read "Test Case".
            /// </summary>
            public const string TestFlows_TestCase = "Test Case";
            public const string TestFlows_TestCaseInsideFolder = TestFlows_TestCase;
            public const string TestFlows_Setup = "Setup";
            public const string TestFlows_TearDown = "Tear Down";
            public const string TestFlows_TestStub = "Test Stub";
            #endregion

            #region Test Nodes

            public const string TestNodes_AbstractAssert = "AbstractAssert";

            public const string TestNodes_Assert = "Assert";
            /// <summary>
            /// The alternate prefix is "Assert " with a trailing space, and
            /// TestNodes_DataAssert_alternatePrefix aliases it, so both assert kinds share one
            /// prefix. "Data Assert" itself does not start with it.
            /// </summary>
            public const string TestNodes_Assert_alternatePrefix = "Assert ";

            public const string TestNodes_DataAssert = "Data Assert";
            public const string TestNodes_DataAssert_alternatePrefix = TestNodes_Assert_alternatePrefix;
            public const string TestNodes_ExecuteQuery = "Execute Query";

            #endregion

            #endregion

            #region New Runtime
            /// <summary>
            /// NewRuntime_AbstractTheme and NewRuntime_Theme alias the theme constants, and
            /// NewRuntime_ReferenceTheme is declared from Theme rather than ReferenceTheme. Since
            /// ReferenceTheme also aliases Theme, every non-abstract theme name reads "Theme".
            /// </summary>
            public const string NewRuntime_AbstractTheme = AbstractTheme;
            public const string NewRuntime_Theme = Theme;
            public const string NewRuntime_ReferenceTheme = Theme;

            /// <summary>
            /// Declared from Flows_WebFlow, not NRFlows_WebFlow, so it follows the older flow name
            /// if the two values ever differ.
            /// </summary>
            public const string NewRuntime_ReferenceWebFlow = Flows_WebFlow;
            #endregion

            #region Metadata
            /// <summary>
            /// nameof yields the constant's own identifier, so each value here equals its name, for
            /// example "BinaryMetadata". Renaming one of these constants therefore changes its
            /// value too.
            /// </summary>
            public const string AbstractMetadata = nameof(AbstractMetadata);
            public const string BinaryMetadata = nameof(BinaryMetadata);
            public const string TextMetadata = nameof(TextMetadata);
            public const string BooleanMetadata = nameof(BooleanMetadata);
            public const string NumericMetadata = nameof(NumericMetadata);
            public const string DateTimeMetadata = nameof(DateTimeMetadata);
            #endregion

            #region eReference retirement
            // Abstract Eliminated classes
            public const string AbstractReferenceWebWidget=AbstractWebWidget;
            /// <summary>
            /// Every name in this region is declared from another constant except the two
            /// AbstractTopLevelWidgetWithParentEditRecord entries. The retired reference widget
            /// names therefore read exactly like their web widget counterparts.
            /// </summary>
            public const string AbstractReferenceServerWebWidget=AbstractServerWebWidget;
            public const string AbstractReferenceNRWebWidget = AbstractNRWebWidget;
            public const string WebWidgets_AbstractReferenceTopLevelWidget=WebWidgets_AbstractTopLevelWidget;
            public const string WebWidgets_ReferenceCustomPlaceholderWidget=WebWidgets_CustomPlaceholderWidget;
            public const string WebWidgets_ReferenceCustomWidget=WebWidgets_CustomWidget;
            // Specific abstract elements must have the "AbstractReference" prefix removed from their display name
            public const string WebWidgets_AbstractReferenceTopLevelWidgetWithParentEditRecord="AbstractTopLevelWidgetWithParentEditRecord";
            /// <summary>
            /// A literal rather than an alias, yet equal in text to
            /// WebWidgets_AbstractTopLevelWidgetWithParentEditRecordAndValidation, so editing the
            /// web widget name would not carry over here.
            /// </summary>
            public const string WebWidgets_AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation="AbstractTopLevelWidgetWithParentEditRecordAndValidation";

            public const string WebWidgets_AbstractReferenceInput=WebWidgets_AbstractInput;

            public const string WebWidgets_AbstractReferenceSubmitWidget=WebWidgets_AbstractSubmitWidget;

            public const string WebWidgets_AbstractReferenceTable=WebWidgets_AbstractTable;
            public const string WebWidgets_AbstractReferenceSingleRecordTable=WebWidgets_AbstractSingleRecordTable;

            public const string WebWidgets_AbstractReferenceRow=WebWidgets_AbstractRow;
            public const string WebWidgets_AbstractReferenceTableRecordsRow=WebWidgets_AbstractTableRecordsRow;
            public const string WebWidgets_AbstractReferenceSingleRecordRow=WebWidgets_AbstractSingleRecordRow;

            public const string WebWidgets_AbstractReferenceCell=WebWidgets_AbstractCell;
            public const string WebWidgets_AbstractReferenceCellWithColumnSpan=WebWidgets_AbstractCellWithColumnSpan;
            public const string WebWidgets_AbstractReferenceTableRecordsCell=WebWidgets_AbstractTableRecordsCell;
            public const string WebWidgets_AbstractReferenceCellWithColumnAndRowSpan=WebWidgets_AbstractCellWithColumnAndRowSpan;
            public const string WebWidgets_AbstractReferenceSingleRecordCell=WebWidgets_AbstractSingleRecordCell;

            // Constant Eliminated classes
            public const string WebWidgets_ReferenceText=WebWidgets_Text;
            // Specific constant elements must have the "Reference" prefix removed from their display name
            public const string WebWidgets_AbstractReferenceContainer=WebWidgets_AbstractContainer;
            // Following elements are duplicates
            public const string WebWidgets_ReferenceContainer=WebWidgets_AbstractReferenceContainer;
            /// <summary>
            /// Declared from WebWidgets_Container rather than WebWidgets_EmailContainer. Both lead
            /// to WebWidgets_AbstractContainer, so the result is "Container" either way.
            /// </summary>
            public const string WebWidgets_ReferenceEmailContainer=WebWidgets_Container;
            public const string WebWidgets_ReferenceInlineExpression=WebWidgets_InlineExpression;
            public const string WebWidgets_ReferenceIf=WebWidgets_If;
            public const string WebWidgets_ReferenceIfBranch=WebWidgets_IfBranch;
            public const string WebWidgets_ReferenceEditRecord=WebWidgets_EditRecord;
            public const string WebWidgets_ReferenceEditRecordRow=WebWidgets_EditRecordRow;
            public const string WebWidgets_ReferenceEditRecordCell=WebWidgets_EditRecordCell;
            public const string WebWidgets_ReferenceShowRecord=WebWidgets_ShowRecord;
            public const string WebWidgets_ReferenceShowRecordRow=WebWidgets_ShowRecordRow;
            public const string WebWidgets_ReferenceShowRecordCell=WebWidgets_ShowRecordCell;
            public const string WebWidgets_ReferenceTableRecords=WebWidgets_TableRecords;
            public const string WebWidgets_ReferenceTableRecordsHeaderRow=WebWidgets_TableRecordsHeaderRow;
            public const string WebWidgets_ReferenceTableRecordsDataRow=WebWidgets_TableRecordsDataRow;
            public const string WebWidgets_ReferenceTableRecordsHeaderCell=WebWidgets_TableRecordsHeaderCell;
            public const string WebWidgets_ReferenceTableRecordsDataCell=WebWidgets_TableRecordsDataCell;
            public const string WebWidgets_ReferenceListRecords=WebWidgets_ListRecords;
            public const string WebWidgets_ReferenceInput=WebWidgets_Input;
            public const string WebWidgets_ReferenceInputPassword=WebWidgets_InputPassword;
            public const string WebWidgets_ReferenceCheckBox=WebWidgets_CheckBox;
            public const string WebWidgets_ReferenceRadioButton=WebWidgets_RadioButton;
            public const string WebWidgets_ReferenceComboBox=WebWidgets_ComboBox;
            public const string WebWidgets_ReferenceListBox=WebWidgets_ListBox;
            public const string WebWidgets_ReferenceInputFilename=WebWidgets_InputFilename;
            public const string WebWidgets_ReferenceButton=WebWidgets_Button;
            public const string WebWidgets_ReferenceLink=WebWidgets_Link;
            /// <summary>
            /// Follows WebWidgets_EmailLink, so it reads "Link" like the plain reference link.
            /// </summary>
            public const string WebWidgets_ReferenceEmailLink=WebWidgets_EmailLink;
            public const string WebWidgets_ReferenceImage=WebWidgets_Image;

            public const string WebWidgets_ReferencePlaceholder=WebWidgets_Placeholder;
            public const string WebWidgets_ReferencePlaceholderArgument=WebWidgets_PlaceholderArgument;

            public const string WebWidgets_AbstractReferenceWebBlockInstance=WebWidgets_AbstractWebBlockInstance;
            public const string WebWidgets_ReferenceEmailWebBlockInstance=WebWidgets_EmailWebBlockInstance;

            public const string WebWidgets_ReferenceWebBlockInstance=WebWidgets_WebBlockInstance;

            public const string WebWidgets_ReferenceTable = WebWidgets_Table;
            public const string WebWidgets_ReferenceTableRow = WebWidgets_TableRow;
            public const string WebWidgets_ReferenceTableCell = WebWidgets_TableCell;

            /// <summary>
            /// The new runtime reference widgets alias their new runtime names, so
            /// NRWebWidgets_ReferenceWebBlockInstance reads "Block" while
            /// WebWidgets_ReferenceWebBlockInstance reads "Web Block".
            /// </summary>
            public const string NRWebWidgets_AbstractReferenceTopLevelWidget=NRWebWidgets_AbstractTopLevelWidget;
            public const string NRWebWidgets_ReferenceCustomPlaceholderWidget = NRWebWidgets_CustomPlaceholderWidget;
            public const string NRWebWidgets_ReferencePlaceholder = NRWebWidgets_Placeholder;
            public const string NRWebWidgets_ReferencePlaceholderArgument = NRWebWidgets_PlaceholderArgument;
            public const string NRWebWidgets_ReferenceCustomWidget = NRWebWidgets_CustomWidget;
            public const string NRWebWidgets_ReferenceText = NRWebWidgets_Text;
            public const string NRWebWidgets_ReferenceWebBlockInstance = NRWebWidgets_WebBlockInstance;
            public const string NRWebWidgets_ReferenceIf = NRWebWidgets_If;
            public const string NRWebWidgets_ReferenceIfBranch = NRWebWidgets_IfBranch;
            #endregion
        }
    }

}
