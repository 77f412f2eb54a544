/*
 * Defines the scope of a process flow and the helpers that add or remove its child parameters,
 * callbacks, actions and entities. Every Add helper runs inside CommandFactory.ExecuteAction and
 * first stores the result of Collections.Initialize back into the property, then adds the child
 * through a C5 collection interface. Every Remove helper runs inside ExecuteAction too, but skips
 * the Initialize step. Scope returns the process itself, and ChildrenBeingPartOfParentScope lists
 * what belongs to that scope. SetInboxDetail turns a value read by a loader into a property set
 * run through CommandFactory.ExecuteSetProperty.
 */
#nullable disable
using System;
using System.Collections.Generic;
using C5;
using BridaNia.Internal.Db;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Processes;
using BridaNia.ObjectKeys;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Telemetry;
using Action = System.Action;
using ServiceStudio.CopyPaste;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Commands;
using BridaNia.Communication;
using ServiceStudio.Common;
using System.Xml.Linq;


namespace ServiceStudio.Model
{
    /// <summary>
    /// This is a container type for flows.
    /// </summary>
    public static partial class Flows

    {
       
        public sealed partial class Process : AbstractFlowWithScope, ITriggerOwner {
            /// <summary>
            /// The process is its own scope, so lookups that walk up to a Scope stop at this object
            /// rather than at a parent.
            /// </summary>
            public override AbstractObject Scope { get { return this; } }
            public SkiaImageCache SkiaImageProvider
            {
                // Returns the shared ProcessImageProvider from SkiaExtensions, so every process
                // instance gives back that same cache.
                get { return SkiaExtensions.ProcessImageProvider; }
            }
            /// <summary>
            /// This is an iterator, so it is worked out again on each enumeration and reflects the
            /// current children. Scope entries come first, then the event provider, then the
            /// folder. With no event provider and a folder present, the sequence is the scope
            /// entries followed by the folder alone.
            /// </summary>
            public override IEnumerable<AbstractObject> ChildrenBeingPartOfParentScope
            {
                get
                {
                    foreach (AbstractObject child in ComputeScopeEntries())
                    {
                        yield return child;
                    }
                    // The event provider and the folder may be unset, and each is yielded only
                    // when non-null, so callers never receive null items from these two fields.
                    if (_eventProvider != null)
                    {
                        yield return _eventProvider;
                    }
                    if (_folder != null)
                    {
                        yield return _folder;
                    }
                }
            }
            #region Actions

            /// <summary>
            /// The index and token arguments are not read here. The child is appended to the end of
            /// InputParameters whatever position it was given.
            /// </summary>
            private void AddInputParameter(Variables.ProcessInput child, int indexInParent, object indexToken)
            {
                CommandFactory.ExecuteAction(delegate
                                                 {
                                                     // Initialize is called before the Add and its result
                                                     // is assigned back to the property, so the Add goes
                                                     // to whatever collection Initialize returns. The
                                                     // result of Add is passed to AndCheckResult.
                                                     InputParameters = Collections.Initialize<Variables.ProcessInput>(InputParameters, this, InputParametersCollectionMetadata);
                                                    ((C5.IList<Variables.ProcessInput>)InputParameters).Add(child).AndCheckResult();
                                                 }, CommandValue.Add);
            }

            private void AddOutputParameter(Variables.ProcessOutput child, int indexInParent, object indexToken)
            {
                CommandFactory.ExecuteAction(delegate
                                                 {
                                                     OutputParameters = Collections.Initialize<Variables.ProcessOutput>(OutputParameters, this, OutputParametersCollectionMetadata);
                                                    ((C5.IList<Variables.ProcessOutput>)OutputParameters).Add(child).AndCheckResult();
                                                 }, CommandValue.Add);
            }

            /// <summary>
            /// Removes by position, unlike the callback, action and entity removers, which remove
            /// by object. The indexInParent value must therefore match the child's current index in
            /// OutputParameters.
            /// </summary>
            private void RemoveOutputParameter(Variables.ProcessOutput child, int indexInParent, object indexToken)
            {
                CommandFactory.ExecuteAction(delegate
                                                 {
                                                    ((C5.IList<Variables.ProcessOutput>)OutputParameters).RemoveAt(indexInParent);
                                                 }, CommandValue.Add);
            }

