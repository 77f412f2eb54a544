/*
 * Wraps an object kind and a custom-object descriptor into one draggable toolbox entry. The
 * constructor resolves the icon and display name once, falling back to the kind's own values when
 * the descriptor supplies none. Creating an object delegates to the supplied factory function.
 * Placement checks consult the kind, and for a concrete parent also the descriptor. As a
 * recordable item, the entry refuses deletion.
 */
using System;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.DragDrop;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.Presenter
{
    public partial class CustomObjectDraggableKind : ICustomObjectDraggableKind, ServiceStudio.Framework.Recorder.IRecordable
    {
        /// <summary>
        /// A recording refers to a toolbox entry only to name it; the entry is not a model object
        /// and cannot be deleted.
        /// </summary>
        void ServiceStudio.Framework.Recorder.IRecordable.Delete()
        {
            throw new NotSupportedException("Toolbox entry '" + displayName + "' cannot be deleted.");
        }

        /// <summary>
        /// This field is internal and not readonly, so code in the same assembly can replace the
        /// factory after construction; CreateInstanceInParent reads it on every call.
        /// </summary>
        internal Func<AbstractObject, AbstractObject> createInstanceFunc;
        private readonly AbstractObjectKind kind;
        private readonly CustomObjectDescriptor customObject;
        private readonly string displayName;
        private readonly Icon icon;
        private readonly InteractionItemOrder order;

        public CustomObjectDraggableKind(AbstractObjectKind kind, Func<AbstractObject, AbstractObject> createInstanceFunc, CustomObjectDescriptor customObject, InteractionItemOrder order = default(InteractionItemOrder))
        {
            this.kind = kind;
            this.createInstanceFunc = createInstanceFunc;
            this.customObject = customObject;

            this.icon = customObject.GetIcon().ToIcon();
            // If the descriptor's icon converts to Icon.Empty, the kind's icon is used instead.
            this.icon = this.icon != Icon.Empty ? this.icon : kind.Icon;

            var name = customObject.GetDisplayName();
            // A descriptor name that counts as empty falls back to the kind's display name.
            this.displayName = name.IsEmpty() ? kind.DisplayName : name;

            this.order = order;
        }

        public AbstractObject CreateInstanceInParent(AbstractObject parent) => createInstanceFunc(parent);

        public AbstractObjectKind AsAbstractObjectKind => kind;

        /// <summary>
        /// Both the kind and the descriptor must accept the parent. The parent is cast to
        /// IModelObject, so a parent that does not implement it throws InvalidCastException.
        /// </summary>
        public bool IsAllowedIn(AbstractObject parent) => kind.IsAllowedIn(parent) && CustomObject.IsAllowedIn((IModelObject)parent, true);

        /// <summary>
        /// This kind-level check ignores the descriptor, so it can pass where IsAllowedIn rejects a
        /// concrete parent of that kind.
        /// </summary>
        public bool IsAllowedInKind(AbstractObjectKind parentKind) => kind.IsAllowedInKind(parentKind);

        /// <summary>
        /// Both arguments are ignored; it returns the icon resolved in the constructor.
        /// </summary>
        public Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false) => icon;

        public Icon Icon => icon;

        public string DisplayName => displayName;

        /// <summary>
        /// The description is read from the descriptor on each access rather than cached.
        /// </summary>
        public string Description => customObject.GetDescription();

        public InteractionItemOrder Order => order;

        [DoNotObfuscate]
        public CustomObjectDescriptor CustomObject => customObject;
    }
}
