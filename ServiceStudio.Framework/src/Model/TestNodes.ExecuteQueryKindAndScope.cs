/*
 * Supplies the model metadata and scope support for the ExecuteQuery test node. The nested Kind
 * class tells the framework how to build ExecuteQuery instances (from a loader, on merge, or
 * inside a parent), where the node may be placed, which properties and child collections it has,
 * and which runtime values it exposes. The scope cache adds nothing beyond its base. The scope
 * entry lists the base children and then appends the List and Count runtime values under the
 * Locals folder. The type of List is resolved lazily from the node's Type, with an unknown record
 * list type as the fallback.
 */
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
    public static partial class TestNodes
    {      
        public sealed partial class DataAssert : AbstractAssert
        {
        }

        public sealed partial class ExecuteQuery : AbstractNode, IBreakpointable, IWatchable, IObjectWithTypeDependentOnRecordDefinition, IObjectWithCalculatedName, IReferedInScope, IReferedByName, IObjectWithWritableName
        {
            #region Kind Properties and Methods
            public sealed partial class Kind : AbstractNodeKind<Kind>
            {
                /// <summary>
                /// Set once by the static constructor and shared by every ExecuteQuery node.
                /// </summary>
                private static readonly Icon _icon;
                public override string TagName => "TestNodes.ExecuteQuery";
                public override string DisplayName => "Execute Query";

                public override Icon Icon => _icon;
                public override bool ExcludeFromAutoDoc => true;

                /// <summary>
                /// The loader and merge paths both rebuild the node from an existing object key,
                /// while CreateInstanceInParent creates a fresh node attached to the given parent,
                /// passing null as its second argument.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new ExecuteQuery(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new ExecuteQuery(key);
                }
                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                {
                    return new ExecuteQuery(parent, null);
                }
                /// <summary>
                /// Both checks must pass: the base rules must allow the parent, and the parent kind
                /// must be a test case kind, so any other parent kind is refused.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind)
                        && (parentKind is TestFlows.AbstractTestCaseKind);
                }
                public override bool AutoOpenOnCreateByDrop => true;

                public override string DocName => "ExecuteQuery";

                public override bool IsTopLevelScopeEntry => true;

                public Kind() 
                {
                }

                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ExecuteSimpleQuery.ico");
                }

                /// <summary>
                /// Query is both the default and the navigation property, so these two stay pointed
                /// at the same descriptor.
                /// </summary>
                public sealed override PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind => QueryPropertyDescriptor;

                public sealed override PropertyDescriptors.PropertyDescriptor NavigationProperty => QueryPropertyDescriptor;

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.ASTSimpleQuery;
                    }
                }

                /// <summary>
                /// The iterator runs again on each enumeration, yielding the same nine descriptor
                /// and metadata pairs in this fixed order.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(QueryPropertyDescriptor, QueryPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(MaxRecordsPropertyDescriptor, MaxRecordsPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CustomNamePropertyDescriptor, CustomNamePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CustomNameIsSuffixPropertyDescriptor, CustomNameIsSuffixPropertyMetadata);
                    }
                }

                /// <summary>
                /// Each triplet holds a runtime value's name, a flag (false for both), and a type
                /// name. These names match the ones yielded by
                /// ExecuteQueryScopeEntry.GetRuntimeProperties, so renaming one side without the
                /// other makes them disagree.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        yield return BridaNia.RuntimeCommon.Triplet.Create("List", false, "RecordList");
                        yield return BridaNia.RuntimeCommon.Triplet.Create("Count", false, "LongInteger");
                    }
                }

                /// <summary>
                /// The node owns three child collections: links, arguments and metadata, yielded in
                /// that order.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return LinksCollectionMetadata;
                        yield return ArgumentsCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }
            }
            #endregion

            #region Scopes
            /// <summary>
            /// AddEntries only calls the base implementation, so this cache holds the same entries
            /// as any AbstractNodeScopeCache for the owner.
            /// </summary>
            class ExecuteQueryScopeCache : AbstractNodeScopeCache
            {
                /// <summary>
                /// The cast holds because the only constructor takes an ExecuteQuery owner.
                /// </summary>
                private ExecuteQuery Owner => (ExecuteQuery)owner;

                public ExecuteQueryScopeCache(ExecuteQuery owner) : base(owner)
                {

                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            partial class ExecuteQueryScopeEntry : AbstractNodeScopeEntry
            {
                private ExecuteQuery Owner => (ExecuteQuery)OwnerObject;

                public ExecuteQueryScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ExecuteQuery owner) : base(parent, context, owner) { }

                /// <summary>
                /// Places this entry under the Locals folder of the scope tree.
                /// </summary>
                public override string ScopeTreeFolder => "Locals";

                protected override IEnumerable<ServiceStudio.Scope.ScopeEntry> GetChildren()
                {
                    // The base children come first and the two runtime properties are appended
                    // after them, so List and Count are always the last children.
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }

                private IEnumerable<ServiceStudio.Scope.ScopeEntry> GetRuntimeProperties()
                {
                    // The type is supplied through a delegate, so a change to Owner.Type made
                    // after this entry is built is still seen. When Type is null, for example
                    // before a record definition is chosen, an unknown record list type from the
                    // owner's eSpace is used instead.
                    yield return new ServiceStudio.Scope.RuntimeProperty(this, context, "List", false, 
                                                            () => Owner.Type ?? BasicTypes.GetUnknownRecordListType(OwnerESpace));
                    // Count always has the fixed LongInteger type, matching the type name that
                    // Kind.RuntimeProperties declares for it.
                    yield return new ServiceStudio.Scope.RuntimeProperty(this, context, "Count", false, BridaNia.RuntimeCommon.TypeKind.LongInteger);
                }
            }
            #endregion
        }
    }
}
