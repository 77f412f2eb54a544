/*
 * Base for every object stored inside an extension: it keeps the parent link and the object key,
 * finds the owning Extension by walking up the parents, and supplies the save/load pattern that
 * subclasses fill in through TagName, SaveAttributes, SaveElements and Load. A new object takes a
 * given key or one from Extension.NewKey, while a loaded object parses its Key attribute and then
 * calls Load.
 */
using BridaNia.Model.Extensions;
using BridaNia.RuntimeCommon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Enumerations;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
    /// <summary>
    /// Encapsulates anything that goes inside an Extension, which includes
    /// the Extension itself. It is the equivalent of a NamedElement in UX
    /// </summary>
    internal abstract class ExtensionObject : IExtensionObject, IXmlSerializable, IExtensionObjectParent {

        public IExtensionObjectParent Parent { get; }

        protected abstract String TagName { get; }
        public abstract ExtensionCollectionIndex CollectionIndex { get; }

        public IKey ObjectKey { get; }

        /// <summary>
        /// Walks the parent chain until an Extension is found; a non-Extension object with no
        /// parent throws InvalidOperationException.
        /// </summary>
        public Extension Extension {
            get {
                var result = Parent as Extension;
                if (result != null) { return result; }
                if (Parent == null) { throw new InvalidOperationException(String.Format("Unexpected object {0} when trying to determine the current Extension", this)); }
                return Parent.Extension;
            }}

        public ExtensionObject(IExtensionObjectParent parent, String name, IKey key) {
            Parent = parent;
            // Parent is assigned first because Extension reads it; the key is built before the
            // object is added to any collection.
            ObjectKey = key ?? Extension.NewKey(parent, this, name);
        }

        public ExtensionObject(IExtensionObjectParent parent, XElement element, TypeResolver resolveType) {
            Parent = parent;
            var keyServices = ServicesProvider.Instance.GetService<IKeyServices>();
            // The key is parsed before Load so overrides of Load can already use ObjectKey.
            ObjectKey = keyServices.ParseKey(element.GetAttribute("Key"));
            Load(element, resolveType);
        }

        protected virtual void Load(XElement element, TypeResolver resolveType) { }

        /// <summary>
        /// Writes one child element named TagName: attributes first, then nested elements.
        /// Overrides of SaveAttributes must call the base to keep the Key attribute.
        /// </summary>
        public void Save(XElement parentElement) {
            var element = parentElement.AddElement(TagName);
            SaveAttributes(element);
           SaveElements(element);
        }

        protected virtual void SaveAttributes(XElement elem) {
            elem.CreateAttribute("Key", ObjectKey.SerializeToString(false));
        }

        protected virtual void SaveElements(XElement elem) { }

        /// <summary>
        /// Removes the object from the list its parent reports; kinds for which the parent returns
        /// null cannot be deleted.
        /// </summary>
        public void Delete() {
            var collection = Parent.GetChildCollection(this);
            if (collection == null) throw new InvalidOperationException("Objects of type " + GetType().Name + " cannot be deleted");
            collection.Remove(this);
        }

        IExtension IExtensionObject.GetExtension() {
            return Extension;
        }

        /// <summary>
        /// Throws when the type does not implement T, otherwise returns it as the concrete Type
        /// class.
        /// </summary>
        protected Type ValidateType<T>(IType type, string context) where T : IType {
            if (!(type is T))
                throw new InvalidOperationException(String.Format("Type {0} cannot be used as a {1}'s data type", type, context));
            return (Type)type;
        }

        /// <summary>
        /// By default an object owns no child collections, so NewKey gives its children random keys
        /// and Delete refuses to remove them.
        /// </summary>
        public virtual IList GetChildCollection(ExtensionObject child) {
            return null;
        }

    }
}
