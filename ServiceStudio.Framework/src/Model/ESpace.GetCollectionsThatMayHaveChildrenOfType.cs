/*
 * Maps a compile-time type argument to a fixed, ordered sequence of this ESpace's
 * CollectionMetadata values. The override compares typeof(Type) for exact equality against a long
 * else-if chain of model classes and interfaces. The first equal branch yields its hard-coded list
 * of metadata properties, read from this ESpace one at a time as the caller advances. Nothing runs
 * when the method is called; the chain is walked when enumeration starts, and again on every new
 * enumeration. A type with no branch goes to CheckIfTypeIsInTypesForESpaceElementSelector, and the
 * sequence then ends without yielding anything.
 */
namespace ServiceStudio.Model
{
    #region Imported Namespaces
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using BridaNia.Model;
    using BridaNia.Model.Applications;
    using BridaNia.Model.Concurrency;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Commands;
    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.NewRuntime;
    using static ServiceStudio.Model.Nodes;
    using static ServiceStudio.Model.NREvents;
    using static ServiceStudio.Model.NRFlows;
    using static ServiceStudio.Model.NRNodes;
    using static ServiceStudio.Model.NRWebWidgets;
    using static ServiceStudio.Model.ProcessNodes;
    using static ServiceStudio.Model.ScriptFlows;
    using static ServiceStudio.Model.ScriptNodes;
    using static ServiceStudio.Model.TestFlows;
    using static ServiceStudio.Model.TestNodes;
    using static ServiceStudio.Model.Variables;
    using ServiceStudio.WeakReferences;
    #endregion

    public sealed partial class ESpace : AbstractObject
    {
        #region GetCollectionsThatMayHaveChildrenOfType<Type>

