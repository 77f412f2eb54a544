/*
 * Declares a delegate for gathering destinations reached from a flow, and gives the
 * process-callback scope entry a typed view of its owner. The delegate returns nothing, so any
 * results are added to the caller's collection.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using System;
using System.Collections.Generic;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model {
    public static partial class Flows {

        /// <summary>
        /// Takes the flow to search, a filter over a destination and a string, and a collection
        /// that the implementation fills.
        /// </summary>
        public delegate void FindDestinationsDelegate(AbstractFlow sourceMethod, Func<IDestination, string, bool> predicate, ICollection<IDestination> resultDestinations);

        partial class AbstractProcessCallback {

            protected partial class AbstractProcessCallbackScopeCache : AbstractStandaloneActionFlowScopeCache {
            }

            protected partial class AbstractProcessCallbackScopeEntry : AbstractStandaloneActionFlowScopeEntry {

                /// <summary>
                /// Narrows the untyped owner object with a direct cast, so an owner that is not an
                /// AbstractProcessCallback throws InvalidCastException.
                /// </summary>
                public new AbstractProcessCallback Owner { get { return (AbstractProcessCallback)OwnerObject; } }
            }
        }
    }
}
