/*
 * Wraps an object being dragged together with the preview shown for it. The abstract base stores
 * the preview and drops it on Dispose, the generic class adds the typed dragged object, and the
 * lazy variant starts with no preview and builds it with a supplied function on first read.
 */
using ServiceStudio.DragDrop;
using System;

namespace ServiceStudio.View
{
    public abstract class GenericDraggableObject : IDraggableObject, IDisposable
    {
        protected object preview;

        public virtual object Preview { get { return preview; } }

        public GenericDraggableObject(object preview)
        {
            this.preview = preview;
        }

        public virtual void Dispose()
        {
            preview = null;
        }
    }

    /// <summary>
    /// Generic draggable object.
    /// </summary>
    public class GenericDraggableObject<ObjectType> : GenericDraggableObject
    {
        readonly ObjectType @object;
        public ObjectType Object { get { return @object; } }

        public GenericDraggableObject(ObjectType @object, object preview)
            : base(preview)
        {
            this.@object = @object;
        }
    }

    /// <summary>
    /// Delay builds the preview of the class.
    /// </summary>
    public sealed class LazyLoadedGenericDraggableObject<ObjectType> : GenericDraggableObject<ObjectType>
    {
        private Func<object> previewGetter;

        public override object Preview
        {
            get
            {
                // Because the test is on null, the getter runs again after Dispose clears the
                // field, and on every read if it returns null.
                if (preview == null)
                {
                    preview = previewGetter();
                }

                return preview;
            }
        }

        public LazyLoadedGenericDraggableObject(ObjectType @object, Func<object> previewGetter)
            : base(@object, null)
        {
            this.previewGetter = previewGetter;
        }
    }

}
