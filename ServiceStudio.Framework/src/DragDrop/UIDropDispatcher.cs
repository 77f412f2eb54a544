/*
 * Routes a drop to a UI drop handler according to the runtime type of the first dragged item.
 * RegisterDropHandlerForType stores a delegate per object type that casts the handler to its typed
 * interface, builds typed parameters, and then checks or performs the drop. Handle resolves a
 * delegate through the item's draggable-model argument, then its IDraggableType interfaces, then
 * any registered interface, and caches the result. A type already present, including one cached by
 * an earlier lookup, makes a later registration throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Model;

namespace ServiceStudio.DragDrop {
    public sealed partial class UIDropDispatcher {
        /// <summary>
        /// Holds both the registered delegates and the cached lookup results, including null for
        /// types that have no handler.
        /// </summary>
        private readonly Dictionary<Type, HandleDropDelegate> TypeToDropHandlerMap;

        public UIDropDispatcher() {
            this.TypeToDropHandlerMap = new Dictionary<Type, HandleDropDelegate>();
        }

        public void RegisterDropHandlerForType<DropObjectsType>() {
            HandleDropDelegate handleDropDelegate = delegate (IUIDropHandler dropHandler, DropParameters dropParameters, IContentNode dropTargetContentNode, ICustomWidget dropTargetCustomWidget, IWidget originalDropTargetWidget, DropRelativePosition dropRelativePosition) {
                // casting the handler
                IUIDropHandler<DropObjectsType> uiDropHandler = dropHandler as IUIDropHandler<DropObjectsType>;
                if (uiDropHandler == null) {
                    // we just have to ignore this object: it's not of our kind
                    return null;
                }

                // obtaining the drop parameters
                IEnumerable<DropObjectsType> wrappedObjects = dropParameters.ObjectBeingDragged.GetWrappedObjects<DropObjectsType>();
                // Items are re-extracted with the registered type, so items of other types in a
                // mixed selection are left out of the handler's parameters.
                UIDropParameters<DropObjectsType> uiDropParameters = new UIDropParameters<DropObjectsType>(dropTargetContentNode, dropTargetCustomWidget, wrappedObjects, originalDropTargetWidget, dropRelativePosition, dropParameters.DropTargetPresenter.Aggregator, dropParameters.OriginalDropTarget as IWebFlow);

                // A handler that refuses this set of objects ends the drop with null before
                // CanHandleDrop is asked.
                if (!uiDropHandler.AllowsMultipleObjectsDrop(uiDropParameters)) {
                    return null;
                }

                ServiceStudio.PluginAPI.DragDrop.DropFeedback feedback = uiDropHandler.CanHandleDrop(uiDropParameters);

                // a "test" drop is only checked, not actually handled
                if (feedback != null && !dropParameters.TestOnly) {
                    // The feedback from HandleDrop replaces the check's feedback as the result.
                    feedback = uiDropHandler.HandleDrop(uiDropParameters);
                }

                return feedback;
            };            

            // Dictionary.Add throws if the type is already present, so each type can be registered
            // only once.
            this.TypeToDropHandlerMap.Add(typeof(DropObjectsType), handleDropDelegate);
        }

        HandleDropDelegate GetDropHandlerFor(Type dropObjectType) {
            // cached answer
            HandleDropDelegate handleDropDelegate;
            if (!this.TypeToDropHandlerMap.TryGetValue(dropObjectType, out handleDropDelegate)) {
                // trying to find a handler for a exactly the same type
                handleDropDelegate = InnerGetDropHandlerFor(dropObjectType);
                // trying to find a handler for one of its interfaces
                if (handleDropDelegate == null) {
                    // Takes the first registered interface in GetInterfaces order, which the
                    // runtime does not define, so a type with several registered interfaces may
                    // match any one of them.
                    handleDropDelegate =
                        (
                            from itf in dropObjectType.GetInterfaces()
                            select this.TypeToDropHandlerMap.GetValueOrDefault(itf)
                        ).FirstOrDefault(h => h != null);
                }
                // caching it
                this.TypeToDropHandlerMap.Add(dropObjectType, handleDropDelegate);
            }
            // and returning it
            return handleDropDelegate;
        }

        HandleDropDelegate InnerGetDropHandlerFor(Type dropObjectType) {            
            // Matches by simple name only, which includes the generic arity but not the arguments,
            // so any IDraggableModelObject instantiation is found.
            Type draggableModelObjectInterface = (
                from itf in dropObjectType.GetInterfaces()
                where itf.Name.Equals(typeof(IDraggableModelObject<IModelObject>).Name)
                select itf
            ).FirstOrDefault();

            if (draggableModelObjectInterface != null) { // type is an IDraggableModelObject
                // The generic argument is the model interface, so an item implementing
                // IDraggableModelObject<IWidget> would use the handler registered for IWidget.
                Type modelInterfaceType = draggableModelObjectInterface.GetGenericArguments().First();

                return this.TypeToDropHandlerMap.GetValueOrDefault(modelInterfaceType);
            }

            Type draggableTypeInterface = (
                from itf in dropObjectType.GetInterfaces()
                where typeof(IDraggableType).IsAssignableFrom(itf)
                select itf
            ).FirstOrDefault();

            if (draggableTypeInterface != null) { // type is an IDraggableType
                return this.TypeToDropHandlerMap.GetValueOrDefault(draggableTypeInterface);
            }

            return null;
        }

        public DropResult Handle(IUIDropHandler dropHandler, DropParameters dropParameters, IContentNode dropTargetContentNode, ICustomWidget dropTargetCustomWidget, IWidget originalDropTargetWidget, DropRelativePosition dropRelativePosition = default(DropRelativePosition)) {
            // obtaining the object being dragged
            IEnumerable<IDraggableType> wrappedObjects = dropParameters.ObjectBeingDragged.GetWrappedObjects<IDraggableType>();

            if (wrappedObjects.Any()) {
                // Only the first item's type picks the delegate, and the delegate then filters all
                // items by its own registered type.
                Type dropObjectType = wrappedObjects.First().GetType();
                HandleDropDelegate handleDropDelegate = GetDropHandlerFor(dropObjectType);
                
                if (handleDropDelegate != null) {
                    return handleDropDelegate(dropHandler, dropParameters, dropTargetContentNode, dropTargetCustomWidget, originalDropTargetWidget, dropRelativePosition).AsDropResult();
                }
            }

            // A drag with no IDraggableType items, or with no matching delegate, yields null.
            return null;
        }
    }


}
