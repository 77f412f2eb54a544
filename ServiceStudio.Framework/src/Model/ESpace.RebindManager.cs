using System.Collections.Generic;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        /// <summary>
        /// This class manages a dictionary where each key is an object and each value is a list 
        /// of objects that have a inound reference (reference set) to the key.
        /// </summary>
        private sealed partial class RebindManager
        {
            /// <summary>
            /// This class represents an operation where an object is added as a listener for 
            /// a reference set in a rebind manager .
            /// </summary>
            private partial class AddListenerOperation : Operation
            {
                internal string referenceName;
                internal RebindManager rebindManager;
                internal BridaNia.MetaModel.CompoundKeys.CompoundKey objKey;
                /// <summary>
                /// Stores the key and reference name rather than the object itself, so the
                /// operation can be replayed by key.
                /// </summary>
                internal AddListenerOperation(
                    RebindManager rebindManager,
                    BridaNia.MetaModel.CompoundKeys.CompoundKey objKey,
                    string referenceName)
                {
                    this.rebindManager = rebindManager;
                    this.objKey = objKey;
                    this.referenceName = referenceName;
                }

                /// <summary>
                /// This method creates a new add listener operation
                /// and adds it to the operation manager. 
                /// </summary>
                public static void Create(
                    ESpace eSpace,
                    RebindManager rebindManager,
                    BridaNia.MetaModel.CompoundKeys.CompoundKey objKey,
                    string referenceName)
                {
                    // Registered under the module's instance id, so it shares that module's undo
                    // history.
                    Operation.CreateAndAdd(eSpace.InstanceId, delegate
                    {
                        return new AddListenerOperation(
                            rebindManager,
                            objKey,
                            referenceName);
                    });
                }

                /// <summary>
                /// <see cref="Operation.Undo"/> 
                /// </summary>
                public override void Undo()
                {
                    // Undoing an add removes the same listener for the same reference name.
                    this.rebindManager.RemoveListener(this.objKey, this.referenceName);
                }

                /// <summary>
                /// <see cref="Operation.Redo"/>
                /// </summary>
                public override void Redo()
                {
                    // Redo adds the listener again with the stored key and reference name.
                    this.rebindManager.AddListener(this.objKey, this.referenceName);
                }

                /// <summary>
                /// <see cref="Operation.Dispose"/>
                /// </summary>
                public override void Dispose()
                {
                    // nothing to do
                }

                /// <summary>
                /// <see cref="Operation.ToString"/>
                /// </summary>
                public override string ToString()
                {
                    // The reference name is quoted in the operation text.
                    return "RebindManager.AddListener " + this.objKey + ", \""
                        + this.referenceName + "\"";
                }
            }

            /// <summary>
            /// This class represents an operation where an object is removed as a listener 
            /// in a rebind manager.
            /// </summary>
            private partial class RemoveListenerOperation : Operation
            {
                internal string referenceName;
                internal RebindManager rebindManager;
                internal BridaNia.MetaModel.CompoundKeys.CompoundKey objKey;
                /// <summary>
                /// Mirror of AddListenerOperation, with Undo and Redo swapped.
                /// </summary>
                internal RemoveListenerOperation(
                    RebindManager rebindManager,
                    BridaNia.MetaModel.CompoundKeys.CompoundKey objKey,
                    string referenceName)
                {
                    this.rebindManager = rebindManager;
                    this.objKey = objKey;
                    this.referenceName = referenceName;
                }

                /// <summary>
                /// This method creates a new remove listener operation
                /// and adds it to the operation manager. 
                /// </summary>
                public static void Create(
                    ESpace eSpace,
                    RebindManager rebindManager,
                    BridaNia.MetaModel.CompoundKeys.CompoundKey objKey,
                    string referenceName)
                {
                    // Uses the same module's undo history as the add operation.
                    Operation.CreateAndAdd(eSpace.InstanceId, delegate
                    {
                        return new RemoveListenerOperation(
                            rebindManager,
                            objKey,
                            referenceName);
                    });
                }

                /// <summary>
                /// <see cref="Operation.Undo"/> 
                /// </summary>
                public override void Undo()
                {
                    // Undoing a removal restores the listener.
                    this.rebindManager.AddListener(this.objKey, this.referenceName);
                }

                /// <summary>
                /// <see cref="Operation.Redo"/>
                /// </summary>
                public override void Redo()
                {
                    // Redo removes the listener again.
                    this.rebindManager.RemoveListener(this.objKey, this.referenceName);
                }

                /// <summary>
                /// <see cref="Operation.Dispose"/>
                /// </summary>
                public override void Dispose()
                {
                    // nothing to do
                }

                /// <summary>
                /// <see cref="Operation.ToString"/>
                /// </summary>
                public override string ToString()
                {
                    // Same layout as the add text, with a different prefix.
                    return "RebindManager.RemoveListener " + this.objKey + ", \""
                        + this.referenceName + "\"";
                }
            }

            /// <summary>
            /// This class represents an operation where objects are removed as listeners 
            /// in a rebind manager.
            /// </summary>
            private partial class RemoveListenersOperation : Operation
            {
                internal string referenceName;
                internal RebindManager rebindManager;
                internal List<BridaNia.MetaModel.CompoundKeys.CompoundKey> objsKeys;
                /// <summary>
                /// The list is stored as given and not copied, so changes the caller makes to it
                /// later change what Undo restores.
                /// </summary>
                private RemoveListenersOperation(
                    RebindManager rebindManager,
                    List<BridaNia.MetaModel.CompoundKeys.CompoundKey> objsKeys,
                    string referenceName)
                {
                    this.rebindManager = rebindManager;
                    this.objsKeys = objsKeys;
                    this.referenceName = referenceName;
                }

                /// <summary>
                /// This method creates a new remove listeners operation
                /// and adds it to the operation manager. 
                /// </summary>
                public static void Create(
                    ESpace eSpace,
                    RebindManager rebindManager,
                    List<BridaNia.MetaModel.CompoundKeys.CompoundKey> objsKeys,
                    string referenceName)
                {
                    // A single operation covers the whole list, so one undo step restores every
                    // listener in it.
                    Operation.CreateAndAdd(eSpace.InstanceId, delegate
                    {
                        return new RemoveListenersOperation(
                            rebindManager,
                            objsKeys,
                            referenceName);
                    });
                }

                /// <summary>
                /// <see cref="Operation.Undo"/> 
                /// </summary>
                public override void Undo()
                {
                    // Each stored key is added back as a listener under the same reference name,
                    // in list order.
                    foreach (BridaNia.MetaModel.CompoundKeys.CompoundKey objKey in this.objsKeys)
                    {
                        this.rebindManager.AddListener(objKey, this.referenceName);
                    }
                }
            }
        }
    }
}
