/*
 * Describes the Validate script node to the model framework and lists its collections by element
 * type. The nested Kind supplies the tag, display name, icon, default property, software unit
 * class, property list and child collections. It also builds Validate instances for loading,
 * merging and insertion, and decides which parent kinds may hold the node. The scope cache and
 * scope entry add nothing beyond typed access to their owner. The two static lookups match by
 * exact type equality and send any other argument to the base object's type check.
 */
using System.Collections.Generic;
using System.Linq;
using C5;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Scope;

using ScriptNodes = ServiceStudio.Model.ScriptNodes;

namespace ServiceStudio.Model {
    public static partial class ScriptNodes {
        public sealed partial class Validate : AbstractNode, IObjectWithWritableLabel {
            public sealed partial class Kind : AbstractNodeKind<ScriptNodes.Validate.Kind> {
                /// <summary>
                /// Set once by the static constructor, which runs before Kind is first used, so
                /// Icon always returns the loaded value.
                /// </summary>
                private static readonly Icon _icon;
                public override string TagName {
                    get {
                        return "ScriptNodes.Validate";
                    }
                }
                public override string DisplayName {
                    get {
                        return "Validate";
                    }
                }
                public override Icon Icon {
                    get {
                        return _icon;
                    }
                }
                /// <summary>
                /// Validate nodes are left out of auto-documentation.
                /// </summary>
                public override bool ExcludeFromAutoDoc {
                    get {
                        return true;
                    }
                }
                
                /// <summary>
                /// Loading and merging both rebuild a node from an existing key, so these two
                /// factories are identical. Insertion under a parent uses the parent constructor
                /// instead.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new ScriptNodes.Validate(key);
                }
                
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new ScriptNodes.Validate(key);
                }
                
                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent) {
                    return new ScriptNodes.Validate(parent);
                }
                
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    // Both conditions must hold. The base check must pass, and the parent must be
                    // either any task-validations flow kind (any subclass, because of the is test)
                    // or exactly the singleton flow kind of a user script action (reference
                    // equality). Example: another script action flow kind that is not a
                    // task-validations kind fails the second test.
                    return BaseIsAllowedInKind(parentKind) && (parentKind is ScriptFlows.AbstractTaskValidationsKind || parentKind == ScriptFlows.AbstractScriptActionFlowKind<ScriptFlows.UserScriptAction.Kind>.Instance);
                }
                
                /// <summary>
                /// Condition is the property the framework treats as this node's default.
                /// </summary>
                public sealed override PropertyDescriptor DefaultPropertyForKind {
                    get {
                        return ScriptNodes.Validate.ConditionPropertyDescriptor;
                    }
                }
                
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.ScriptAction;
                    }
                }
                
                /// <summary>
                /// Yields five descriptor and metadata pairs: X, Y and the disabled flag from
                /// AbstractNode, then Label and Condition from Validate.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Validate.LabelPropertyDescriptor, ScriptNodes.Validate.LabelPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Validate.ConditionPropertyDescriptor, ScriptNodes.Validate.ConditionPropertyMetadata);
                    }
                }
                
                /// <summary>
                /// Validate declares no runtime properties, so callers get an empty sequence rather
                /// than null.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }
                
                /// <summary>
                /// The child collections are Links from AbstractNode and Validate's own Metadata,
                /// in that order.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return ScriptNodes.Validate.MetadataCollectionMetadata;
                    }
                }
                
                public Kind() {
                }
                
                static Kind() {
                    _icon=ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Validate.ico");
                }
            }
            
            /// <summary>
            /// AddEntries only calls the base version, so the scope entries are exactly those any
            /// AbstractNode cache would add.
            /// </summary>
            private class ValidateScopeCache : AbstractNode.AbstractNodeScopeCache {
                private ScriptNodes.Validate Owner {
                    get {
                        return (ScriptNodes.Validate)(object)owner;
                    }
                }
                public ValidateScopeCache(ScriptNodes.Validate owner) : base(owner) {
                }
                
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }
            /// <summary>
            /// Gives typed access to the Validate that owns this entry and adds no entries or
            /// behavior beyond the base.
            /// </summary>
            private class ValidateScopeEntry : AbstractNode.AbstractNodeScopeEntry {
                private ScriptNodes.Validate Owner {
                    get {
                        return (ScriptNodes.Validate)(object)OwnerObject;
                    }
                }
                
                public ValidateScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ScriptNodes.Validate owner) : base(parent, context, owner) {
                }
            }

            /// <summary>
            /// For IIntermediateObject this yields Metadata and then Links, while the scoped lookup
            /// below yields only Metadata. For IObjectWithMetadata both methods yield only Links.
            /// Any other argument yields nothing, after the base type check runs on first
            /// enumeration.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetCollectionsOfType<Type>() {
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return ScriptNodes.Validate.MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                    yield return AbstractNode.LinksCollectionMetadata;
                else AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// The scoped variant maps IIntermediateObject to Metadata alone and leaves Links out.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetCollectionsOfTypeReferedInScope<Type>() {
                if (typeof(Type) == typeof(IIntermediateObject))
                    yield return ScriptNodes.Validate.MetadataCollectionMetadata;
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                    yield return AbstractNode.LinksCollectionMetadata;
                else AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
