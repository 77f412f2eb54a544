/*
 * Declares the abstract kind accessor of AbstractTestFlow and its nested scope cache and scope
 * entry types. These extend the standalone action flow versions and are in turn extended by the
 * test case and setup scope types. Both nested types only add an owner cast. The cache's
 * AddEntries defers entirely to its base.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model {
    public static partial class TestFlows {
        public abstract partial class AbstractTestFlow :  Flows.AbstractStandaloneActionFlow, IObjectWithDescription {
        /// <summary>
        /// Abstract, so every concrete test flow must return its own kind object here.
        /// </summary>
        public abstract global::ServiceStudio.Model.TestFlows.AbstractTestFlowKind AbstractTestFlowKind { get; }
            protected class AbstractTestFlowScopeCache : AbstractStandaloneActionFlowScopeCache {
                private AbstractTestFlow Owner => (AbstractTestFlow)owner;

                public AbstractTestFlowScopeCache(AbstractTestFlow owner) : base(owner) {
                }

                /// <summary>
                /// Contributes no entries at this level; calling base keeps the standalone action
                /// flow entries.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            protected class AbstractTestFlowScopeEntry : AbstractStandaloneActionFlowScopeEntry {
                private AbstractTestFlow Owner => (AbstractTestFlow)OwnerObject;

                public AbstractTestFlowScopeEntry(ScopeEntry parent, AbstractObject context, AbstractTestFlow owner) : base(parent, context, owner) {}
            }
        }
    }

}
