/*
 * Declares which properties and child collections the AdvancedQuery and AjaxRefresh node kinds
 * own. Iterator properties pair each property descriptor with its metadata and list collection
 * metadata in a fixed order. Each sequence is built lazily with yield return, so the referenced
 * descriptors and metadata are read only when a caller enumerates, and each new enumeration runs
 * the body again from the start. The AdvancedQuery kind also keeps a private sequence of triplets,
 * each holding a name, a flag and a type name.
 */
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
            }
        }

        public sealed partial class AdvancedQuery : AbstractQuery, IInputParametersProvider, IReferedByName, IBreakpointable
        {        
            public sealed partial class Kind : AbstractQueryKind<Kind>
            {
                /// <summary>
                /// Yields 16 descriptor-metadata pairs for the AdvancedQuery kind, starting with X,
                /// Y and IsDisabled and ending with SQL. Callers walking the sequence see them in
                /// exactly this order, so inserting or moving a line changes what they receive.
                /// Pair.Create gets explicit type arguments so every element has exactly the
                /// Pair&lt;PropertyDescriptor, PropertyMetadata&gt; type the sequence declares,
                /// whatever the fields' own declared types are.
                /// </summary>
                public IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> OwnedPropertyMetadata
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TimeoutPropertyDescriptor, TimeoutPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CachePropertyDescriptor, CachePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MaxRecordsPropertyDescriptor, MaxRecordsPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TestMaxRecordsPropertyDescriptor, TestMaxRecordsPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                        // SQL is yielded last, so a consumer that stops early, for example through
                        // First or Take, never reads its descriptor or metadata.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SQLPropertyDescriptor, SQLPropertyMetadata);
                    }
                }

                /// <summary>
                /// Yields two fixed triplets, each holding a name, a false flag and a type name
                /// given as a plain string. Because the property is private, only code inside this
                /// Kind class can read it.
                /// </summary>
                private IEnumerable<Triplet<string, bool, string>> ParameterListProperties
                {
                    get
                    {
                        // The type is named by the string RecordList rather than by a type
                        // reference, so renaming that type elsewhere does not update this entry.
                        yield return Triplet.Create("List",  false, "RecordList");
                        // Same shape as the List entry: the Count name with a false flag and the
                        // type name LongInteger as a string.
                        yield return Triplet.Create("Count", false, "LongInteger");
                    }
                }

                /// <summary>
                /// Lists the five child collections an AdvancedQuery owns, in this order: links,
                /// metadata, query parameters, output structure and arguments.
                /// </summary>
                public IEnumerable<CollectionMetadata> OwnedCollectionMetadata
                {
                    get
                    {
                        yield return LinksCollectionMetadata;
                        // Unlike the other entries here, this one reaches the metadata collection
                        // through the AbstractQuery type name rather than by simple name lookup.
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
                /// An AjaxRefresh owns only two collections, links and metadata. Here the metadata
                /// entry is found by ordinary name lookup from this Kind class.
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
                /// Yields six descriptor-metadata pairs. The first three, X, Y and IsDisabled, come
                /// in the same order as at the start of the AdvancedQuery list, followed by
                /// WidgetOrWebBlock, RowNumber and AnimationEffect.
                /// </summary>
                public IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> OwnedPropertyMetadata
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WidgetOrWebBlockPropertyDescriptor, WidgetOrWebBlockPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(RowNumberPropertyDescriptor, RowNumberPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AnimationEffectPropertyDescriptor, AnimationEffectPropertyMetadata);
                    }
                }
            }
        }
    }
}
