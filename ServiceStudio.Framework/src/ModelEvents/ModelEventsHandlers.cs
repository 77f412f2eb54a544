using System;
using System.Collections.Generic;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.ModelEvents {

	/// <summary>
	/// Static dispatcher that fans each model event out to every registered handler, in
	/// registration order.
	/// </summary>
	internal static class ModelEventsHandler {

        /// <summary>
        /// Shared by all handlers and only ever added to, so a handler stays registered for the
        /// life of the process.
        /// </summary>
        private static readonly List<IModelEventsHandler> handlers = new List<IModelEventsHandler>();

        public static void RegisterModelEventsHandler(IModelEventsHandler handler) {
            // No duplicate check: a handler registered twice receives every event twice.
            handlers.Add(handler);
        }

        public static void DeletingObject(AbstractObject obj) {
            // Fires while the object still exists in the model; DeletedObject fires afterwards.
            handlers.Apply(h => h.DeletingObject(obj));
        }

        public static void DeletedObject(AbstractObject obj) {
            handlers.Apply(h => h.DeletedObject(obj));
        }

        /// <summary>
        /// wasSet is passed through unchanged, so every handler sees the same predicate for the
        /// same refresh.
        /// </summary>
        public static void RefreshedObjectState(AbstractObject obj, RefreshReason reason, Func<PropertyMetadata, bool> wasSet) {
            handlers.Apply(h => h.RefreshedObjectState(obj, reason, wasSet));
        }

        public static void OnAfterInit(AbstractObject obj) {
            handlers.Apply(h => h.OnAfterObjectInit(obj));
        }

        public static void MergedObject(AbstractObject obj) {
            handlers.Apply(h => h.MergedObject(obj));
        }

        public static void FixOnImport(AbstractObject obj) {
            handlers.Apply(h => h.FixOnImport(obj));
        }

        public static void ChangingName(AbstractObject obj) {
            handlers.Apply(h => h.ChangingName(obj));
        }
    }

	/// <summary>
	/// Class that implements IModelEventsHandler interface.
	/// Used to register a model events handler without knowing the object type ahead of time.
	/// </summary>
	/// <typeparam name="ConcreteType">the type of the subclass</typeparam>
	/// <typeparam name="ObjectType">the type of the object that this handler intercepts</typeparam>
    public partial class ModelEventsHandler<ConcreteType, ObjectType> : AutoRegistryType<ConcreteType>, IModelEventsHandler, ServiceStudio.PluginAPI.IDiscoverable
        where ConcreteType : ModelEventsHandler<ConcreteType, ObjectType>, new()
		where ObjectType : ServiceStudio.Model.Interfaces.IObject {
        /// <summary>
        /// This list is never read or written here; registration goes through the static
        /// ModelEventsHandler list.
        /// </summary>
        private static readonly List<IModelEventsHandler> handlers = new List<IModelEventsHandler>();

        /// <inheritdoc />
        public ModelEventsHandler() {
            // Every instance registers itself on construction, so creating a second instance of a
            // concrete handler also doubles its event calls.
            ModelEventsHandler.RegisterModelEventsHandler(this);
        }

		/// <summary>
		/// Method that determines if this specific object should be affected by this handler or not.
		/// </summary>
		protected virtual bool AppliesTo(ObjectType obj) {
			// Defaults to handling every object of ObjectType; override to narrow the set.
			return true;
		}
		
		/// <summary>
		/// Method called before an object was deleted from the model.
		/// </summary>
		protected virtual void InnerDeletingObject(ObjectType obj) {}
		
		/// <summary>
		/// Method called after an object was deleted from the model.
		/// </summary>
		protected virtual void InnerDeletedObject(ObjectType obj) {}
		
        /// <summary>
        /// Method called when an object had its state refreshed. This usually happens because one of its
        /// properties changed because of a change in a related object or development or deletion of an object of
        /// which it's composed of.
        /// </summary>
        /// <param name="obj">the object whose state was refreshed</param>
        /// <param name="reason">the reason why this object's state was refreshed</param>
        /// <param name="wasSet">
        /// a function that returns true if the specified property was set to the current value
        /// before the refresh, false if it was not set or for properties other than this one.
        /// </param>
		protected virtual void InnerRefreshedObjectState(ObjectType obj, RefreshReason reason, Func<PropertyMetadata, bool> wasSet) {}
		
		/// <summary>
		/// Method called after an object's initialization is finished.
		/// </summary>
		protected virtual void InnerOnAfterObjInit(ObjectType obj) {}

		/// <summary>
		/// Method called after an object itself and all its children have been merged.
		/// </summary>
		protected virtual void InnerMergedObject(ObjectType obj) {}

		/// <summary>
		/// Method called when a object is being imported directly into the model.
		/// </summary>
		protected virtual void InnerFixOnImport(ObjectType obj) {}

		/// <summary>
		/// Method called when an object's name is about to change.
		/// </summary>
		protected virtual void InnerChangingName(ObjectType obj) {}

		// Each event reaches the Inner* hook only for objects of ObjectType that AppliesTo accepts.
		void IModelEventsHandler.DeletingObject(AbstractObject obj) {
			if (obj is ObjectType o && AppliesTo(o)) InnerDeletingObject(o);
		}

		void IModelEventsHandler.DeletedObject(AbstractObject obj) {
			if (obj is ObjectType o && AppliesTo(o)) InnerDeletedObject(o);
		}

		void IModelEventsHandler.RefreshedObjectState(AbstractObject obj, RefreshReason reason, Func<PropertyMetadata, bool> wasSet) {
			if (obj is ObjectType o && AppliesTo(o)) InnerRefreshedObjectState(o, reason, wasSet);
		}

		void IModelEventsHandler.OnAfterObjectInit(AbstractObject obj) {
			if (obj is ObjectType o && AppliesTo(o)) InnerOnAfterObjInit(o);
		}

		void IModelEventsHandler.MergedObject(AbstractObject obj) {
			if (obj is ObjectType o && AppliesTo(o)) InnerMergedObject(o);
		}

		void IModelEventsHandler.FixOnImport(AbstractObject obj) {
			if (obj is ObjectType o && AppliesTo(o)) InnerFixOnImport(o);
		}

		void IModelEventsHandler.ChangingName(AbstractObject obj) {
			if (obj is ObjectType o && AppliesTo(o)) InnerChangingName(o);
		}
	}

	/// <summary>
	/// Interface for a model events handler.
	/// </summary>
	public interface IModelEventsHandler {
	    
		/// <summary>
		/// Method called before an object is deleted from the model.
		/// </summary>
		void DeletingObject(AbstractObject obj);
		
		/// <summary>
		/// Method called after an object is deleted from the model.
		/// </summary>
		void DeletedObject(AbstractObject obj); 
		
		/// <summary>
		/// Method called after an object's state was refreshed.
		/// </summary>
		void RefreshedObjectState(AbstractObject obj, RefreshReason reason, Func<PropertyMetadata, bool> wasSet);
		
		/// <summary>
		/// Method called after an object's initialization is finished.
		/// </summary>
		void OnAfterObjectInit(AbstractObject obj);

		/// <summary>
		/// Method called after an object itself and all its children have been merged.
		/// </summary>
		void MergedObject(AbstractObject obj);

		/// <summary>
		/// Method called after an object imports itself.
		/// </summary>
		void FixOnImport(AbstractObject obj);

        /// <summary>
        /// Method called when an object's name is about to change.
        /// </summary>
        void ChangingName(AbstractObject obj);
    }
}
