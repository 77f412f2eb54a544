/*
 * Supplies the type descriptor (Kind) for the OnActivityOpen process callback. It builds new
 * instances both when objects are loaded and when they are merged, reports a fixed software unit
 * class, and declares no runtime properties. Kind is partial, so its other members are declared
 * elsewhere.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model {
    public static partial class Flows {

        public sealed partial class OnActivityOpen : AbstractProcessCallback {

            public new sealed partial class Kind : AbstractProcessCallbackKind<Flows.OnActivityOpen.Kind> {

                /// <summary>
                /// The load and merge paths create the same object type from the given key and
                /// differ only in which base-class path calls them.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) => new OnActivityOpen(key);

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) => new OnActivityOpen(key);

                /// <summary>
                /// Uses the named static member of the enum instead of a numeric cast.
                /// </summary>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.@static;

                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        // An empty sequence, so callers that enumerate runtime properties get no
                        // items.
                        return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }
            }
        }
    }
}