        /// <summary>
        /// Obtains the CollectionMetadata of the collections that are allowed to contain elements of Type
        /// </summary>
        /// <typeparam name="Type">The Type of the elements contained in the collection</typeparam>
        /// <returns>The list of metadata of the collections that contain elements of the given type</returns>
        [DebuggerNonUserCode]
        public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Inside this method, Type names the generic parameter and hides System.Type, so
            // typeof(Type) is the caller's type argument. Every test is exact equality, so a
            // subclass or implementing type matches only its own branch, never the branch of its
            // base or interface. An unlisted subtype therefore falls to the final else. The first
            // equal branch wins. The chain is walked from the top on each enumeration, so a type
            // near the bottom is compared against roughly three hundred earlier types before its
            // first item appears.
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                // Fifteen collections. All ten yielded for AbstractElementActionSignature appear
                // here too, plus BuiltinScriptActions, WebReferences, CustomServices, WebFlows and
                // NRWebFlows. Callers receive them in exactly this order, so BuiltinScriptActions
                // always comes first for this type.
                yield return BuiltinScriptActionsCollectionMetadata;
                // Each yield return suspends the iterator, and the next metadata property is read
                // only when the caller asks for another item. A consumer that stops after the
                // first element never touches the remaining properties of the branch.
                yield return ProcessesCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractActivityElementAction))
            {
                // Two items, Processes then References. AbstractProcessAction, IProcess and
                // SyntheticInputParameter yield the same pair in the same order, but each branch
                // is a separate literal, so a change to one does not carry to the others.
                yield return ProcessesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractAttribute))
            {
                // Thirteen collections, the same set that AbstractRecord,
                // AbstractURLSerializableType and IRecordType yield, but in a different order.
                // Here Processes leads and StructureTypes closes, while those branches start with
                // Entities.
                yield return ProcessesCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return AnonymousStructuresCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractConstantDBType))
            {
                // Seven collections, identical in content and order to the AbstractDatabaseType
                // branch below. AbstractEntity and EntityIdentifierType yield the same seven in
                // other orders.
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractDatabaseType))
            {
                // Duplicates the AbstractConstantDBType list item for item. The two branches are
                // independent literals, so editing one leaves the other unchanged.
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractElementActionSignature))
            {
                // Ten collections, every one of which also appears in the AbstractActionSignature
                // list. This narrower list leaves out the builtin script actions, web references,
                // custom services and both web-flow collections.
                yield return ProcessesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractEntity))
            {
                // Seven collections beginning with Entities and MetaEntities. The set matches
                // AbstractConstantDBType and AbstractDatabaseType, and
                // IObjectWithInheritedIsMultitenant adds SiteProperties and Timers to it.
                yield return EntitiesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractEntityAttribute))
            {
                // Six collections: the AbstractEntity set without MetaEntities.
                // AbstractEntityIndex and AbstractEntityIndexAttribute repeat this exact list, and
                // IDataSourceAttribute inserts AnonymousStructures after References.
                yield return ProcessesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractEntityIndex))
            {
                // Same six items in the same order as AbstractEntityAttribute, so enumerating for
                // an index type gives the same sequence as for an entity attribute.
                yield return ProcessesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractEntityIndexAttribute))
            {
                // Third copy of the six-item entity-attribute list. Because matching is exact,
                // AbstractEntityIndexAttribute gets this list only when it is itself the type
                // argument, not through AbstractEntityIndex.
                yield return ProcessesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractException))
            {
                // Three exception collections, user, role and system, in that order.
                // IUserRaisableException yields the same three in the same order from its own
                // branch.
                yield return UserExceptionsCollectionMetadata;
                yield return RoleExceptionsCollectionMetadata;
                yield return SystemExceptionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractImage))
            {
                // Two items: the type's own collection followed by References. AbstractResource,
                // AbstractScript, AbstractTheme and NewRuntime.AbstractTheme follow the same
                // two-step shape, each with its own collection first.
                yield return ImagesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractNamedRecord))
            {
                // Twelve collections, identical in content and order to the IDataSource branch.
                // AbstractRecord differs from this list only by AnonymousStructures, inserted as
                // its third item.
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractNode))
            {
                // Twenty-five collections. INodeWithFlowInNameUsedInReference,
                // IObjectWithDestinationProperty, AbstractGoToDestinationNode and the four Nodes
                // content-node branches repeat this list item for item. IDestination puts
                // PreviousScreen in front of it.
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                // EntityDiagrams is part of the twenty-five-item node lists, but none of the
                // nineteen-item widget lists contain it.
                yield return EntityDiagramsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractProcessAction))
            {
                // Processes then References, the same pair as AbstractActivityElementAction. For
                // this type Processes is always the first collection a caller sees.
                yield return ProcessesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractQueryRecord))
            {
                // Fifteen collections, shared in identical order by SimpleQueryRecord and by the
                // three query-parameter branches AbstractQueryParameter, AdvancedQueryParameter
                // and SimpleQueryParameter. TestCases and TestStubs lead this ordering.
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractRecord))
            {
                // Thirteen collections: the AbstractNamedRecord list with AnonymousStructures
                // inserted after Structures. AbstractURLSerializableType and IRecordType repeat it
                // exactly. AbstractSerializableType and AbstractType add ListTypes right after
                // AnonymousStructures.
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return AnonymousStructuresCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractReferenceableEntity))
            {
                // Five collections: the AbstractEntity set without MetaEntities and References. A
                // request for this type therefore never includes the references collection.
                yield return EntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractReferenceAction))
            {
                // Only References is produced. AbstractReferenceWebBlock, most Reference-prefixed
                // model types and several reference-element interfaces also reduce to this
                // one-item sequence.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractReferenceWebBlock))
            {
                // Single-item result, the same as AbstractReferenceAction. Exact matching means
                // neither type picks up the other's entry, so each needs its own branch.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractResource))
            {
                // Resources then References, in the own-collection-plus-References shape of
                // AbstractImage.
                yield return ResourcesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractRole))
            {
                // Three items: Roles, SystemRoles, References. The concrete Role branch further
                // down yields only Roles, so a Role request leaves out system roles and
                // references.
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractScript))
            {
                // Scripts then References. The concrete Script branch lower in the chain drops
                // References and yields just Scripts.
                yield return ScriptsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractSerializableType))
            {
                // Fourteen collections, matching AbstractType item for item. Both equal the
                // AbstractRecord list with ListTypes added as the fourth entry.
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return AnonymousStructuresCollectionMetadata;
                yield return ListTypesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractStructure))
            {
                // Nine collections led by Structures. AbstractStructureAttribute yields the same
                // nine, starting from SystemActions, and neither list includes Entities.
                yield return StructuresCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractStructureAttribute))
            {
                // Same nine collections as AbstractStructure in a different order, with
                // StructureTypes as the last item produced.
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractStyleSheet))
            {
                // Six collections opening with InvisibleStyleSheet. WebStyleSheet keeps the two
                // theme and two web-flow entries but leaves out InvisibleStyleSheet and
                // References.
                yield return InvisibleStyleSheetCollectionMetadata;
                yield return ThemesCollectionMetadata;
                yield return NRThemesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractTheme))
            {
                // Themes then References. NewRuntime.AbstractTheme, a separately tested type, has
                // NRThemes in place of Themes.
                yield return ThemesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractType))
            {
                // Fourteen items, the same list in the same order as AbstractSerializableType. The
                // two are separate literals, so a change to one does not reach the other.
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return AnonymousStructuresCollectionMetadata;
                yield return ListTypesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractURLSerializableType))
            {
                // Thirteen items, exactly the AbstractRecord list. Unlike AbstractSerializableType
                // it has no ListTypes entry.
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return AnonymousStructuresCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractVariable))
            {
                // Thirty-three collections, beginning with the client, session and site-property
                // collections. IWatchable yields the same thirty-three in another order, and
                // AbstractGlobalVariable narrows to SessionVariables and SiteProperties.
                yield return ClientVariablesCollectionMetadata;
                yield return SessionVariablesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return PreviousScreenCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractWidget))
            {
                // Nineteen collections, shared in identical order by IWidget, IHtmlElementWidget
                // and IIfWidget. IInlineExpressionWidget yields the same nineteen but moves
                // References near the end.
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Argument))
            {
                // Twenty collections starting with Timers; the other nineteen are exactly the
                // Assignment set. IInputParametersConsumer and IObjectWithTypeConversions produce
                // the same twenty in other orders.
                yield return TimersCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Assignment))
            {
                // Nineteen items. The script-action and three tutorial collections come first,
                // then the fifteen-item AbstractQueryRecord list in its own order. Links.Condition
                // repeats this list exactly.
                yield return UserScriptActionsCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AttributeReference))
            {
                // Twenty collections, repeated unchanged by AttributeSort,
                // DataSetOperations.AddSource, DataSource, Filter, ITableOperation and
                // JoinCondition. IRefreshQueryTarget, AbstractDataSet and AbstractQuery hold the
                // same set in a different order.
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AttributeSort))
            {
                // Identical to the AttributeReference list: twenty items with TestCases first and
                // CustomServices last.
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(CustomEntityAttribute))
            {
                // The narrowest entity-related result: CustomClients alone, with no Entities or
                // type collections.
                yield return CustomClientsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(CustomEventHandler))
            {
                // WebFlows then NRWebFlows. The same two-item sequence comes from
                // ICustomEventsConsumer, WebBlockCustomEvent, IReferableWidget,
                // IExecutableWebDestination, RefreshQuery and Nodes.WebDestination, among others.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(CustomProperty))
            {
                // Four items, the same as ExtendedProperty. ICustomObject adds References after
                // them.
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(DataSetOperations.AddSource))
            {
                // Twenty items copied from the AttributeReference list with no change in order.
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(DataSource))
            {
                // Same twenty-item list as AttributeReference and AddSource. The concrete
                // DataSource class and the IDataSource interface are separate branches, and
                // IDataSource yields a different, twelve-item list.
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Entity))
            {
                // Three items. A request for the concrete Entity leaves out four collections that
                // AbstractEntity includes: MetaEntities, Processes, References and CustomClients.
                yield return EntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(EntityAttribute))
            {
                // Four items: Processes plus the three from Entity. AbstractEntityAttribute
                // extends this with References and CustomClients.
                yield return ProcessesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(EntityIdentifierType))
            {
                // Seven collections, the AbstractEntity set again, here ordered with Processes
                // first and StructureTypes last. IExecuteScriptActionTarget reuses this exact
                // order after its two script entries.
                yield return ProcessesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ExtendedEvent))
            {
                // One item, NRWebFlows. Unlike CustomEventHandler and the other event branches,
                // there is no WebFlows entry.
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ExtendedProperty))
            {
                // Same four items in the same order as CustomProperty.
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Filter))
            {
                // Another unchanged copy of the twenty-item AttributeReference list.
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Flows.AbstractActivityAction))
            {
                // Processes only. AbstractActivityCallback, AbstractProcessCallback, OnSkip,
                // Flows.Process, Links.Named, Nodes.Outcome, each ProcessNodes branch,
                // ActivityOutput and ProcessInput reduce to this same single item.
                yield return ProcessesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Flows.AbstractActivityCallback))
            {
                // Single Processes entry, as for AbstractActivityAction.
                yield return ProcessesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Flows.AbstractCustomActionFlow))
            {
                // CustomClients then CustomServices, with no flow collection of any kind.
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Flows.AbstractPreparationFlow))
            {
                // Fifteen collections, identical in order to ICompositeWidget,
                // IRecordCompositeWidget and IRecordListCompositeWidget. It is the
                // AbstractQueryRecord set with SMSFlows moved up to fifth place.
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Flows.AbstractProcessCallback))
            {
                // One-item Processes result, matching the other process callback and activity
                // branches.
                yield return ProcessesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Flows.AbstractScreenActionFlow))
            {
                // The three screen-flow collections, the same trio that Links.Navigation yields.
                // IScreenFlow appends References to it.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Flows.AbstractSystemAction))
            {
                // Two items, the pair of system-action collections, and no flow collections.
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Flows.AbstractUserAction))
            {
                // UserActions alone. ServiceAPIMethods and ClientActionFlows, which follow
                // UserActions in the IAction list, are not included.
                yield return UserActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Flows.OnSkip))
            {
                // Processes only, like the other process-bound flow types.
                yield return ProcessesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Flows.Process))
            {
                // Single Processes entry. The IProcess interface further down adds References.
                yield return ProcessesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Flows.ServerFlowExceptionHandlingFlow))
            {
                // WebFlows only, with no NRWebFlows entry.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Flows.WebFlow))
            {
                // WebFlows only. NRFlows.WebFlow, a different type tested later, yields NRWebFlows
                // instead.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Flows.WebScreenAction))
            {
                // WebFlows only, unlike AbstractScreenActionFlow, which also lists NRWebFlows and
                // SMSFlows.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Flows.WebServiceMethod))
            {
                // WebServices is the only item.
                yield return WebServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
            {
                // Twenty-nine collections, led by the three action-flow collections. Unlike
                // IExecuteActionTarget it includes ServiceAPIMethods, both script-action
                // collections, the tutorial collections and the test collections.
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
            {
                // WebFlows only, the same single entry that Nodes.AjaxRefresh yields.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IClientPlaceholderWidget))
            {
                // NRWebFlows then References, the pair shared with IClientWebBlock.
                // IServerPlaceholderWidget pairs WebFlows with References instead.
                yield return NRWebFlowsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IClientSideDestination))
            {
                // Four items with PreviousScreen first. IWebDestination holds the same four but
                // lists WebFlows before NRWebFlows.
                yield return PreviousScreenCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientWebBlock))
            {
                // Same two items as IClientPlaceholderWidget.
                yield return NRWebFlowsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ICompositeWidget))
            {
                // Fifteen items, the AbstractPreparationFlow list item for item. Unlike IWidget it
                // has no References or tutorial collections.
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEvent))
            {
                // WebFlows, NRWebFlows, References: a three-item shape also used by
                // ICustomEventsProvider, IExceptionHandler, IPlaceholderWidget, IWebBlock and
                // several other web interfaces.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
            {
                // Two items. Unlike ICustomEventsProvider there is no References entry.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsProvider))
            {
                // Same three items in the same order as ICustomEvent.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
            {
                // Five items: the CustomProperty list followed by References.
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource))
            {
                // Twelve collections, exactly the AbstractNamedRecord list. The concrete
                // DataSource class is a separate branch with twenty items.
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSourceAttribute))
            {
                // Seven items: the AbstractEntityAttribute list with AnonymousStructures placed
                // after References.
                yield return ProcessesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return AnonymousStructuresCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
            {
                // Twenty-six collections: PreviousScreen followed by the twenty-five-item
                // AbstractNode list in the same order.
                yield return PreviousScreenCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return EntityDiagramsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
            {
                // Thirty-seven collections. They include Images, Resources, Scripts, both theme
                // collections, Folders and DatabaseViews, none of which appear in the IAction
                // list.
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return ImagesCollectionMetadata;
                yield return ResourcesCollectionMetadata;
                yield return ScriptsCollectionMetadata;
                yield return ThemesCollectionMetadata;
                yield return NRThemesCollectionMetadata;
                // Folders and DatabaseViews appear here and in the broad object lists such as
                // IObjectWithMetadata, but not in any of the action, node or widget lists.
                yield return FoldersCollectionMetadata;
                yield return DatabaseViewsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return EntityDiagramsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IExceptionHandler))
            {
                // Three web items in the ICustomEvent shape.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IExecutableWebDestination))
            {
                // WebFlows and NRWebFlows only. IExecutableWebDestinationWithNoOutputs yields the
                // same pair.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IExecutableWebDestinationWithNoOutputs))
            {
                // Same pair as IExecutableWebDestination, with no References entry, unlike
                // IWebDestination.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget))
            {
                // Sixteen collections: the IGlobalExecuteActionTarget list in the same order, with
                // NRWebFlows appended as the last item.
                yield return UserActionsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IExecuteScriptActionTarget))
            {
                // Nine items: the two script-action collections, then the seven-item
                // EntityIdentifierType list in its exact order.
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
            {
                // Fifteen items. IExecuteActionTarget is this list plus a trailing NRWebFlows, so
                // a global-target request never includes NRWebFlows.
                yield return UserActionsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
            {
                // Nineteen items, identical to AbstractWidget and IWidget.
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
            {
                // Same nineteen-item widget list. Nodes.If is a different type and yields its own
                // nineteen-item node list.
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
            {
                // The nineteen widget collections again, but References comes after WebServices
                // instead of after SystemClientActions, so the enumeration order differs from
                // IWidget.
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IInputOrOutputParameter))
            {
                // Thirty collections, identical in content and order to IParameter.
                // IInputParameter removes the three tutorial collections, and
                // AbstractOutputParameter removes four others.
                yield return ProcessesCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return PreviousScreenCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
            {
                // Twenty-seven items: the IInputOrOutputParameter list without Tutorials,
                // TutorialBlocks and ContextualTutorials. AbstractInputParameter repeats it
                // exactly.
                yield return ProcessesCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return PreviousScreenCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IInputParametersConsumer))
            {
                // Twenty items with Timers first: the same set as Argument and
                // IObjectWithTypeConversions, in a different order.
                yield return TimersCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IInputParametersProvider))
            {
                // Thirty-one items: every collection of IInputOrOutputParameter plus
                // EntityDiagrams, reshuffled so that the list ends with TestCaseFolders.
                yield return ProcessesCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return PreviousScreenCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return EntityDiagramsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                // Fifty-five collections, the longest list in the chain. Apart from Metadata and
                // InitialMetadata, which appear in no other branch, it holds the same set as
                // IObjectWithMetadata.
                yield return JavaScriptCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
                yield return ScriptDependenciesCollectionMetadata;
                yield return EspaceConfigurationsCollectionMetadata;
                // MetadataCollectionMetadata is yielded nowhere else, so only an
                // IIntermediateObject request reaches this collection.
                yield return MetadataCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return ClientVariablesCollectionMetadata;
                yield return SessionVariablesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return UserExceptionsCollectionMetadata;
                yield return RoleExceptionsCollectionMetadata;
                yield return ImagesCollectionMetadata;
                yield return LocalesCollectionMetadata;
                yield return ResourcesCollectionMetadata;
                yield return ScriptsCollectionMetadata;
                yield return AnonymousStructuresCollectionMetadata;
                yield return ListTypesCollectionMetadata;
                yield return EntityDiagramsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return ThemesCollectionMetadata;
                yield return NRThemesCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return PreviousScreenCollectionMetadata;
                // SentinelCollectionMetadata appears in only three branches: this one,
                // IObjectWithMetadata and IReferedByName.
                yield return SentinelCollectionMetadata;
                yield return FoldersCollectionMetadata;
                yield return DatabaseViewsCollectionMetadata;
                // InitialMetadataCollectionMetadata is also unique to this branch; it is yielded
                // late, after the folder and database-view entries.
                yield return InitialMetadataCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SystemExceptionsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
            {
                // Seven collections, a small part of the IIntermediateObject list: processes, both
                // web-flow collections, user script actions and the three tutorial collections.
                yield return ProcessesCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
            {
                // Twenty-five items, an unchanged copy of the AbstractNode list.
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return EntityDiagramsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithPermissions))
            {
                // Four flow collections: Processes plus the three screen-flow collections of
                // AbstractScreenActionFlow.
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(INonStubTestableAction))
            {
                // Four items. ITestableObject includes all four and much more, but this list has
                // no TestStubs or TestCases entry.
                yield return UserActionsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
            {
                // Nine items led by JavaScript. The next three match the JavascriptNode,
                // JSInputParameter and JSOutputParameter lists exactly.
                yield return JavaScriptCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return ScriptsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
            {
                // Twenty-six collections starting with Timers. It includes AnonymousStructures,
                // which the node and widget lists do not contain.
                yield return TimersCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return AnonymousStructuresCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                // Forty-five collections: the IObjectWithMetadata set without RoleExceptions,
                // Locales, AnonymousStructures, ListTypes, Sentinel, ScriptDependencies,
                // EspaceConfigurations and SystemExceptions, in its own order.
                yield return JavaScriptCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return ClientVariablesCollectionMetadata;
                yield return SessionVariablesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return UserExceptionsCollectionMetadata;
                yield return ImagesCollectionMetadata;
                yield return ResourcesCollectionMetadata;
                yield return ScriptsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return EntityDiagramsCollectionMetadata;
                yield return ThemesCollectionMetadata;
                yield return NRThemesCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return FoldersCollectionMetadata;
                yield return DatabaseViewsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return PreviousScreenCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
            {
                // Thirty-five collections, identical in content and order to
                // IObjectWithTypeProperty. The set is ITreeElementWithTypeHierarchyRoot plus
                // AnonymousStructures.
                yield return ClientVariablesCollectionMetadata;
                yield return SessionVariablesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return AnonymousStructuresCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return PreviousScreenCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
            {
                // An unchanged copy of the twenty-five-item AbstractNode list.
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return EntityDiagramsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithInheritedIsMultitenant))
            {
                // Nine items: the AbstractEntity set with SiteProperties and Timers added right
                // after Entities.
                yield return EntitiesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithLicensedCache))
            {
                // Twenty-one collections, the same set as ITestableObject, which is in turn the
                // AttributeReference set plus WebReferences.
                yield return UserActionsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                // Fifty-three collections. Together with IIntermediateObject it is one of only two
                // branches that yield EspaceConfigurations.
                yield return JavaScriptCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return ClientVariablesCollectionMetadata;
                yield return SessionVariablesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return UserExceptionsCollectionMetadata;
                yield return RoleExceptionsCollectionMetadata;
                yield return ImagesCollectionMetadata;
                yield return LocalesCollectionMetadata;
                yield return ResourcesCollectionMetadata;
                yield return ScriptsCollectionMetadata;
                yield return AnonymousStructuresCollectionMetadata;
                yield return ListTypesCollectionMetadata;
                yield return EntityDiagramsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return ThemesCollectionMetadata;
                yield return NRThemesCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return PreviousScreenCollectionMetadata;
                // Sentinel, ScriptDependencies and EspaceConfigurations come late in this order,
                // after PreviousScreen, whereas IIntermediateObject puts ScriptDependencies and
                // EspaceConfigurations near the top.
                yield return SentinelCollectionMetadata;
                yield return ScriptDependenciesCollectionMetadata;
                yield return EspaceConfigurationsCollectionMetadata;
                yield return FoldersCollectionMetadata;
                yield return DatabaseViewsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SystemExceptionsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
            {
                // Forty-one collections. They include ScriptDependencies, ListTypes and both theme
                // collections, but no Images, Resources or Folders.
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return ClientVariablesCollectionMetadata;
                yield return SessionVariablesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return ListTypesCollectionMetadata;
                yield return ThemesCollectionMetadata;
                yield return NRThemesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ScriptDependenciesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return ScriptsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return AnonymousStructuresCollectionMetadata;
                yield return EntityDiagramsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return PreviousScreenCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithTypeConversions))
            {
                // Twenty items, the Argument set reordered to begin with UserActions and Timers.
                yield return UserActionsCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
                // Thirty-five items, repeated exactly from IObjectWithDefaultValue.
                yield return ClientVariablesCollectionMetadata;
                yield return SessionVariablesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return AnonymousStructuresCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return PreviousScreenCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithWritableLabel))
            {
                // Twenty collections: the Assignment set plus EntityDiagrams, reordered to start
                // with the web-flow collections.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntityDiagramsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                // Forty-four collections: the IObjectWithChangeTracking set without JavaScript and
                // InvisibleStyleSheet, with AnonymousStructures added.
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return ClientVariablesCollectionMetadata;
                yield return SessionVariablesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return UserExceptionsCollectionMetadata;
                yield return ImagesCollectionMetadata;
                yield return ResourcesCollectionMetadata;
                yield return ScriptsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return EntityDiagramsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return ThemesCollectionMetadata;
                yield return NRThemesCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return FoldersCollectionMetadata;
                yield return DatabaseViewsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return AnonymousStructuresCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return PreviousScreenCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
            {
                // Thirty items, identical in content and order to IInputOrOutputParameter.
                yield return ProcessesCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return PreviousScreenCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IPlaceholderWidget))
            {
                // Three web items in the ICustomEvent shape. The client and server placeholder
                // interfaces each keep only one of the two web-flow collections.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IProcess))
            {
                // Processes then References. Flows.Process, tested earlier as a concrete type,
                // yields only Processes.
                yield return ProcessesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IRecordCompositeWidget))
            {
                // Fifteen items, identical to ICompositeWidget and IRecordListCompositeWidget.
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IRecordListCompositeWidget))
            {
                // Same fifteen-item composite-widget list again.
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IRecordType))
            {
                // Thirteen items, unchanged from AbstractRecord.
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return AnonymousStructuresCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
            {
                // The two web-flow collections and no References entry.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
            {
                // Forty-six collections. It includes Sentinel and all three exception collections,
                // but none of Folders, DatabaseViews or JavaScript.
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return ClientVariablesCollectionMetadata;
                yield return SessionVariablesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return UserExceptionsCollectionMetadata;
                yield return RoleExceptionsCollectionMetadata;
                yield return ImagesCollectionMetadata;
                yield return ResourcesCollectionMetadata;
                yield return ScriptsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return AnonymousStructuresCollectionMetadata;
                yield return ListTypesCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ThemesCollectionMetadata;
                yield return NRThemesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return PreviousScreenCollectionMetadata;
                yield return SentinelCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SystemExceptionsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntityDiagramsCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferenceableElement))
            {
                // Forty collections opening with InvisibleStyleSheet. Every collection of
                // ITopLevelReferenceableElement also appears here.
                yield return InvisibleStyleSheetCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return ImagesCollectionMetadata;
                yield return ResourcesCollectionMetadata;
                yield return ScriptsCollectionMetadata;
                yield return ThemesCollectionMetadata;
                yield return NRThemesCollectionMetadata;
                // ScriptDependencies is yielded here and by the broad metadata and property lists,
                // but not by ITopLevelReferenceableElement.
                yield return ScriptDependenciesCollectionMetadata;
                yield return FoldersCollectionMetadata;
                yield return DatabaseViewsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return PreviousScreenCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferenceElement))
            {
                // References alone, the same one-item result as ITopLevelReferenceElement,
                // ITopLevelReferenceElementParent and IUserVisibleReferenceElement.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferenceParameter))
            {
                // WebFlows then References, the pair also yielded for
                // IReferenceParametersProvider. IReferenceParametersConsumer drops References.
                yield return WebFlowsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferenceParametersConsumer))
            {
                // Single WebFlows entry, one fewer than IReferenceParametersProvider.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferenceParametersProvider))
            {
                // Same two items as IReferenceParameter.
                yield return WebFlowsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IRefreshQueryTarget))
            {
                // Twenty collections, with the same list and order as AbstractDataSet,
                // AbstractQuery and ITypeSuggestionsProvider.
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IScreenFlow))
            {
                // The three screen-flow collections followed by References.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IServerPlaceholderWidget))
            {
                // WebFlows then References, the pair shared with IServerWebBlock,
                // IServerWebBlockInstanceWidget and IAbstractTable.
                yield return WebFlowsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IServerWebBlock))
            {
                // Same two-item pair as IServerPlaceholderWidget.
                yield return WebFlowsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
            {
                // Same pair again. IWebBlockInstanceWidget, tested separately, also yields
                // NRWebFlows.
                yield return WebFlowsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
            {
                // Five items, all type collections except the trailing References. No flow or
                // entity collection is included.
                yield return AnonymousStructuresCollectionMetadata;
                yield return ListTypesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISMSDestination))
            {
                // SMSFlows only, shared by ISMSDestinationWithUrl, Nodes.SMSDestination,
                // Nodes.SMSScreen and the other SMS-only node types.
                yield return SMSFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISMSDestinationWithUrl))
            {
                // Same single SMSFlows item as ISMSDestination.
                yield return SMSFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ITableOperation))
            {
                // Twenty items, unchanged from AttributeReference.
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
            {
                // Twenty-one collections: the AttributeReference set plus WebReferences, starting
                // with UserActions and ClientActionFlows.
                yield return UserActionsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement))
            {
                // Twenty-one collections, each also in IReferenceableElement. It has no test,
                // tutorial or script-action collections.
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return ImagesCollectionMetadata;
                yield return ResourcesCollectionMetadata;
                yield return ScriptsCollectionMetadata;
                yield return ThemesCollectionMetadata;
                yield return NRThemesCollectionMetadata;
                yield return FoldersCollectionMetadata;
                yield return DatabaseViewsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITopLevelReferenceElement))
            {
                // One-item References result, like IReferenceElement.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITopLevelReferenceElementParent))
            {
                // Same single References item as ITopLevelReferenceElement.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                // Thirty-four collections: the IWatchable set plus Structures.
                yield return ClientVariablesCollectionMetadata;
                yield return SessionVariablesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return PreviousScreenCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
            {
                // Twenty items in the IRefreshQueryTarget order.
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserRaisableException))
            {
                // Same three exception collections in the same order as AbstractException.
                yield return UserExceptionsCollectionMetadata;
                yield return RoleExceptionsCollectionMetadata;
                yield return SystemExceptionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IUserVisibleReferenceElement))
            {
                // Single References item, matching the other reference-element interfaces.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IValidationWidget))
            {
                // WebFlows only, with no NRWebFlows entry.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IViewDataSourceWithDataFetchStatus))
            {
                // NRWebFlows only, with no WebFlows entry.
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
            {
                // Thirty-three collections: the AbstractVariable set reordered, with Timers and
                // the two role collections moved up right after the variable collections.
                yield return ClientVariablesCollectionMetadata;
                yield return SessionVariablesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return PreviousScreenCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlock))
            {
                // Three web items in the ICustomEvent shape. The server variant IServerWebBlock
                // leaves out NRWebFlows.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IWebBlockInstanceWidget))
            {
                // Same three items as IWebBlock.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebDestination))
            {
                // Four items: PreviousScreen, then the IWebDestinationWithUrl list.
                yield return PreviousScreenCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebDestinationWithUrl))
            {
                // Three items. IWebDestination puts PreviousScreen in front of this exact list.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebScreen))
            {
                // Same three items as IWebDestinationWithUrl. Nodes.WebScreen and
                // NRNodes.WebScreen each yield just one flow collection.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
            {
                // Nineteen items, identical to AbstractWidget.
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidgetWithVariables))
            {
                // Single WebFlows item, with no NRWebFlows counterpart.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(JoinCondition))
            {
                // Twenty items, unchanged from AttributeReference.
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Links.Condition))
            {
                // Nineteen items, identical to Assignment.
                yield return UserScriptActionsCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Links.Named))
            {
                // Processes alone, unlike Links.Condition, whose nineteen entries include
                // Processes among many others.
                yield return ProcessesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Links.Navigation))
            {
                // The three screen-flow collections, the same as AbstractScreenActionFlow.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Links.Relationship))
            {
                // EntityDiagrams only, the same single item as Nodes.DiagramEntity.
                yield return EntityDiagramsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ListType))
            {
                // ListTypes followed by the two type collections. MetaEntity and
                // MetaEntityAttribute follow the same three-item shape with MetaEntities first.
                yield return ListTypesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Locale))
            {
                // Single Locales item. The only other branches that yield Locales are
                // IIntermediateObject and IObjectWithMetadata.
                yield return LocalesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.LocalizedImage))
            {
                // Images only, without the References entry that AbstractImage adds.
                yield return ImagesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(MetaEntity))
            {
                // Three items, the same as MetaEntityAttribute.
                yield return MetaEntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(MetaEntityAttribute))
            {
                // Same three items as MetaEntity.
                yield return MetaEntitiesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(NewRuntime.AbstractTheme))
            {
                // NRThemes then References, the counterpart of the AbstractTheme pair.
                yield return NRThemesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(NewRuntime.ReferenceWebBlock))
            {
                // Single References item, as for NewRuntime.ReferenceWebScreen.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(NewRuntime.ReferenceWebScreen))
            {
                // One-item References result, matching NewRuntime.ReferenceWebBlock.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
            {
                // Twenty-five items copied from AbstractNode. NRNodes.AbstractContentNode, a
                // different type, yields only NRWebFlows.
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return EntityDiagramsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
            {
                // Twenty items in the IRefreshQueryTarget order. The concrete Nodes.DataSet yields
                // a different, fifteen-item list.
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
            {
                // Fifteen items: the AbstractQueryRecord set reordered with the web flows first.
                // AdvancedQuery, DataSet, SimpleQuery, ExcelToRecordList, RecordListToExcel, both
                // JSON nodes, both queue SMS nodes and RaiseError repeat this exact order.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
            {
                // Twenty-five items, unchanged from AbstractNode.
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return EntityDiagramsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AbstractQuery))
            {
                // Twenty items in the IRefreshQueryTarget order, unlike the fifteen for
                // SimpleQuery and AdvancedQuery.
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
            {
                // Twenty-five items, unchanged from AbstractNode, while the concrete SMS nodes
                // further down yield only SMSFlows.
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return EntityDiagramsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
            {
                // Twenty-five items, unchanged from AbstractNode.
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return EntityDiagramsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
            {
                // Same twenty-five-item AbstractNode list.
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return EntityDiagramsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
            {
                // Fifteen items in the AbstractExecuteAction order.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.AjaxRefresh))
            {
                // WebFlows only, as for IAjaxRefreshTarget.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.ApplicationPhone))
            {
                // Single SMSFlows item, like the other SMS-only node types.
                yield return SMSFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.Assign))
            {
                // Nineteen items: the Assignment set reordered with the web flows first. End,
                // ForEach, If, Start and Switch repeat this exact order.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.Comment))
            {
                // Twenty items: the AbstractNode list without Entities, References, MetaEntities,
                // BasicTypes and StructureTypes.
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return EntityDiagramsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.DataSet))
            {
                // Fifteen items in the AbstractExecuteAction order, five fewer than
                // AbstractDataSet.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.DiagramEntity))
            {
                // EntityDiagrams only, as for Links.Relationship.
                yield return EntityDiagramsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.Download))
            {
                // Single WebFlows item, with no NRWebFlows entry.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.EmailScreen))
            {
                // WebFlows only. NRNodes.EmailScreen is tested separately and yields NRWebFlows.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.End))
            {
                // Nineteen items in the Assign order.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.ErrorHandler))
            {
                // Fifteen items: the AbstractExecuteAction set with SMSFlows moved up to third
                // place.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
            {
                // Fifteen items in the AbstractExecuteAction order.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.ForEach))
            {
                // Nineteen items in the Assign order.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.If))
            {
                // Nineteen items in the Assign order. IIfWidget is a separate branch that yields
                // the widget list.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.InteractiveSMS))
            {
                // SMSFlows only, whereas QueueInteractiveSMS yields fifteen items.
                yield return SMSFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
            {
                // Fifteen items in the AbstractExecuteAction order, the same as JSONSerialize.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.JSONSerialize))
            {
                // Same fifteen items as JSONDeserialize.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.Outcome))
            {
                // Single Processes item, the same as the ProcessNodes branches.
                yield return ProcessesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
            {
                // Fifteen items in the AbstractExecuteAction order.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
            {
                // Same fifteen items as QueueBulkSMS.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.RaiseError))
            {
                // Fifteen items in the AbstractExecuteAction order. ErrorHandler holds the same
                // set with SMSFlows earlier.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
            {
                // Fifteen items, the same list as ExcelToRecordList.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.RefreshQuery))
            {
                // Only the two web-flow collections, far fewer than the twenty yielded for
                // IRefreshQueryTarget.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.SimpleQuery))
            {
                // Fifteen items in the AbstractExecuteAction order, the same as AdvancedQuery.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.SMSDestination))
            {
                // One-item SMSFlows result, like ISMSDestination.
                yield return SMSFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.SMSScreen))
            {
                // Single SMSFlows item.
                yield return SMSFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.Start))
            {
                // Nineteen items in the Assign order. ProcessNodes.Start, a different type, yields
                // only Processes.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.Switch))
            {
                // Nineteen items in the Assign order.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.WaitForMessage))
            {
                // Single SMSFlows item.
                yield return SMSFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.WebBlock))
            {
                // WebFlows only. NRNodes.WebBlock yields NRWebFlows instead.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.WebDestination))
            {
                // Both web-flow collections, unlike the single-collection Nodes web types around
                // it.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.WebEntry))
            {
                // Single WebFlows item.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.WebExternalSite))
            {
                // WebFlows only. NRNodes.WebExternalSite yields NRWebFlows.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Nodes.WebScreen))
            {
                // WebFlows only. NRNodes.WebScreen yields NRWebFlows.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(NREvents.AbstractClientSideEvent))
            {
                // NRWebFlows only. Most NR-prefixed branches below yield this same single item.
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(NREvents.AbstractLifecycleEvent))
            {
                // Single NRWebFlows item, the same as AbstractClientSideEvent.
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(NRFlows.AbstractClientActionFlow))
            {
                // ClientActionFlows alone. It is the one NRFlows branch that does not yield
                // NRWebFlows.
                yield return ClientActionFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(NRFlows.ClientScreenActionFlow))
            {
                // NRWebFlows only, as for DataScreenActionFlow.
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(NRFlows.DataScreenActionFlow))
            {
                // Single NRWebFlows item.
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(NRFlows.WebFlow))
            {
                // NRWebFlows only. Flows.WebFlow yields WebFlows.
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(NRNodes.AbstractContentNode))
            {
                // NRWebFlows only, compared with the twenty-five items of
                // Nodes.AbstractContentNode.
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(NRNodes.AbstractWebContentNode))
            {
                // Single NRWebFlows item. Nodes.AbstractWebContentNode yields twenty-five.
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(NRNodes.AbstractWebInteractiveContentNode))
            {
                // Single NRWebFlows item. Nodes.AbstractWebInteractiveContentNode yields
                // twenty-five.
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(NRNodes.EmailScreen))
            {
                // NRWebFlows only. Nodes.EmailScreen yields WebFlows.
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(NRNodes.JavascriptNode))
            {
                // Three items, also produced for JSInputParameter and JSOutputParameter.
                yield return NRWebFlowsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(NRNodes.TriggerEvent))
            {
                // Both web-flow collections, NRWebFlows first, the reverse of the order in
                // CustomEventHandler.
                yield return NRWebFlowsCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(NRNodes.WebBlock))
            {
                // Single NRWebFlows item.
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(NRNodes.WebExternalSite))
            {
                // NRWebFlows only, the counterpart of Nodes.WebExternalSite.
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(NRNodes.WebScreen))
            {
                // NRWebFlows only, the counterpart of Nodes.WebScreen.
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(NRNodes.WebScreenDataSet))
            {
                // Single NRWebFlows item.
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(NRWebWidgets.CustomWidget))
            {
                // NRWebFlows only. WebWidgets.CustomWidget yields WebFlows.
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(NRWebWidgets.ReferenceCustomWidget))
            {
                // References only, not NRWebFlows like NRWebWidgets.CustomWidget.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ProcessNodes.AbstractNamedProcessActivity))
            {
                // Processes only, as for all six ProcessNodes branches.
                yield return ProcessesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ProcessNodes.AbstractProcessActivity))
            {
                // Single Processes item.
                yield return ProcessesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ProcessNodes.ConditionalStart))
            {
                // Single Processes item.
                yield return ProcessesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ProcessNodes.HumanActivity))
            {
                // Single Processes item.
                yield return ProcessesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ProcessNodes.Start))
            {
                // Processes only. Nodes.Start yields nineteen items.
                yield return ProcessesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ProcessNodes.WaitActivity))
            {
                // Single Processes item.
                yield return ProcessesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Reference))
            {
                // References only. The Reference-prefixed types down to ReferenceWebFlow produce
                // this one item, except ReferenceParameterArgument.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ReferenceAction))
            {
                // Single References item.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Model.ReferenceClientAction))
            {
                // Single References item.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ReferenceEntity))
            {
                // Single References item.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ReferenceEntityAttribute))
            {
                // Single References item.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ReferenceEntityIndex))
            {
                // Single References item.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ReferenceFlowExceptionHandlingFlow))
            {
                // Single References item.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ReferenceImage))
            {
                // Single References item. WebWidgets.ReferenceImage is a separate branch that also
                // yields References.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ReferenceParameterArgument))
            {
                // WebFlows, not References, unlike its Reference-prefixed neighbours.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ReferenceResource))
            {
                // Single References item.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ReferenceStructure))
            {
                // Single References item.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ReferenceTheme))
            {
                // Single References item.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ReferenceWebBlock))
            {
                // Single References item.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ReferenceWebFlow))
            {
                // Single References item.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Role))
            {
                // Roles only, without the SystemRoles and References entries of AbstractRole.
                yield return RolesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Script))
            {
                // Scripts only, without the References entry of AbstractScript.
                yield return ScriptsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ScriptFlows.AbstractTutorial))
            {
                // Tutorials and ContextualTutorials, without the TutorialBlocks entry that the
                // tutorial node branches include.
                yield return TutorialsCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(TutorialBlock))
            {
                // Single TutorialBlocks item.
                yield return TutorialBlocksCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ScriptNodes.ExecuteScriptAction))
            {
                // Four items: UserScriptActions followed by the three tutorial collections.
                // Validate yields the same four.
                yield return UserScriptActionsCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ScriptNodes.ExecuteTutorialBlock))
            {
                // The three tutorial collections, shared with Pointer, Task and the four
                // TutorialWidgets branches.
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ScriptNodes.Pointer))
            {
                // Same three tutorial collections as ExecuteTutorialBlock.
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ScriptNodes.Task))
            {
                // Same three tutorial collections as ExecuteTutorialBlock.
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ScriptNodes.Validate))
            {
                // Same four items as ExecuteScriptAction.
                yield return UserScriptActionsCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(SimpleQueryRecord))
            {
                // Fifteen items, identical to AbstractQueryRecord.
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(SMSPattern))
            {
                // Single SMSFlows item.
                yield return SMSFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractTestCase))
            {
                // TestCases then TestCaseFolders. DataAssert and ExecuteQuery yield the same pair,
                // and none of the three includes TestStubs.
                yield return TestCasesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(TestNodes.DataAssert))
            {
                // Same pair as AbstractTestCase.
                yield return TestCasesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(TestNodes.ExecuteQuery))
            {
                // Same pair as AbstractTestCase.
                yield return TestCasesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Timer))
            {
                // Single Timers item.
                yield return TimersCollectionMetadata;
            }
            else if (typeof(Type) == typeof(TutorialWidgets.HighlightContainer))
            {
                // The three tutorial collections, as for every TutorialWidgets branch.
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(TutorialWidgets.List))
            {
                // Same three tutorial collections.
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(TutorialWidgets.SubTask))
            {
                // Same three tutorial collections.
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(TutorialWidgets.SubTasksContainer))
            {
                // Same three tutorial collections.
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractGlobalVariable))
            {
                // Two items. ClientVariables, the first collection in the AbstractVariable list,
                // is not included.
                yield return SessionVariablesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractInputParameter))
            {
                // Twenty-seven items, identical to IInputParameter.
                yield return ProcessesCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return PreviousScreenCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractOutputParameter))
            {
                // Twenty-six items: the IInputOrOutputParameter set without TestCases,
                // PreviousScreen, SMSFlows and TestCaseFolders.
                yield return ProcessesCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractQueryParameter))
            {
                // Fifteen items, identical to AbstractQueryRecord. AdvancedQueryParameter and
                // SimpleQueryParameter repeat it too.
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ActivityOutput))
            {
                // Single Processes item.
                yield return ProcessesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AdvancedQueryParameter))
            {
                // Same fifteen items as AbstractQueryParameter.
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(JSInputParameter))
            {
                // Same three items as JavascriptNode.
                yield return NRWebFlowsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(JSOutputParameter))
            {
                // Same three items as JavascriptNode and JSInputParameter.
                yield return NRWebFlowsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ProcessInput))
            {
                // Processes only. SyntheticInputParameter adds References.
                yield return ProcessesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ReferenceGenericInputParameter))
            {
                // References only. The two other Reference parameter branches right after it do
                // the same.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ReferenceGenericOutputParameter))
            {
                // Single References item.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ReferenceSerializableInputParameter))
            {
                // Single References item.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(SessionVariable))
            {
                // Single SessionVariables item.
                yield return SessionVariablesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(SimpleQueryParameter))
            {
                // Fifteen items in the AbstractQueryRecord order.
                yield return TestCasesCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Variables.SiteProperty))
            {
                // Single SiteProperties item.
                yield return SitePropertiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(SyntheticInputParameter))
            {
                // Processes then References, the AbstractProcessAction pair.
                yield return ProcessesCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebReferenceGenericInputParameter))
            {
                // WebReferences only, like the three other WebReference-prefixed branches.
                yield return WebReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebBlockCustomEvent))
            {
                // Both web-flow collections, as for CustomEventHandler.
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebReferenceMethod))
            {
                // Single WebReferences item.
                yield return WebReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebReferenceStructure))
            {
                // Single WebReferences item.
                yield return WebReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebReferenceStructureAttribute))
            {
                // Single WebReferences item.
                yield return WebReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebStyleSheet))
            {
                // Four items: the AbstractStyleSheet list without InvisibleStyleSheet and
                // References.
                yield return ThemesCollectionMetadata;
                yield return NRThemesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
            {
                // WebFlows only, as for OnNotify.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgetEvents.OnNotify))
            {
                // Single WebFlows item.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
            {
                // WebFlows then References, the server-side pair.
                yield return WebFlowsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance))
            {
                // References only, like the two Reference-named WebWidgets branches further down.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.AbstractSingleRecordTable))
            {
                // WebFlows only. Each WebWidgets branch yields this single item, except
                // AbstractReferenceWebBlockInstance, ReferenceImage and ReferencePlaceholder,
                // which yield References.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.AbstractSubmitWidget))
            {
                // Single WebFlows item.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance))
            {
                // Single WebFlows item. IWebBlockInstanceWidget yields three.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.Button))
            {
                // One WebFlows item for this concrete type. A request for the IWidget interface
                // yields nineteen, because matching is by exact type.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.ComboBox))
            {
                // Single WebFlows item.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.Container))
            {
                // Single WebFlows item.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.CustomWidget))
            {
                // WebFlows only. NRWebWidgets.CustomWidget yields NRWebFlows.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.EditRecord))
            {
                // Single WebFlows item.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.Image))
            {
                // Single WebFlows item.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.InlineExpression))
            {
                // WebFlows only, while the IInlineExpressionWidget interface yields nineteen.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.Input))
            {
                // Single WebFlows item.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.InputFilename))
            {
                // Single WebFlows item.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.Link))
            {
                // Single WebFlows item.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.ListBox))
            {
                // Single WebFlows item.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.ListRecords))
            {
                // Single WebFlows item.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.Placeholder))
            {
                // WebFlows only. IPlaceholderWidget yields three.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.ReferenceImage))
            {
                // References only. ReferenceImage tested earlier is a separate branch with the
                // same result.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder))
            {
                // References only, not WebFlows like WebWidgets.Placeholder.
                yield return ReferencesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.ShowRecord))
            {
                // Single WebFlows item.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.TableRecords))
            {
                // Single WebFlows item.
                yield return WebFlowsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(WebWidgets.WebBlockInstance))
            {
                // Single WebFlows item, the last explicit branch before the fallback.
                yield return WebFlowsCollectionMetadata;
            }
            else
            {
                // Reached by any type argument not listed above, and only once enumeration starts.
                // The runtime System.Type is passed on. No yield follows, so if the call returns
                // normally the sequence is empty. If it throws, the exception comes out of the
                // caller's first MoveNext, not out of the call to
                // GetCollectionsThatMayHaveChildrenOfType itself.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        #endregion
    }
}
