/*
 * Defines AppliesTo, a sealed task-validations node, and its Kind, which the model uses to create
 * instances, check where they may be placed and list their properties and child collections. Kind
 * builds an instance the same way whether it comes from the loader or from a merge. Placement
 * needs the base rule to pass and the parent to be the Tutorial kind. The nested scope cache and
 * scope entry types add nothing of their own, so scope lookup for AppliesTo follows
 * AbstractTaskValidations, which brings the local variables into scope.
 */
using System.Collections.Generic;
using System.IO;

using ModelPropertyDescriptors = ServiceStudio.Model.PropertyDescriptors;
using Undo = ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ObjectKey = BridaNia.ObjectKeys.ObjectKey;
using MetaModel = BridaNia.ObjectKeys;
using System.Linq;
using Serialization = ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.Properties;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        /// <content>
        /// Represents the public class AppliesTo from the model
        /// </content>
        public sealed partial class AppliesTo : AbstractTaskValidations {
            #region Kind

            /// <content>
            /// Represents the public class Kind
            /// </content>
            public new sealed partial class Kind : ScriptFlows.AbstractTaskValidationsKind<ScriptFlows.AppliesTo.Kind> {
                /// <inheritdoc/>
                public override string TagName { get {return "ScriptFlows.AppliesTo";}}
                /// <inheritdoc/>
                public override string DisplayName { get { return "Applies To"; }}
                /// <inheritdoc/>
                public override bool ExcludeFromAutoDoc { get { return true; }}
                /// <inheritdoc/>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    // On load, each object becomes a new AppliesTo carrying the given key; no
                    // other state is set here.
                    return new AppliesTo(key);
                }
                /// <inheritdoc/>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    // Merge builds instances exactly as loading does, so a change to construction
                    // needs to be made in both places.
                    return new AppliesTo(key);
                }
                /// <inheritdoc/>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // The && short-circuits, so the comparison runs only when BaseIsAllowedInKind
                    // passes. Any parent kind other than the Tutorial.Kind.Instance singleton is
                    // then refused, even where the base rule would allow it.
                    return BaseIsAllowedInKind(parentKind) && parentKind == Tutorial.Kind.Instance;
                }

                /// <inheritdoc/>
                public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.INTE_Tutorial; } }
                /// <inheritdoc/>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair <ModelPropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties { 
                    // A lazy iterator that yields two pairs in a fixed order, the user read-only
                    // sessions property first and HasValidations second. Callers that enumerate
                    // properties see them in this order.
                    get {
                        yield return BridaNia.RuntimeCommon.Pair.Create<ModelPropertyDescriptors.PropertyDescriptor, PropertyMetadata>(UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                        // The descriptor and the metadata both come from AbstractTaskValidations,
                        // so this pair reads what its static setup assigned.
                        yield return BridaNia.RuntimeCommon.Pair.Create<ModelPropertyDescriptors.PropertyDescriptor, PropertyMetadata>(HasValidationsPropertyDescriptor, HasValidationsPropertyMetadata);
                    } 
                }
                /// <inheritdoc/>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>();}}
                /// <inheritdoc/>
                public override IEnumerable<CollectionMetadata> Children { 
                    // The first three collection metadata objects are inherited.
                    // LocalVariablesCollectionMetadata comes last and is the same object the scope
                    // cache passes to AvoidEntry before it adds local variables.
                    get {
                        yield return NodesShownInESpaceTreeCollectionMetadata;
                        yield return NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return LocalVariablesCollectionMetadata; 
                    }
                }


                #region Construction
                /// <summary>
                /// Constructs an AppliesToKind object.
                /// </summary>
                public Kind()
                {
                }

                #endregion
            }
            #endregion

        #region Scope
            /// <summary>
            /// Class that implements the reference cache for AppliesTo objects.
            /// </summary>
            private class AppliesToScopeCache : AbstractTaskValidationsScopeCache {
                /// <summary>
                /// Casts the base owner field. The only constructor takes an AppliesTo, so the cast
                /// holds for caches built through it.
                /// </summary>
                private AppliesTo Owner {
                    get {
                        return (AppliesTo) owner;
                    }
                }

                /// <inheritdoc/>
                protected override void AddEntries()
                {
                    // Only defers to the base, which adds the inherited entries and then each
                    // local variable, unless AvoidEntry rejects the local-variables collection.
                    base.AddEntries();
                }

#pragma warning disable CA2214
                /// <summary>
                /// Constructs a scope cache object
                /// </summary>
                public AppliesToScopeCache(AppliesTo owner) : base(owner)
                {
                }
#pragma warning restore CA2214

            }

            /// <summary>
            /// Class that implements the general scope mechanics for AppliesTo objects.
            /// </summary>
            private class AppliesToScopeEntry : AbstractTaskValidationsScopeEntry {

                /// <summary>
                /// Same cast on OwnerObject; the constructor accepts only an AppliesTo, so entries
                /// built through it always cast successfully.
                /// </summary>
                private AppliesTo Owner {
                    get {
                        return (AppliesTo) OwnerObject;
                    }
                }

                /// <summary>
                /// Constructs a scope entry object
                /// </summary>
                public AppliesToScopeEntry(ScopeEntry parent, AbstractObject context, AppliesTo owner) : base(parent, context, owner) {}
            }

        #endregion
        }
    }
}
