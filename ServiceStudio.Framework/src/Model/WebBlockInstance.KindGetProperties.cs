/*
 * Lists a fixed set of property entries for a block-instance kind as triplets of a label, a flag
 * and a string key, always in the same order; the nested scope entry class adds nothing here
 * beyond its base type.
 */
using System.Collections;
using System.Collections.Generic;

using static ServiceStudio.Model.Filter;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.UI;
using static BridaNia.Model.Service;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.Implementation;
using BridaNia.Internal.Db;

using ServiceStudio.Scope;


namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class WebBlockInstance
        {
            public sealed partial class Kind
            {
                /// <summary>
                /// Runs as a lazy iterator, so nothing is built until the caller iterates, and each
                /// enumeration builds fresh triplets in the same order.
                /// </summary>
                public IEnumerable<Triplet<string, bool, string>> GetProperties()
                {
                    yield return new Triplet<string, bool, string>("Inputs", true, "1");
                    yield return new Triplet<string, bool, string>("Style Dependencies", true, "5");
                    yield return new Triplet<string, bool, string>("ScriptDependencies", true, "6");
                    yield return new Triplet<string, bool, string>("AsPlaceHolder", true, "18");
                    yield return new Triplet<string, bool, string>("AsPlaceHolderContent", true, "19");
                    yield return new Triplet<string, bool, string>("Widget", true, "3");
                    // This last entry is the only one with a false flag and a non-numeric key.
                    yield return new Triplet<string, bool, string>("Name", false, "NAME");
                }
            }
            private partial class WebBlockInstanceScopeEntry : AbstractTopLevelWidgetScopeEntry
            {
            }
        }
    }
}
