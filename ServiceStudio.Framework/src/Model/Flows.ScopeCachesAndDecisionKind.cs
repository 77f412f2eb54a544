/*
 * Defines scope caches and scope entries for several flow types that are nested in the partial
 * Flows class, plus the kind descriptor for the Decision action. Each cache's AddEntries first
 * calls the base so that inherited entries are registered, then adds its own. Of the caches here,
 * only the system action cache adds anything more: its input and output parameters, each
 * collection skipped when AvoidEntry says so. The Decision Kind tells loading and merging how to
 * build instances, which parent kind may hold one, and which properties and child collections it
 * has.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public abstract partial class AbstractScreenActionFlow : AbstractContentNodeActionFlow, IDownloadAndOpenTarget
        {
        }

        public abstract partial class AbstractScreenFlow : AbstractFlow, IScreenFlow, IDownloadAndOpenTarget, IObjectWithChangeTracking
        {
            /// <summary>
            /// The AddEntries override only defers to the base, so a screen flow's cache holds
            /// exactly the entries its base cache builds.
            /// </summary>
            protected class AbstractScreenFlowScopeCache : AbstractFlowScopeCache
            {
                private
                AbstractScreenFlow Owner
                {
                    get { return ((AbstractScreenFlow)(owner)); }
                }
                public AbstractScreenFlowScopeCache(AbstractScreenFlow owner) : base(owner)
                {
                }
                protected override void AddEntries()
                {
                    // Keeping the base call preserves the inherited entries; removing it would
                    // leave this scope without them.
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Adds no state or behaviour beyond its base entry; the constructor passes parent,
            /// context and owner through unchanged.
            /// </summary>
            protected class AbstractScreenFlowScopeEntry : AbstractFlowScopeEntry
            {
                private
                AbstractScreenFlow Owner
                {
                    get { return ((AbstractScreenFlow)(OwnerObject)); }
                }

                public AbstractScreenFlowScopeEntry(ScopeEntry parent, AbstractObject context, AbstractScreenFlow owner) : base(parent, context, owner)
                {
                }
            }
        }


        public abstract partial class AbstractServerExceptionHandlingFlow : AbstractExceptionHandlingFlow
        {
            /// <summary>
            /// Like the screen flow cache, this contributes nothing beyond the exception handling
            /// flow cache it derives from.
            /// </summary>
            protected class AbstractServerExceptionHandlingFlowScopeCache : AbstractExceptionHandlingFlowScopeCache
            {
                private
                AbstractServerExceptionHandlingFlow Owner
                {
                    get { return ((AbstractServerExceptionHandlingFlow)(owner)); }
                }
                public AbstractServerExceptionHandlingFlowScopeCache(AbstractServerExceptionHandlingFlow owner) : base(owner)
                {
                }
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            protected class AbstractServerExceptionHandlingFlowScopeEntry : AbstractExceptionHandlingFlowScopeEntry
            {
                private
                AbstractServerExceptionHandlingFlow Owner
                {
                    get { return ((AbstractServerExceptionHandlingFlow)(OwnerObject)); }
                }

                public AbstractServerExceptionHandlingFlowScopeEntry(ScopeEntry parent, AbstractObject context, AbstractServerExceptionHandlingFlow owner) : base(parent, context, owner)
                {
                }
            }
        }

        public abstract partial class AbstractSystemAction : AbstractStandaloneActionFlow, IInputParametersProvider, IReferedByName
        {
            /// <summary>
            /// Builds the scope for a system action, which unlike the sibling caches here adds the
            /// action's parameters on top of the inherited entries.
            /// </summary>
            protected class AbstractSystemActionScopeCache : AbstractStandaloneActionFlowScopeCache
            {
                private
                AbstractSystemAction Owner
                {
                    // Casts the stored owner back to the system action so AddEntries can reach its
                    // parameter collections.
                    get { return ((AbstractSystemAction)(owner)); }
                }
                public AbstractSystemActionScopeCache(AbstractSystemAction owner) : base(owner)
                {
                }
                protected override void AddEntries()
                {
                    // Base entries go in first, then inputs, then outputs, so parameters are added
                    // after anything the standalone action flow cache registers.
                    base.AddEntries();
                    // AvoidEntry is checked separately per collection, so inputs can be left out
                    // while outputs are still added, or the reverse.
                    if (!AvoidEntry(InputParametersCollectionMetadata))
                    {
                        Owner.InputParameters.Apply((obj) =>
                        {
                            // Each parameter Apply passes in is cast to IReferedInScope; an item
                            // that does not implement it makes the cast throw an
                            // InvalidCastException.
                            Add((IReferedInScope)obj);
                            return;
                        });
                    }
                    // Same pattern as the inputs, driven by the output collection's own metadata.
                    if (!AvoidEntry(OutputParametersCollectionMetadata))
                    {
                        Owner.OutputParameters.Apply((obj) =>
                        {
                            Add((IReferedInScope)obj);
                            return;
                        });
                    }
                }
            }

            protected class AbstractSystemActionScopeEntry : AbstractStandaloneActionFlowScopeEntry
            {
                private
                AbstractSystemAction Owner
                {
                    get { return ((AbstractSystemAction)(OwnerObject)); }
                }

                public AbstractSystemActionScopeEntry(ScopeEntry parent, AbstractObject context, AbstractSystemAction owner) : base(parent, context, owner)
                {
                }
            }
        }

        public sealed partial class Decision : AbstractActivityNodeAction
        {
            public sealed partial class Kind : AbstractActivityNodeActionKind<Kind>
            {
                public Kind()
                {
                }

                public override string TagName => "Flows.Decision";

                public override string DisplayName => "Decision";

                public override bool ExcludeFromAutoDoc => true;

                /// <summary>
                /// Loading and merging both produce a plain Decision for the given key; the two
                /// paths differ in no other way.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new Decision(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new Decision(key);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Both conditions must hold: the base check and a parent kind equal to the
                    // process Decision kind's Instance. Any other parent kind is refused even if
                    // the base check passes.
                    return BaseIsAllowedInKind(parentKind) && parentKind == ProcessNodes.AbstractNamedProcessActivityKind<ProcessNodes.Decision.Kind>.Instance;
                }

                public override string DocName => "DecisionAction";
                /// <summary>
                /// The flags are combined bitwise, so this unit is marked as compiled, having a
                /// flow and not bindable all at once.
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.IsMustBeCompiled | SoftwareUnitClass.Has__Flow | SoftwareUnitClass.Cannot__Bind;

                /// <summary>
                /// Yields six pairs lazily in a fixed order; each descriptor is cast to
                /// PropertyDescriptor so the pair matches the declared element type.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create((PropertyDescriptor)UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    }
                }

                /// <summary>
                /// Returns an empty sequence rather than null, so callers can enumerate it without
                /// a null check.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

                /// <summary>
                /// Lists four child collections, yielded lazily in this order each time the
                /// property is enumerated.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return NodesShownInESpaceTreeCollectionMetadata;
                        yield return NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return LocalVariablesCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// Private because only Decision uses it; AddEntries adds nothing to what the activity
            /// node action cache provides.
            /// </summary>
            private class DecisionScopeCache : AbstractActivityNodeActionScopeCache
            {
                private Decision Owner
                {
                    get { return ((Decision)(owner)); }
                }
                public DecisionScopeCache(Decision owner) : base(owner)
                {
                }
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Adds no state beyond its base; the constructor forwards parent, context and owner as
            /// given.
            /// </summary>
            private class DecisionScopeEntry : AbstractActivityNodeActionScopeEntry
            {
                private Decision Owner
                {
                    get { return ((Decision)(OwnerObject)); }
                }

                public DecisionScopeEntry(ScopeEntry parent, AbstractObject context, Decision owner) : base(parent, context, owner)
                {
                }
            }
        }
    }
}
