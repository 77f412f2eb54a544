using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {  
        public abstract partial class AbstractQuery : AbstractNode, IDownloadAndOpenTarget, IQueryInstanceProvider, IReferedInScope, IReferedByName, IWatchable, ITestableObject, IInputParametersProvider, IObjectWithLicensedCache, IObjectWithChangeTracking, IObjectWithProfilerMetrics, ITypeSuggestionsProvider, IRefreshQueryTarget, IObjectWithTypeDependentOnRecordDefinition, IObjectWithDescription, IObjectWithWritableName, IReferer
        {
            protected partial class AbstractQueryScopeEntry : AbstractNodeScopeEntry
            {
                /// <summary>
                /// These are the runtime values a query exposes to expressions; each property is
                /// created with a false flag.
                /// </summary>
                public override IEnumerable<ScopeEntry> OverridableEntries
                {
                    get
                    {
                        // The List type falls back to an unknown record list type when the owner
                        // has no type yet, so expressions that use List still get a type instead
                        // of null.
                        yield return new RuntimeProperty(this, context, "List",  false, () => Owner.Type ?? BasicTypes.GetUnknownRecordListType(OwnerESpace));
                        yield return new RuntimeProperty(this, context, "Count", false, TypeKind.Integer);
                    }
                }
            }
        }

        public sealed partial class AdvancedQuery : AbstractQuery, IInputParametersProvider, IReferedByName, IBreakpointable
        {        
            public sealed partial class Kind : AbstractQueryKind<Kind>
            {
                /// <summary>
                /// This yields the properties an advanced query owns, one descriptor and metadata
                /// pair for each. The SQL text comes last, after the position, naming, limit, type
                /// and change-tracking properties.
                /// </summary>
                public IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> OwnedPropertyMetadata
                {
                    get
                    {
                        yield return Pair.Create(XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create(YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create(TimeoutPropertyDescriptor, TimeoutPropertyMetadata);
                        yield return Pair.Create(CachePropertyDescriptor, CachePropertyMetadata);
                        yield return Pair.Create(MaxRecordsPropertyDescriptor, MaxRecordsPropertyMetadata);
                        // The test record limit is listed separately from MaxRecords, so each
                        // limit has its own descriptor and metadata.
                        yield return Pair.Create(TestMaxRecordsPropertyDescriptor, TestMaxRecordsPropertyMetadata);
                        yield return Pair.Create(TypePropertyDescriptor, TypePropertyMetadata);
                        yield return Pair.Create(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                        yield return Pair.Create(SQLPropertyDescriptor, SQLPropertyMetadata);
                    }
                }

                /// <summary>
                /// Each triplet holds a name, a flag and a type name, and the names match the List
                /// and Count runtime properties that queries expose in expressions.
                /// </summary>
                private IEnumerable<Triplet<string, bool, string>> ParameterListProperties
                {
                    get
                    {
                        // The type names here, a record list and a long integer, are plain
                        // strings, unlike the runtime scope entries, which use the owner's type
                        // and an integer kind for Count.
                        yield return Triplet.Create("List",  false, "RecordList");
                        yield return Triplet.Create("Count", false, "LongInteger");
                    }
                }

                public IEnumerable<CollectionMetadata> OwnedCollectionMetadata
                {
                    get
                    {
                        yield return LinksCollectionMetadata;
                        // The metadata collection is taken from AbstractQuery explicitly, while
                        // every other collection here is resolved by simple name lookup.
                        yield return Nodes.AbstractQuery.MetadataCollectionMetadata;
                        yield return QueryParametersCollectionMetadata;
                        yield return OutputStructureCollectionMetadata;
                        yield return ArgumentsCollectionMetadata;
                    }
                }
            }
        }

        public sealed partial class AjaxRefresh : AbstractNode, IBreakpointable, IObjectWithPropertiesReferedByName, IReferer
        {
            public sealed partial class Kind : AbstractNodeKind<Kind>
            {
                /// <summary>
                /// A refresh step owns only links and metadata, with no parameters or arguments.
                /// </summary>
                public IEnumerable<CollectionMetadata> OwnedCollectionMetadata
                {
                    get
                    {
                        yield return LinksCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }

                /// <summary>
                /// A refresh step stores its target widget or web block, a row number and an
                /// animation effect. It has no name or description property.
                /// </summary>
                public IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> OwnedPropertyMetadata
                {
                    get
                    {
                        yield return Pair.Create(XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create(YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create(WidgetOrWebBlockPropertyDescriptor, WidgetOrWebBlockPropertyMetadata);
                        yield return Pair.Create(RowNumberPropertyDescriptor, RowNumberPropertyMetadata);
                        yield return Pair.Create(AnimationEffectPropertyDescriptor, AnimationEffectPropertyMetadata);
                    }
                }
            }
        }
    }
}
