using System;
using System.Collections;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.Undo;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Properties;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using System.Numerics;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        public sealed partial class WebScreenDataSet : Nodes.AbstractDataSet, BridaNia.Model.UI.Mobile.IScreenAggregate, IViewDataSourceWithDataFetchStatus, IObjectWithOnAfterFetch
        {
            #region Kind

            public sealed partial class Kind : Nodes.AbstractDataSetKind<WebScreenDataSet.Kind>
            {
                /// <summary>
                /// Yields every editable property of the node as a descriptor paired with its
                /// metadata. The iterator is lazy, so each enumeration re-reads the static
                /// descriptor fields in this fixed order.
                /// </summary>
                public override IEnumerator<Pair<PropertyDescriptor, PropertyMetadata>> GetEnumerator()
                {
                    // Position and the disabled flag come first, then name and description, then
                    // data-access settings, authorship fields, and finally client-side, paging and
                    // fetch behaviour.
                    yield return Pair.Create(XPropertyDescriptor, XPropertyMetadata);
                    yield return Pair.Create(YPropertyDescriptor, YPropertyMetadata);
                    yield return Pair.Create(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                    yield return Pair.Create(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create(TimeoutPropertyDescriptor, TimeoutPropertyMetadata);
                    yield return Pair.Create(CachePropertyDescriptor, CachePropertyMetadata);
                    // MaxRecords and TestMaxRecords are separate entries, so the two limits are
                    // listed as independent properties.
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
                    yield return Pair.Create(FetchPropertyDescriptor, FetchPropertyMetadata);
                }

                #region Outputs
                /// <summary>
                /// Each output is a name, whether it has a private interface property, and a data
                /// type. Only the fetch-status flags have one; List and Count do not.
                /// </summary>
                public static IEnumerable<Triplet<string /*name*/, bool /*hasPrivateInterfaceProperty*/, string /*dataType*/>> OutputProperties
                {
                    get
                    {
                        // IsDataFetched and HasFetchError are the fetch-status outputs behind
                        // IViewDataSourceWithDataFetchStatus.
                        yield return Triplet.Create("IsDataFetched", true, "Boolean");
                        yield return Triplet.Create("HasFetchError", true, "Boolean");
                        yield return Triplet.Create("List", false, "RecordList");
                        // Count is LongInteger, not Integer, so record counts beyond the 32-bit
                        // range stay representable.
                        yield return Triplet.Create("Count", false, "LongInteger");
                    }
                }
                #endregion
            }
            #endregion
        }
    }
}
