/*
 * Defines the abstract base for action signatures. Through its explicit IAction members it reports
 * itself as not a function, with no input or output parameters and no local variables. Its object
 * kind is whatever kind the subclass reports for the signature. When the writer is computing a
 * compilation interface hash, binary serialization also writes the parent's name. The nested scope
 * cache and scope entry add nothing of their own; they exist as typed bases for subclasses such as
 * AbstractCustomEvent to extend.
 */
using System.Collections.Generic;
using System.Linq;

using BridaNia.ObjectKeys;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model {
    public abstract partial class AbstractActionSignature : AbstractObject, IAction, ICallable {

        /// <summary>
        /// Seen as an IAction, a signature reports false here, so callers treat it as an action and
        /// not as a function.
        /// </summary>
        bool IAction.IsFunction {
            get { return false; }
        }

        /// <summary>
        /// These explicit interface members return empty sequences rather than null, so IAction
        /// callers can enumerate them without checks.
        /// </summary>
        IEnumerable<AbstractInputParameter> IAction.InputParameters {
            get { return Enumerable.Empty<AbstractInputParameter>(); }
        }

        IEnumerable<AbstractOutputParameter> IAction.OutputParameters {
            get { return Enumerable.Empty<AbstractOutputParameter>(); }
        }

        ISSSequence<LocalVariable> IAction.LocalVariables {
            get { return Collections.EmptySequence<LocalVariable>(); }
        }

        public abstract AbstractActionSignatureKind AbstractActionSignatureKind { get; }

        /// <summary>
        /// Sealed, so a subclass can set its kind only through AbstractActionSignatureKind, and
        /// both properties always return the same value.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind {
            get { return AbstractActionSignatureKind; }
        }

        protected AbstractActionSignature(AbstractObject parent) : base(parent) {
            EnterWriteLock();
            try {
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// The key-only constructor passes straight to the base and takes no write lock.
        /// </summary>
        protected AbstractActionSignature(ObjectKey key) : base(key) { }

        protected internal AbstractActionSignature(AbstractObject parent, ObjectKey key) : base(parent, key) {
            EnterWriteLock();
            try {
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// The undo deserializer reads no fields beyond those the base reads.
        /// </summary>
        protected AbstractActionSignature(IUndoDeserializer reader) : base(reader) { }

        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            // The parent's name goes into the stream only while the compilation interface hash is
            // computed, so renaming the parent changes that hash while ordinary serialization
            // carries no extra field.
            if (writer.ForCompilationInterfaceHash) {
                writer.Write(GetParent().Name);
            }
        }


        /// <summary>
        /// Adds no scope entries beyond the base; AbstractCustomEventScopeCache derives from it.
        /// </summary>
        protected class AbstractActionSignatureScopeCache : AbstractObjectScopeCache {
            private AbstractActionSignature Owner {
                get { return (AbstractActionSignature)owner; }
            }


            public AbstractActionSignatureScopeCache(AbstractActionSignature owner) : base(owner) {}

            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        protected class AbstractActionSignatureScopeEntry : AbstractObjectScopeEntry {
            private AbstractActionSignature Owner {
                get { return (AbstractActionSignature)OwnerObject; }
            }


            public AbstractActionSignatureScopeEntry(ScopeEntry parent, AbstractObject context, AbstractActionSignature owner)
                : base(parent, context, owner) { }
        }
    }
}