            private void AddProcessCallback(Flows.AbstractProcessCallback child, int indexInParent, object indexToken)
            {
                CommandFactory.ExecuteAction(delegate
                                                 {
                                                     ProcessCallbacks = Collections.Initialize<Flows.AbstractProcessCallback>(ProcessCallbacks, this, ProcessCallbacksCollectionMetadata);
                                                    ((C5.ICollection<Flows.AbstractProcessCallback>)ProcessCallbacks).Add(child).AndCheckResult();
                                                 }, CommandValue.Add);
            }

            /// <summary>
            /// Removes the child by reference from ProcessCallbacks. The Remove result goes through
            /// AndCheckResult, the same check the add helpers apply to Add.
            /// </summary>
            private void RemoveProcessCallback(Flows.AbstractProcessCallback child, int indexInParent, object indexToken)
            {
                CommandFactory.ExecuteAction(delegate
                                                 {
                                                    ((C5.ICollection<Flows.AbstractProcessCallback>)ProcessCallbacks).Remove(child).AndCheckResult();
                                                 }, CommandValue.Add);
            }

            /// <summary>
            /// Same pattern as AddProcessCallback, applied to the ProcessActions collection.
            /// </summary>
            private void AddProcessActions(AbstractProcessAction child, int indexInParent, object indexToken)
            {
                CommandFactory.ExecuteAction(delegate
                                                 {
                                                     ProcessActions = Collections.Initialize<AbstractProcessAction>(ProcessActions, this, ProcessActionsCollectionMetadata);
                                                    ((C5.ICollection<AbstractProcessAction>)ProcessActions).Add(child).AndCheckResult();
                                                 }, CommandValue.Add);
            }

            /// <summary>
            /// Removes the action by reference rather than by index, so indexInParent and
            /// indexToken play no part in which item is removed.
            /// </summary>
            private void RemoveProcessActions(AbstractProcessAction child, int indexInParent, object indexToken)
            {
                CommandFactory.ExecuteAction(delegate
                                                 {
                                                    ((C5.ICollection<AbstractProcessAction>)ProcessActions).Remove(child).AndCheckResult();
                                                 }, CommandValue.Add);
            }

            /// <summary>
            /// Same pattern as the other adders, applied to the ProcessEntities collection of
            /// synthetic entities.
            /// </summary>
            private void AddProcessEntities(SyntheticEntity child, int indexInParent, object indexToken)
            {
                CommandFactory.ExecuteAction(delegate
                                                 {
                                                     ProcessEntities = Collections.Initialize<SyntheticEntity>(ProcessEntities, this, ProcessEntitiesCollectionMetadata);
                                                    ((C5.ICollection<SyntheticEntity>)ProcessEntities).Add(child).AndCheckResult();
                                                 }, CommandValue.Add);
            }

            /// <summary>
            /// Removes the entity by reference, and the Remove result goes through AndCheckResult.
            /// </summary>
            private void RemoveProcessEntities(SyntheticEntity child, int indexInParent, object indexToken)
            {
                CommandFactory.ExecuteAction(delegate
                                                 {
                                                    ((C5.ICollection<SyntheticEntity>)ProcessEntities).Remove(child).AndCheckResult();
                                                 }, CommandValue.Add);
            }

            #endregion

            #region Properties

            /// <summary>
            /// Overload used during loading. It reads the raw value from the loader and hands it to
            /// the string overload of SetInboxDetail.
            /// </summary>
            private void SetInboxDetail(AbstractObject.LoadInfo loader)
            {
                // The value is read from the loader with the same InboxDetailPropertyMetadata that
                // ExecuteSetProperty receives. The read and the assignment both happen inside the
                // lambda, so they run only when ExecuteSetProperty calls it.
                CommandFactory.ExecuteSetProperty(this, InboxDetailPropertyMetadata, () => { SetInboxDetail(loader.GetString(InboxDetailPropertyMetadata)); });
            }
            #endregion

            
        }

    }
}
