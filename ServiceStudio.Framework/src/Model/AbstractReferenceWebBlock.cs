/*
 * Forms the common base for references to web blocks that meet the plugin web-block interface.
 * Every plugin-facing member shown here, except ThemeBeingUsed, throws NotSupportedException, so
 * plugin code can read the theme but cannot rename, restyle, add widgets or parameters, or query
 * containment. A state refresh runs the base refresh and then fixes parameter types. Derived
 * classes can call ConvertNonBasicTypesToText to force parameter types to Text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObjectKey = BridaNia.ObjectKeys.ObjectKey;
using BridaNia.RuntimeCommon;
using ServiceStudio.Scope;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Undo;
using ServiceStudio.DragDrop;
using ServiceStudio.Commands;
using ISSSerializable = ServiceStudio.Serialization.ISSSerializable;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Import;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Exceptions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using PluginIWebBlock = ServiceStudio.PluginAPI.Model.UI.IWebBlock;

namespace ServiceStudio.Model {
    public abstract partial class AbstractReferenceWebBlock : AbstractObject, PluginIWebBlock {
        protected abstract bool IsHidden { get; }
        protected abstract global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.Variables.ReferenceSerializableInputParameter> GetInputParameters();
        /// <summary>
        /// The parent's Theme is used when the parent is a web flow and that Theme is non-null.
        /// Otherwise the owning eSpace's effective default theme is used, or null when there is no
        /// owner eSpace.
        /// </summary>
        public ServiceStudio.PluginAPI.Model.UI.ITheme ThemeBeingUsed => (GetParent() as Model.Interfaces.IWebFlow)?.Theme ?? OwnerESpace?.EffectiveDefaultTheme;

        /// <summary>
        /// Both accessors throw, so the stylesheet can't be read or written through the plugin
        /// interface on this type.
        /// </summary>
        string ServiceStudio.PluginAPI.Model.UI.IContentNode.StyleSheet {
            get {
                throw new NotSupportedException();
            }
            set {
                throw new NotSupportedException();
            }
        }

        string ServiceStudio.PluginAPI.Model.IModelObjectWithName.Name {
            get {
                throw new NotSupportedException();
            }

            set {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Neither widget-creation overload is supported through this type.
        /// </summary>
        ServiceStudio.PluginAPI.Model.UI.ICustomWidget ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget(ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor) {
            throw new NotSupportedException();
        }

        WidgetType ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget<WidgetType>() {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Although public, this always throws instead of adding a parameter.
        /// </summary>
        public ServiceStudio.PluginAPI.Model.IInputParameter CreateInputParameter(string name, ServiceStudio.PluginAPI.Model.IType type, bool isMandatory) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// All three containment queries throw, so plugin code cannot ask where this reference
        /// sits.
        /// </summary>
        public bool IsOrIsInside<T>() where T : ServiceStudio.PluginAPI.Model.IModelObject {
            throw new NotSupportedException();
        }

        public bool IsOrIsInsideObjectWithDescriptor<T>() where T : ServiceStudio.PluginAPI.Descriptors.ICustomObjectDescriptor {
            throw new NotSupportedException();
        }

        public bool IsInsideObjectWithDescriptor<T>() where T : ServiceStudio.PluginAPI.Descriptors.ICustomObjectDescriptor {
            throw new NotSupportedException();
        }

        public void ForceValidate() {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The base refresh always runs before FixParameterTypes, whatever the refresh reason.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            base.RefreshState(reason, wasSet, additionalDataGetter);
            FixParameterTypes();
        }

        /// <summary>
        /// Each parameter whose type is null or not a basic type gets the owning eSpace's Text
        /// type, and basic types are left alone. For example, a parameter with no type ends up as
        /// Text.
        /// </summary>
        protected void ConvertNonBasicTypesToText<T>(IEnumerable<T> parameters) where T : ServiceStudio.Model.Interfaces.IObjectWithTypeProperty {
            parameters
                .Where(p => p.Type == null || !p.Type.AbstractTypeKind.IsBasicType)
                .Apply(p => p.Type = BasicTypes.GetTextType(OwnerESpace));
        }

        /// <summary>
        /// The lock is released in finally, so it is freed even if acquiring state in the empty
        /// guarded block were to fail.
        /// </summary>
        protected AbstractReferenceWebBlock(AbstractObject parent) : base(parent) {
            EnterWriteLock();

            try {
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// The key and undo-data constructors take no write lock.
        /// </summary>
        protected AbstractReferenceWebBlock(ObjectKey key) : base(key) { }

        protected AbstractReferenceWebBlock(IUndoDeserializer reader) : base(reader) { }

        protected partial class AbstractReferenceWebBlockScopeCache : AbstractObjectScopeCache {

            public AbstractReferenceWebBlockScopeCache(AbstractReferenceWebBlock owner) : base(owner) { }

            /// <summary>
            /// Adds no entries beyond those of the base cache.
            /// </summary>
            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        protected partial class AbstractReferenceWebBlockScopeEntry : AbstractObjectScopeEntry {

            public AbstractReferenceWebBlockScopeEntry(ScopeEntry parent, AbstractObject context, AbstractReferenceWebBlock owner) : base(parent, context, owner) { }
        }
    }
}
