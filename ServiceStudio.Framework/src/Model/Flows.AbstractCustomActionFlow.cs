/*
 * Gives the nested Kind of AbstractCustomActionFlow an empty list of kind conversions.
 * GetConversions is an iterator that yields nothing, so any caller that enumerates it sees zero
 * conversions for this kind.
 */
using System.Collections;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using ServiceStudio.Model;
using static ServiceStudio.Model.ProcessNodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model {
    public static partial class Flows {
        
        public abstract partial class AbstractCustomActionFlow : AbstractStandaloneActionFlow {

            private partial class Kind {

                /// <summary>Returns the enumerable sequence of object kind conversions.</summary>
                public IEnumerable<IKindConversion> GetConversions() {
                    // A bare yield break still makes this an iterator, so callers get an empty
                    // sequence rather than null.
                    yield break;
                }
            }
        }
    }
}
