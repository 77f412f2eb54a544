/*
 * Describes two process-node element types. For ConditionalStart, it reports any previous name
 * recorded by the previous event provider. It also maps a requested element type to the node's
 * child collections that hold elements of that type, and runs a type check when nothing matches.
 * For Decision, the nested Kind class supplies the type's tag, display name and icon, the
 * factories used when loading, merging or creating in a parent, and fixed tree, help and
 * documentation attributes. All of this reads static metadata or constants, so no call order is
 * required.
 */
using System.Collections.Generic;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {
        public sealed partial class ConditionalStart : AbstractNamedProcessActivity, BridaNia.Model.Processes.Nodes.IConditionalStartNode, ITriggerWithFiltersOwner, ITopLevelReferenceableElement, IObjectWithWritableName, IObjectWithDescription, IDownloadAndOpenTarget, IObjectWithChangeTracking, IInputParametersProvider, IReferedByName, IEventConsumer, IObjectWithPropertiesReferedByName, IReferer
        {
            #region Presentation properties

            /// <summary>
            /// Iterator yielding zero or one name. Because it is lazy, PreviousEventProviderValue
            /// is read when the caller enumerates, not when the method is called, so a later change
            /// to the provider is seen by a sequence that has not been enumerated yet.
            /// </summary>
            public override IEnumerable<string> GetPreviousNames()
            {
                // With no previous event provider the sequence is empty rather than null, so
                // callers can enumerate it without a null check.
                if (PreviousEventProviderValue != null)
                {
                    // The provider's PreviousName is yielded as it stands, with no filtering of
                    // its value.
                    yield return PreviousEventProviderValue.PreviousName;
                }
            }

            /// <summary>
            /// Returns the collection metadata for the given the type
            /// </summary>
            private static IEnumerable<CollectionMetadata> CollectionMetadataForType<Type>()
            {
                // The generic parameter is named Type, so typeof(Type) is the type argument, not
                // System.Type. Matching is by exact type equality, not assignability: a subclass
                // of one of the listed types matches no branch and falls through to the final
                // check.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractActionSignature))
                {
                    yield return ConditionalStart.ActivityActionsCollectionMetadata;
                    // Every matching branch ends with yield break, so at most one branch
                    // contributes. Because the comparisons are exact, at most one can match
                    // anyway, so reordering the branches does not change any result.
                    yield break;
                } // if
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractActivityElementAction))
                {
                    yield return ConditionalStart.ActivityActionsCollectionMetadata;
                    yield break;
                } // if
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractElementActionSignature))
                {
                    yield return ConditionalStart.ActivityActionsCollectionMetadata;
                    yield break;
                } // if
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable))
                {
                    yield return ConditionalStart.ActivityOutputParametersCollectionMetadata;
                    yield break;
                } // if
                // Flow activity actions map to the callbacks collection, not the actions
                // collection. The signature and element-action types above map to the actions
                // collection instead.
                if (typeof(Type) == typeof(ServiceStudio.Model.Flows.AbstractActivityAction))
                {
                    yield return ConditionalStart.ActivityCallbacksCollectionMetadata;
                    yield break;
                } // if
                if (typeof(Type) == typeof(ServiceStudio.Model.Flows.AbstractActivityCallback))
                {
                    yield return ConditionalStart.ActivityCallbacksCollectionMetadata;
                    yield break;
                } // if
                // The only branch besides IIntermediateObject and IObjectWithChangeTracking that
                // yields two collections. CollectionMetadataForType<IAction>() enumerates the
                // callbacks metadata first, then the actions metadata, so consumers that take the
                // first item get callbacks.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    yield return ConditionalStart.ActivityCallbacksCollectionMetadata;
                    yield return ConditionalStart.ActivityActionsCollectionMetadata;
                    yield break;
                } // if
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    yield return ConditionalStart.ActivityActionsCollectionMetadata;
                    yield break;
                } // if
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget))
                {
                    yield return ConditionalStart.ActivityActionsCollectionMetadata;
                    yield break;
                } // if
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IGlobalExecuteActionTarget))
                {
                    yield return ConditionalStart.ActivityActionsCollectionMetadata;
                    yield break;
                } // if
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    yield return ConditionalStart.ActivityOutputParametersCollectionMetadata;
                    yield break;
                } // if
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    yield return ConditionalStart.ActivityOutputParametersCollectionMetadata;
                    yield break;
                } // if
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return ConditionalStart.ActivityActionsCollectionMetadata;
                    yield break;
                } // if
                // Combines metadata inherited from AbstractProcessActivity with this node's event
                // filters, in that order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return ProcessNodes.AbstractProcessActivity.MetadataCollectionMetadata;
                    yield return ConditionalStart.EventFiltersCollectionMetadata;
                    yield break;
                } // if
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return ConditionalStart.ActivityOutputParametersCollectionMetadata;
                    yield return ConditionalStart.ActivityCallbacksCollectionMetadata;
                    yield break;
                } // if
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return ConditionalStart.ActivityOutputParametersCollectionMetadata;
                    yield break;
                } // if
                // The widest case, with five items: the links collection declared on AbstractNode,
                // then output parameters, callbacks, actions and event filters.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return ConditionalStart.ActivityOutputParametersCollectionMetadata;
                    yield return ConditionalStart.ActivityCallbacksCollectionMetadata;
                    yield return ConditionalStart.ActivityActionsCollectionMetadata;
                    yield return ConditionalStart.EventFiltersCollectionMetadata;
                    yield break;
                } // if
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return ConditionalStart.ActivityOutputParametersCollectionMetadata;
                    yield break;
                } // if
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return ConditionalStart.ActivityOutputParametersCollectionMetadata;
                    yield break;
                } // if
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return ConditionalStart.ActivityOutputParametersCollectionMetadata;
                    yield break;
                } // if
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return ConditionalStart.ActivityOutputParametersCollectionMetadata;
                    yield break;
                } // if
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return ConditionalStart.ActivityOutputParametersCollectionMetadata;
                    yield return ConditionalStart.ActivityActionsCollectionMetadata;
                    yield break;
                } // if
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return ConditionalStart.ActivityOutputParametersCollectionMetadata;
                    yield break;
                } // if
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return ConditionalStart.ActivityOutputParametersCollectionMetadata;
                    yield break;
                } // if
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return ConditionalStart.ActivityOutputParametersCollectionMetadata;
                    yield break;
                } // if
                // The parameter- and variable-related types from here up to IReferenceableElement
                // all resolve to the single output-parameters collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractOutputParameter))
                {
                    yield return ConditionalStart.ActivityOutputParametersCollectionMetadata;
                    yield break;
                } // if
                if (typeof(Type) == typeof(ServiceStudio.Model.Variables.ActivityOutput))
                {
                    yield return ConditionalStart.ActivityOutputParametersCollectionMetadata;
                    yield break;
                } // if
                // Reached only when no branch matched. The check runs only when enumeration gets
                // this far, and the sequence stays empty unless the check throws.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;

            }

            #endregion
        }

        /// <summary>
        /// A decision node type
        /// </summary>
        public sealed partial class Decision : AbstractNamedProcessActivity, BridaNia.Model.Processes.Nodes.IDecisionNode, INodeWithFlow
        {
            #region Types

            public sealed partial class Kind : AbstractNamedProcessActivityKind<Kind>
            {
                /// <summary>
                /// Static and read-only, so it can only be assigned by a static initializer or
                /// static constructor. The Icon property returns this same shared value for every
                /// caller.
                /// </summary>
                private static readonly Icon _icon;
                #region AbstractObjectKind Prop overrides

                /// <summary>
                /// TagName carries the ProcessNodes prefix, while DisplayName is the bare
                /// user-facing name.
                /// </summary>
                public override string TagName => "ProcessNodes.Decision";
                public override string DisplayName => "Decision";
                public override Icon Icon => _icon;

                #endregion

                #region Parameterless creation

                /// <summary>
                /// Behavior of system on loading of this object type: Should invoke this object type's new instance constructor
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    // The loader path builds the element from its key alone, with no parent,
                    // through the key-only constructor.
                    return new Decision(key);
                }

                /// <summary>
                /// Behavior of system during a merge operation: Should invoke this object type's new instance constructor
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    // Merge uses the same key-only constructor as loading, so both paths produce
                    // an instance built the same way from the key.
                    return new Decision(key);
                }

                #endregion

                #region Parameterized creation

                /// <summary>
                /// Behavior of system on Element creation flow. Should invoke this object type's parented constructor and return the new instance.
                /// </summary>
                /// <param name="parent">The parent of the eventual element being created</param>
                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                {
                    // The element-creation path uses the parented constructor instead, passing the
                    // given parent and null as the second argument.
                    return new Decision(parent, null);
                }

                #endregion

                #region Attributes

                /// <summary>
                /// These attribute overrides are constants. The Decision kind is shown in the
                /// eSpace tree, has a fixed help id, and is included in documentation summaries.
                /// </summary>
                public override bool IsShownInESpaceTree => true;
                public override int HelpId => 17012;
                /// <summary>
                /// IsSoftwareUnit is true here, and SoftwareUnitClass below names the Decision
                /// class.
                /// </summary>
                public override bool IsSoftwareUnit => true;
                public override string DocName => "Decision";
                public override bool DocSummary => true;
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass =>
                    BridaNia.Model.Implementation.SoftwareUnitClass.Decision;

                #endregion
            }

            #endregion
        }
    }
}
