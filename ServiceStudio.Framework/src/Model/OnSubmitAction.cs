/*
 * Routes child objects of this flow action: local variables are added to its own LocalVariables
 * collection, which is set up on demand, and every other child goes to the base class. Removal by
 * index acts on LocalVariables. The collection metadata lists this action's own collection first,
 * followed by any metadata from the base.
 */
using C5;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class OnSubmitAction : Flows.AbstractContentNodeActionFlow, IObjectWithDescription
        {

            public override void AddChildInternal(global::ServiceStudio.Model.AbstractObject child)
            {
                // Only local variables are kept by this class; any other child type falls through
                // to the base implementation.
                if (child is Variables.LocalVariable localVariable)
                {
                    RelateWhileTracking(() =>
                    {
                        // Initialize runs before each add, so the first local variable still finds
                        // a collection to go into.
                        LocalVariables = Collections.Initialize<Variables.LocalVariable>(LocalVariables, this, LocalVariablesCollectionMetadata);
                        DebugExtensions.AndCheckResult(LocalVariables.Add(localVariable));
                    });
                }
                else
                    base.AddChildInternal(child);
            }

            public override void RemoveChildAtIndex(int indexInParent)
            {
                // The index is always applied to LocalVariables, inside RelateWhileTracking like
                // the add.
                RelateWhileTracking(() => LocalVariables.RemoveAt(indexInParent));
            }

            public IEnumerable<CollectionMetadata> GetCollectionsMetadata<Type>()
            {
                yield return LocalVariablesCollectionMetadata;
                // The base metadata comes after this action's own entry and is skipped entirely
                // when it is null.
                if(BaseCollectionsMetadata!=null)
                  foreach (var m in BaseCollectionsMetadata) yield return m;
            }

        }
    }
}
