/*
 * Covers this node's references and serialization. SaveChildren writes the MSISDN expression, the
 * Arguments ordered by key, and the custom Metadata, each only when the saver agrees.
 * ReplaceReferences and CleanupReferences keep the InteractiveSMS reference in step when the
 * referenced object is replaced or removed, and ReferedObjects reports that reference. Explicit
 * argument-consumer members expose InteractiveSMS as the parameter provider, so
 * ArgumentUtils.SynchronizeArguments, called from InnerRefreshState, can align the Arguments
 * collection. Rebind and UnboundReferencesNames let a renamed object satisfy a reference still
 * held as PreviousInteractiveSMSValue.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using BridaNia.ObjectKeys;
using ServiceStudio.Undo;


namespace ServiceStudio.Model
{
    #region Namespace: Nodes

    public static partial class Nodes
    {
        #region Class: QueueInteractiveSMS

        public sealed partial class QueueInteractiveSMS : AbstractNode, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithCalculatedName, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, IInputParametersConsumer
        {
            #region Public methods

            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                // MSISDN
                if (saver.SaveExpressionOrSQLExpressionAsElement((BridaNia.MetaModel.IPropertyMetadata)MSISDNPropertyMetadata)
                  && saver.ShouldSave(this, MSISDNPropertyMetadata))
                {
                    saver.SaveChild(MSISDNPropertyMetadata, MSISDNPropertyDescriptor.CollectionIndex, MSISDN);
                }

                // Arguments
                if (saver.ShouldSave(this, ArgumentsCollectionMetadata))
                {
                    // Arguments are written in ascending Key order, so the output does not depend
                    // on their order in the collection.
                    saver.SaveChildren(this, ArgumentsCollectionMetadata, Arguments.OrderBy(o => o.Key), Arguments.Count);
                }


                // [CustomMetadata]
                if (saver.ShouldSave(this, MetadataCollectionMetadata))
                {
                    saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
                }
            }

            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);

                // Only acts when the current reference is the replaced object. A newObject that is
                // not an InteractiveSMS becomes null through the as cast, which clears the
                // reference.
                if (_interactiveSMS != null && previousObject == _interactiveSMS)
                {
                    InteractiveSMS interactiveSMSValue = newObject as InteractiveSMS;
                    SetInteractiveSMS(interactiveSMSValue, SetReason.ReferenceReplaced);
                }
            }

            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);

                // The field is cleared directly, bypassing SetInteractiveSMS; the assertion
                // requires change tracking to be off while this happens.
                DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

                if (_interactiveSMS != null && previousObject == _interactiveSMS)
                {
                    _interactiveSMS = null;
                }
            }

            /// <summary>
            /// Yields the base references first, then InteractiveSMS when one is set.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (var obj in base.ReferedObjects)
                    {
                        yield return obj;
                    }

                    if (_interactiveSMS != null)
                    {
                        yield return _interactiveSMS;
                    }
                }
            }

            #endregion Public methods

            #region IArgumentParametersConsumer<IInputParameter> Members

            /// <summary>
            /// Implementation method for function required by ArgumentUtils.SynchronizeArguments<TParameter>()
            /// </summary>
            object IArgumentParametersConsumer<IInputParameter>.OnBeforeSynchronizeArguments()
            {
                return null; // Not required
            }

            /// <summary>
            /// Implementation method for function required by ArgumentUtils.SynchronizeArguments<TParameter>()
            /// </summary>
            void IArgumentParametersConsumer<IInputParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization)
            {
                // Not required
            }

            IEnumerable<ServiceStudio.Model.Interfaces.IArgument<ServiceStudio.Model.Interfaces.IInputParameter>> IArgumentParametersConsumer<IInputParameter>.Arguments
            {
                get
                {
                    // Casts each Argument to the generic argument interface the synchronizer
                    // expects.
                    return this.Arguments.Cast<ServiceStudio.Model.Interfaces.IArgument<ServiceStudio.Model.Interfaces.IInputParameter>>();
                }
            }

            IArgumentParametersProvider<IInputParameter> IArgumentParametersConsumer<IInputParameter>.ParametersProvider
            {
                // The provider is whatever InteractiveSMS is bound to, and may be null while the
                // reference is unresolved.
                get { return InteractiveSMS; }
            }

            ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor IArgumentParametersConsumer<IInputParameter>.ParametersProviderPropertyDescriptor
            {
                get { return InteractiveSMSPropertyDescriptor; }
            }

            PreviousValue IArgumentParametersConsumer<IInputParameter>.PreviousParametersProviderValue
            {
                get { return PreviousInteractiveSMSValue; }
            }

            ServiceStudio.Model.Interfaces.IArgument<ServiceStudio.Model.Interfaces.IInputParameter> IArgumentParametersConsumer<IInputParameter>.CreateNewArgument()
            {
                // New arguments created during synchronization are owned by this node.
                return new Argument(this);
            }

            #region IInputParametersConsumer Members

            IInputParametersProvider IInputParametersConsumer.ParametersProvider
            {
                get { return InteractiveSMS; }
            }

            #endregion

            #endregion

            #region IObjectWithPropertiesReferedByName Members

            /// <summary>
            /// Rebinds an object with the given name.
            /// </summary>
            /// <param name="renamedObj">The new renamed object.</param>
            bool IObjectWithPropertiesReferedByName.Rebind(ServiceStudio.Model.Interfaces.IReferedByName renamedObj)
            {
                // Returns true when there is nothing to rebind: no previous value, or a different
                // name. It also returns true after a successful rebind. It returns false when the
                // name matches but the object is the wrong type, has a different
                // name-in-reference, or fails validation. Example: previous name "Welcome" and a
                // renamed InteractiveSMS "welcome" that passes every check are bound, and the
                // previous value is cleared.
                bool set = true;
                string nameInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                string renamedObjName = renamedObj.AsAbstractObject.Name;
                if (PreviousInteractiveSMSValue != null && renamedObjName.EqualsIgnoreCase(PreviousInteractiveSMSValue.PreviousName))
                {
                    InteractiveSMS interactiveSMS = renamedObj as InteractiveSMS;
                    if (interactiveSMS == null)
                    {
                        set = false;
                    }
                    else if (nameInReference.EqualsIgnoreCase(PreviousInteractiveSMSValue.PreviousNameUsedInReference) && InteractiveSMSPropertyDescriptor.IsValid(this, renamedObj) && this.IsValidValueForPropertyRebind(InteractiveSMSPropertyDescriptor, renamedObj))
                    {
                        this.InteractiveSMS = interactiveSMS;
                        PreviousInteractiveSMSValue = null;
                    }
                    else
                    {
                        set = false;
                    }
                }
                return set;
            }

            /// <summary>
            /// Gets the unbound references' names.
            /// </summary>
            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
            {
                get
                {
                    // At most one name, and only while the InteractiveSMS reference is unresolved.
                    if (PreviousInteractiveSMSValue != null)
                    {
                        yield return PreviousInteractiveSMSValue.PreviousName;
                    }
                }
            }

            #endregion IObjectWithPropertiesReferedByName Members
        }

        #endregion Class: QueueInteractiveSMS
    }

    #endregion Namespace: Nodes
}
