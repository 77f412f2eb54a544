using BridaNia.Model;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model;
using System;
using System.Collections.Generic;

namespace ServiceStudio.PluginAPI.Editors
{
    /// <summary>
    /// Base class for classes that define methods to manage editing of objects in the Service Studio, like for example creation, refreshing or edition.
    /// </summary>
    public abstract class ObjectEditor : IDiscoverable
    {
        /// <summary>
        /// Stores one instance of each <see cref="ObjectEditor"/> that exists in the plugin.
        /// The key is the type of the object for which the editor is responsible to handle
        /// actions (like edit or create), and the value is the editor itself.
        /// </summary>
        protected static readonly Dictionary<System.Type, ObjectEditor> ObjectEditorByType = new Dictionary<System.Type, ObjectEditor>();

        /// <summary>
        /// Returns the first registered <see cref="ObjectEditor"/> which applies to a specific type.
        /// </summary>
        /// <remarks>Meant to be used internally by the plugin manager.</remarks>
        /// <typeparam name="T">The type of the object for which to find an editor defined in the plugin.</typeparam>
        /// <returns>The first <see cref="ObjectEditor"/> which handles the type, or null otherwise.</returns>
        public static ObjectEditor For<T>() where T : IObjectSignature
        {
            // Lookup is by the exact type argument, with no walk over base types or interfaces; an
            // editor whose AppliesTo is false is treated as absent and null is returned.
            if (ObjectEditorByType.TryGetValue(typeof(T), out var objectEditor) && objectEditor.AppliesTo) { return objectEditor; }
            return null;
        }

        /// <summary>
        /// Returns the first registered <see cref="ObjectEditor"/> which applies to a specific object.
        /// </summary>
        /// <remarks>Meant to be used internally by the plugin manager.</remarks>
        /// <param name="obj">The instance of object which is going to be handled by the editor.</param>
        /// <returns>The first <see cref="ObjectEditor"/> which handles the given object, or null otherwise.</returns>
        public static ObjectEditor For(IObjectSignature obj)
        {
            // Unlike For<T>, this resolves the key from the object's interface at run time, so the
            // result depends on what GetInterface returns rather than on the static type used at
            // the call site.
            var type = obj.GetInterface();
            // A null interface type or a null stored entry both yield null instead of throwing;
            // AppliesTo is checked last, so a disabled editor is skipped.
            if (type != null && ObjectEditorByType.TryGetValue(type, out var objectEditor) && objectEditor != null && objectEditor.AppliesTo) {
                return objectEditor;
            }
            return null;
        }

        /// <summary>
        /// Indicates whether this <see cref="ObjectEditor"/> applies to the type of object it was defined for.
        /// </summary>
        public virtual bool AppliesTo => true;

        /// <summary>
        /// Method called when the action "Create" is triggered on an object for which this
        /// <see cref="ObjectEditor"/> was registered.
        /// </summary>
        /// <param name="workspace">The workspace the action was triggered in.</param>
        /// <param name="parent">The parent of the new object to create.</param>
        /// <param name="e">The custom event arguments of the action that was triggered.</param>
        /// <param name="espace">The context eSpace, in where the object will be created.</param>
        /// <param name="createObject">The callback method to call once the object creation has been confirmed.
        /// This method allows the caller to give more control over the customization of the object to
        /// be created (i.e. by changing the default values of the object or other things).</param>
        public virtual void HandleCreate(IWorkspace workspace, ICustomObject parent, CustomEventArgs e, IESpace espace, CreateCustomObjectDelegate createObject) {}

        /// <summary>
        /// Method called when the action "Edit" is triggered on an object for which this
        /// <see cref="ObjectEditor"/> was registered.
        /// </summary>
        /// <param name="workspace">The workspace the action was triggered in.</param>
        /// <param name="customObject">The object to be edited.</param>
        /// <returns>A callback to be invoked after the editing either completes or is cancelled.</returns>
        public virtual System.Action HandleEdit(IWorkspace workspace, ICustomObject customObject) { return null;}

        /// <summary>
        /// Method called when the action "Refresh" is triggered on an object for which this
        /// <see cref="ObjectEditor"/> was registered.
        /// </summary>
        /// <param name="workspace">The workspace the action was triggered in.</param>
        /// <param name="parent">The object to refresh based on a new signature from the source data.</param>
        /// <param name="e">The custom event arguments of the action that was triggered.</param>
        /// <param name="eSpace">The context eSpace, in where the object will be created.</param>
        /// <param name="createObject">The callback method to call once the object creation has been confirmed.
        /// This method allows the caller to give more control over the customization of the object to
        /// be created (i.e. by changing the default values of the object or other things).</param>
        public virtual void HandleRefresh(IWorkspace workspace, ICustomObject parent, CustomEventArgs e, IESpace eSpace, CreateCustomObjectDelegate createObject) {}
    }

    /// <summary>
    ///     Base class for derived classes that define methods to manage editing of objects in the Service Studio,
    ///     like for example creation, refreshing or edition.
    /// </summary>
    /// <remarks>
    ///     This base class contains the implementation of the double dispatch mechanism, i.e. it uses a dictionary
    ///     that stores an instance of each derived type, where the key is the type of the object that it was defined for.
    /// </remarks>
    /// <typeparam name="ConcreteType">The type of the derived class (by convention, the concrete type being defined).</typeparam>
    /// <typeparam name="T">The type of the object for which the editor is responsible to handle actions (like edit or create).</typeparam>
    public abstract class ObjectEditor<ConcreteType, T> : ObjectEditor where ConcreteType : ObjectEditor<ConcreteType, T>, new() where T : IObjectSignature
    {
        /// <summary>
        /// Creating the instance is what registers it, because the protected constructor writes
        /// itself into ObjectEditorByType; the discarded result is intentional. This runs only once
        /// the closed generic type is first touched, and any later instance of the same editor type
        /// replaces the earlier entry for T.
        /// </summary>
        static ObjectEditor() { new ConcreteType(); }  // this creates an instance of the type
        
        /// <summary>
        /// Add the <see cref="ObjectEditor"/> being created to the registration mechaninsm.
        /// </summary>
        protected ObjectEditor() { ObjectEditorByType[ typeof(T) ] = this; }
    }
}
