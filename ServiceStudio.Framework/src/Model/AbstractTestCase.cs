/*
 * Declares the scope cache and scope entry types nested in AbstractTestCase. Each one is a thin
 * subclass of the matching AbstractTestFlow type: it adds no entries of its own and only narrows
 * its owner to AbstractTestCase.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio;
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
        public abstract partial class AbstractTestCase : AbstractTestFlow, IObjectWithWritableName {
            protected class AbstractTestCaseScopeCache : AbstractTestFlowScopeCache {
                /// <summary>
                /// The constructor accepts only an AbstractTestCase and passes it to the base, so
                /// this cast matches the object supplied at construction.
                /// </summary>
                AbstractTestCase Owner => (AbstractTestCase)owner;

                public AbstractTestCaseScopeCache(AbstractTestCase owner) : base(owner) {
                }

                /// <summary>
                /// Adds nothing at the test case level; calling base keeps the inherited test flow
                /// entries in the cache.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            protected class AbstractTestCaseScopeEntry : AbstractTestFlowScopeEntry {
                private AbstractTestCase Owner => (AbstractTestCase)OwnerObject;

                public AbstractTestCaseScopeEntry(ScopeEntry parent, AbstractObject context, AbstractTestCase owner) : base(parent, context, owner) {}
            }
        }
    }

}
