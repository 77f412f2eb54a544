/*
 * Describes QueryOrderByAttribute to the model framework as a singleton kind: tag and doc names,
 * display name, icon, software-unit class, and the factories that create a bare instance from a
 * key when loading or merging. Its property list pairs each descriptor with its metadata: the five
 * audit properties from AbstractQueryOrderItem, then Sort, QueryRecord and Attribute.
 * PreviousAttributeValue is not in that list. The only child collection is metadata, and there are
 * no runtime properties.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using R5 = BridaNia.Model.Implementation;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.UserSettings;

namespace ServiceStudio.Model
{
    public sealed partial class QueryOrderByAttribute
    {
        // ReSharper disable once ClassNeverInstantiated.Global
        public sealed class Kind : AbstractQueryOrderItemKind<QueryOrderByAttribute.Kind>
        {
            /// <summary>
            /// Loaded once for the kind; instances override Icon to show ascending or descending by
            /// their own Sort.
            /// </summary>
            private static readonly Icon _icon = "ServiceStudio.Framework/Images/SortAscending.ico".ToIcon();

            public override string TagName { get { return "QueryOrderByAttribute"; } }
            public override string DisplayName { get { return "Query Order By Attribute"; } }
            public override Icon Icon
            {
                get
                {
                    return _icon;
                }
            }
            /// <summary>
            /// Keeps this kind out of generated documentation.
            /// </summary>
            public override bool ExcludeFromAutoDoc { get { return true; } }

            /// <summary>
            /// Returns an empty shell; the loader sets the fields through LoadPropertyAttributes.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new QueryOrderByAttribute(key);
            }

            /// <summary>
            /// Same empty shell for merge, filled later by MergeRegularProperties.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new QueryOrderByAttribute(key);
            }
            public override string DocName { get { return "QueryOrderByAttribute"; } }

            public override R5.SoftwareUnitClass SoftwareUnitClass
            {
                get { return R5.SoftwareUnitClass.QueryOrderByAttribute; }
            }


            /// <summary>
            /// The audit properties come from the base item type and are followed by the three own
            /// properties; the previous value is left out.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQueryOrderItem.CreatedByPropertyDescriptor, AbstractQueryOrderItem.CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQueryOrderItem.LastModifiedByPropertyDescriptor, AbstractQueryOrderItem.LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQueryOrderItem.LastModifiedDatePropertyDescriptor, AbstractQueryOrderItem.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQueryOrderItem.LastMergedByPropertyDescriptor, AbstractQueryOrderItem.LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQueryOrderItem.LastMergedDatePropertyDescriptor, AbstractQueryOrderItem.LastMergedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(QueryOrderByAttribute.SortPropertyDescriptor, QueryOrderByAttribute.SortPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(QueryOrderByAttribute.QueryRecordPropertyDescriptor, QueryOrderByAttribute.QueryRecordPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(QueryOrderByAttribute.AttributePropertyDescriptor, QueryOrderByAttribute.AttributePropertyMetadata);
                }
            }

            /// <summary>
            /// This kind exposes no runtime properties.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }
            /// <summary>
            /// Text resources are not listed here, although the instance's ChildCollections
            /// includes them.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return AbstractQueryOrderItem.MetadataCollectionMetadata;
                }
            }
        }

    }
}
