/*
 * Describes, for the node kind of a data-retrieval step, which properties its instances carry and
 * which two methods it exposes, as overrides of members of AbstractDataSetKind. Both lists are
 * lazy iterators, so each enumeration yields the same fixed sequence afresh, and nothing is built
 * or cached until a caller walks it.
 */
using System.Diagnostics.CodeAnalysis;

#region System
using System.Collections.Generic;

using BridaNia.RuntimeCommon;
#endregion

#region BridaNia
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Aggregates;
#endregion

#region ServiceStudio
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
#endregion
namespace ServiceStudio.Model
{
    using ServiceStudio.Serialization;
    using ServiceStudio.CopyPaste;
    partial class Nodes
    {
        /// <summary>
        /// Represents a data retrieval activity in a module's function or action flow.
        /// </summary>
        public sealed partial class DataSet : AbstractDataSet
        {
            /// <summary>
			/// Get the definition of the node kind that corresponds to this type of flow.
			/// </summary>
            public new sealed partial class Kind : AbstractDataSetKind<Kind>
            {
                /// <summary>
                /// Yields one descriptor/metadata pair per property in a fixed order. Canvas
                /// position and the disabled flag come first. Name, description and the query
                /// settings follow: timeout, cache, the normal and test record limits, and type.
                /// Then come the created, modified and merged audit fields, and last the
                /// client-side flag and the start index. Adding a property here takes both its
                /// descriptor and its matching metadata as one pair.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertyDescriptorsInternal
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
                        yield return Pair.Create(TestMaxRecordsPropertyDescriptor, TestMaxRecordsPropertyMetadata);
                        yield return Pair.Create(TypePropertyDescriptor, TypePropertyMetadata);
                        yield return Pair.Create(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);

                        yield return Pair.Create(IsClientSidePropertyDescriptor, IsClientSidePropertyMetadata);
                        yield return Pair.Create(StartIndexPropertyDescriptor, StartIndexPropertyMetadata);
                    }
                }

                /// <summary>
                /// Yields two triplets, List paired with RecordList and Count paired with
                /// LongInteger, both with the flag set to false. The sequence is the same on every
                /// enumeration.
                /// </summary>
                protected override IEnumerable<Triplet<string, bool, string>> MethodDescriptorsInternal
                {
                    get
                    {
                        // List is yielded before Count, so a caller reading the sequence in order
                        // sees the record list first.
                        yield return Triplet.Create("List", false, "RecordList");
                        yield return Triplet.Create("Count", false, "LongInteger");
                    }
                }
            }
        }
    }
}
