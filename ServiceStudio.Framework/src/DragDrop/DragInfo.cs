using System;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Presenter;
using System.Runtime.CompilerServices;
using ServiceStudio.UserSettings;

namespace ServiceStudio.DragDrop
{
    #region Public

    /// <summary>
    /// All the info associated with a current drag & drop operation.
    /// </summary>
    public sealed class DragInfo : IDisposable
    {
        /// <summary>
        /// Create a drag info with the info on source presenter, source data and drag type.
        /// </summary>
        /// <param name="sourcePresenter">The source presenter. Can be null if the drag was initiated on something unknown to the framework (ex.: an external file). Any objectBeingDragged that references sourcePresenter should check this.</param>
        /// <param name="sourceObject">The source object being dragged, (ex.: ActionData or Action2), or its drag representation for drags coming from the outside world ( ex.: a FileListDrag).</param>
        /// <param name="overrideSourceObjForPreview">The source object to use for the purpose of generating a preview of the drag, for some very specific cases.
        /// For instance, when dragging an EventProperty into another, we want to drag directly a Handler out of the EventProperty to create a clause.
        /// Using this, we can set the Handler object as an override for the source object preview.
        /// Use with caution!</param>
        public DragInfo(IPresenter sourcePresenter, IDraggableObject sourceObject, IDraggableObject overrideSourceObjForPreview = null)
        {
            // A null presenter is the only signal that the drag came from outside, so the source
            // object goes to a strong field instead of the weak array.
            if (sourcePresenter != null)
            {
                // The drag is from within Service Studio.
                this.sourcePresenter = new WeakReference(sourcePresenter);

                // A multiple selection is unwrapped here so that each selected object is tracked
                // on its own; SourceObject rebuilds the wrapper on every read.
                if (sourceObject is MultipleSelectionDrag multipleSelectionDrag)
                {
                    // Copy the weak references since this object will be kept alive and the source objects may die.
                    sourceObjects = multipleSelectionDrag.Objects.Select((o) => new WeakReference(o)).ToArray();
                }
                else
                {
                    // Even a single object is kept weakly, so holding this drag info never keeps a
                    // model object alive.
                    sourceObjects = new WeakReference[] { new (sourceObject) };
                }
            }
            else
            {
                // The drag is external, no source presenter, source object is the "drag representation".
                sourceObjectFromOutside = sourceObject;
            }

            // Always created, even for a null override, so EffectiveSourceObject gets null from
            // TryGetTarget and falls back to SourceObject.
            overrideSourceObjectForPreview = new WeakReference<IDraggableObject>(overrideSourceObjForPreview);
        }

        /// <summary>
        /// The source presenter.
        /// </summary>
        /// <remarks>Will be null if SourceObject is not null.</remarks>
        public IPresenter SourcePresenter => sourcePresenter?.Target as IPresenter;

        /// <summary>
        /// The source object being dragged, or its drag representation for drags coming from the outside world ( ex.: a FileListDrag).
        /// </summary>
        /// <remarks>Will be null if Source Presenter is not null.</remarks>
        public IDraggableObject SourceObject
        {
            // For an inside drag, every read asserts that all sources are still alive; callers
            // should check IsValid first.
            get
            {
                // Notice that I don't test bindings for object returned in cases:
                // - sourceObjectFromOutside can contain files that are equally valid while the app is open
                //   even when after we have switched to a new app in the module update;
                // - for sourceObjects any object should equally be counted, we don't need to go to the
                //   the latest module data model.

                if (this.sourceObjectFromOutside != null)
                {
                    // An outside object is returned strongly held and skips the liveness checks
                    // below.
                    return this.sourceObjectFromOutside;
                }

                foreach (WeakReference weakRef in this.sourceObjects)
                {
                    weakRef.IsAlive.MustBeTrue();
                }

                // One source gives the object itself; several give a new MultipleSelectionDrag
                // each time, so two reads are never the same instance.
                WeakReference singleSource = this.sourceObjects.FirstIfSingleOrDefault();
                if (singleSource != null)
                {
                    // The target is read again after the IsAlive check, because a collection can
                    // still run between the two reads.
                    return (IDraggableObject)singleSource.Target.AndCheckNotNull();
                }
                else
                {
                    return new MultipleSelectionDrag(this.sourceObjects.Select((o) => (IDraggableObject)o.Target.AndCheckNotNull()));
                }
            }
        }

        // This property was created to be able to cheat in certain situations.
        // Example: if you want to show a preview of an Action or Expression being dragged, you can't use the object being dragged,
        // since that is a pair <EventsProperty, Handler> (for Action) or <LogicProperty, Expression> (for Expression).
        // In those cases, and others similar in the future, we can pass an override object for preview.
        // This feature must be used with EXTREME care. It is only for the Action & Expression preview in the Logic canvas.
        public IDraggableObject EffectiveSourceObject
        {
            get
            {
                IDraggableObject overrideObj = null;
                // The override is weakly held, so once it is collected the preview falls back to
                // the real source object.
                overrideSourceObjectForPreview?.TryGetTarget(out overrideObj);
                return overrideObj ?? this.SourceObject;
            }
        }

        /// <summary>
        /// Whether or not this is still a valid drag info.
        /// A Drag is only valid if the objects it references still exist in the current environment.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // An outside drag has no presenter reference, so it skips this check and stays
                // valid.
                if (sourcePresenter != null && !sourcePresenter.IsAlive)
                {
                    return false;
                }

                // For an outside drag sourceObjects is null, so only the presenter check above
                // applies.
                if (sourceObjects != null)
                {
                    // One collected source is enough to make the whole drag invalid; a partial
                    // selection is never dropped.
                    return sourceObjects.All((s) => s.IsAlive);
                }

                return true;
            }
        }

        /// <summary>
        /// Dispose all data associated with a current drag & drop operation.
        /// </summary>
        public void Dispose()
        {
            // Only the outside object is owned and disposed; weakly held model objects belong to
            // the model.
            if (this.sourceObjectFromOutside is IDisposable dis)
            {
                dis.Dispose();
            }

            // Cleared even when it is not disposable, so SourceObject cannot hand out a disposed
            // representation after Dispose.
            this.sourceObjectFromOutside = null;
        }

        #endregion // Public

        #region Private

        // The presenter where the drag started, if it started inside Service Studio.
        private readonly WeakReference sourcePresenter;

        // This is either an outside object (e.g, a DataRecord dragged from the ActionPanel perspective)
        // or a drag representation.
        // It should never be a model object because they are static and point to the latest Module data, which may be obsolete.
        private IDraggableObject sourceObjectFromOutside;

        // This is an array of model objects dragged from inside Service Studio (e.g., logic actions, text expressions, ui elements)
        // It never holds a reference to a drag representation because upon Service Studio start we rebuild all model objects in depth,
        // thus, by consequence we also invalidate their drag representations.
        private readonly WeakReference[] sourceObjects;

        /// <summary>
        /// A weak reference so that a preview-only object, such as a Handler taken out of an
        /// EventProperty, is not kept alive by the drag.
        /// </summary>
        private readonly WeakReference<IDraggableObject> overrideSourceObjectForPreview;

        #endregion // Private
    }
}
