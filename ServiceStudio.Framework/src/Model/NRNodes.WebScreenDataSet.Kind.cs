/*
 * Lists the fixed output properties of a web screen data set kind as triplets of name, a flag for
 * a private interface property, and a data type name.
 */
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

                #region Outputs
                /// <summary>
                /// The getter is an iterator, so nothing is cached: each enumeration restarts and
                /// yields the same four triplets in the order below.
                /// </summary>
                public static IEnumerable<Triplet<string /*name*/, bool /*hasPrivateInterfaceProperty*/, string /*dataType*/>> OutputProperties
                {
                    get
                    {
                        // Both fetch-status outputs are Boolean and set the private-interface flag
                        // to true.
                        yield return Triplet.Create("IsDataFetched", true, "Boolean");
                        yield return Triplet.Create("HasFetchError", true, "Boolean");
                        // The List and Count outputs set the flag to false; Count is typed
                        // LongInteger.
                        yield return Triplet.Create("List", false, "RecordList");
                        yield return Triplet.Create("Count", false, "LongInteger");
                    }
                }
                #endregion
            }
            #endregion
        }
    }
}
