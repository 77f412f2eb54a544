/*
 * Creates widgets inside a parent, either from plugin widget descriptors or from built-in widget
 * interfaces. Descriptor interface types are registered once against a plugin Guid, and calls
 * resolve that Guid through PluginProvider. Creation then goes through the parent and, when an
 * index is given, moves the widget to it. Built-in widgets come from a static map from interface
 * type to constructor delegate, which RegisterKind can extend. A data type kind can also be mapped
 * to a descriptor, which depends on whether the widget is for editing. All callers share the
 * single Instance.
 */
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TypeKind = BridaNia.Model.Plugins.TypeKind;
using IWidget = ServiceStudio.PluginAPI.Model.UI.IWidget;

namespace ServiceStudio.UIProviders
{
    public sealed partial class WidgetFactory : IWidgetFactory
    {
        /// <summary>
        /// Maps each descriptor interface type to the Guid of the plugin that implements it; filled
        /// only by RegisterImplementation.
        /// </summary>
        private readonly Dictionary<Type, Guid> Implementations;

        /// <summary>
        /// The constructor is private, so Instance is the only factory and its registrations are
        /// seen by every caller.
        /// </summary>
        private WidgetFactory()
        {
            Implementations = new Dictionary<Type, Guid>();
        }

        /// <summary>
        /// Registering the same descriptor type twice throws instead of replacing the first Guid.
        /// The key is the generic type argument, not the runtime type of widgetDescriptor.
        /// </summary>
        public void RegisterImplementation<WidgetDescriptor>(WidgetDescriptor widgetDescriptor)
            where WidgetDescriptor : ICustomWidgetDescriptor
        {
            Type plugin = typeof(WidgetDescriptor);
            if (!Implementations.ContainsKey(plugin))
                Implementations[plugin] = widgetDescriptor.GetGuid();
            else
                throw new InvalidOperationException(@"Duplicate implementation for " + plugin.FullName);
        }

        /// <summary>
        /// Adds a create delegate for the kind's concrete interface to the static map used by
        /// CreateBuiltinWidget. An existing entry for that interface is replaced, and kinds without
        /// a concrete interface are skipped.
        /// </summary>
        public void RegisterKind(ICustomObjectKind kind)
        {
            if (kind.ConcreteInterfaceType != null)
            {
                NRInterfaceToCreateActionMap[kind.ConcreteInterfaceType] = p => (IWidget)kind.CreateInstanceInParent((AbstractObject)p, null, kind.Descriptor);
            }
        }

        /// <summary>
        /// With no index, the widget stays wherever parent.CreateWidget put it. With an index, the
        /// move is first checked with MustBeTrue against CanMoveToIndex, and the message names the
        /// widget kind and index.
        /// </summary>
        private void PositionWidget(ICustomWidget customWidget, int? indexInParent)
        {
            if (indexInParent.HasValue)
            {
                var index = indexInParent.Value;
                var widget = (IWidget)customWidget;
                DebugExtensions.MustBeTrue(widget.CanMoveToIndex(index), StringUtils.F(@"Cannot move widget '{0}' to index '{1}'.", customWidget.AsAbstractWidget().AbstractWidgetKind.DisplayName, index));
                widget.MoveToIndex(index);
            }
        }

        /// <summary>
        /// Convenience overload that discards the resolved descriptor.
        /// </summary>
        public ICustomWidget CreateWidget<WidgetDescriptor>(IObjectWithWidgets parent, int? indexInParent = null)
            where WidgetDescriptor : ICustomWidgetDescriptor
        {
            return CreateWidget(parent, out WidgetDescriptor descriptor, indexInParent);
        }

        /// <summary>
        /// Resolves the registered descriptor for the type argument, hands it back through out,
        /// then delegates to the descriptor-based CreateWidget.
        /// </summary>
        public ICustomWidget
            CreateWidget<WidgetDescriptor>(IObjectWithWidgets parent, out WidgetDescriptor descriptor , int? indexInParent = null)
            where WidgetDescriptor : ICustomWidgetDescriptor
        {
            descriptor = GetWidgetDescriptor<WidgetDescriptor>();
            return CreateWidget(parent, descriptor, indexInParent);
        }


        /// <summary>
        /// For Binary or NullBinaryData, GetWidgetDescriptorForType returns null, and that null is
        /// passed on to CreateWidget.
        /// </summary>
        public ICustomWidget CreateWidgetForType(IObjectWithWidgets parent, global::BridaNia.Model.Plugins.TypeKind typeKind, global::ServiceStudio.PluginAPI.Model.UI.IContentNode destination, bool forEdit = false, int? indexInParent = null)
        {
            var widgetDescriptor = GetWidgetDescriptorForType(typeKind, destination, forEdit);
            return CreateWidget(parent, widgetDescriptor, indexInParent);
        }

        public ICustomWidget CreateWidget(IObjectWithWidgets parent, ICustomWidgetDescriptor descriptor, int? indexInParent = null)
        {
            // The descriptor is cast to CustomObjectDescriptor, so an implementation that does not
            // derive from it fails here.
            var newWidget = parent.CreateWidget((CustomObjectDescriptor)descriptor);
            PositionWidget(newWidget, indexInParent);

            return newWidget;
        }

        public WidgetType CreateBuiltinWidget<WidgetType>(IObjectWithWidgets parent)
            where WidgetType : global::ServiceStudio.PluginAPI.Model.UI.IWidget
        {
            // The key is the requested interface type, and parent must also be an
            // IParent<AbstractTopLevelWidget> for the delegate call to succeed.
            var kind = NRInterfaceToCreateActionMap.GetValueOrDefault(typeof(WidgetType));
            if (kind != null)
                return (WidgetType)kind((IParent<AbstractTopLevelWidget>)parent);
            else
                throw new InvalidOperationException(@"Tried to create a widget with an unknown WidgetKind: " + typeof(WidgetType).ToString());

        }

        /// <summary>
        /// An unregistered type gets Guid.Empty from GetValueOrDefault and falls through to the
        /// exception. The plugin instance is boxed to object before the cast to the requested
        /// interface.
        /// </summary>
        public WidgetDescriptor GetWidgetDescriptor<WidgetDescriptor>()
            where WidgetDescriptor : ICustomWidgetDescriptor
        {
            Type plugin = typeof(WidgetDescriptor);
            var implementation = Implementations.GetValueOrDefault(plugin);
            if (implementation != Guid.Empty)
                return (WidgetDescriptor)(object)PluginProvider.GetImplementation(implementation);

            throw new InvalidOperationException(@"No implementation found for " + plugin.FullName);
        }

        /// <summary>
        /// Maps a data type to a descriptor, picking an editing widget when forEdit is true. For
        /// example, Boolean with forEdit false gives an expression widget in an IEmailScreen and an
        /// icon widget elsewhere, while Image gives upload for editing and image for display. Kinds
        /// with no case throw.
        /// </summary>
        public ICustomWidgetDescriptor GetWidgetDescriptorForType(global::BridaNia.Model.Plugins.TypeKind typeKind, global::ServiceStudio.PluginAPI.Model.UI.IContentNode destination, bool forEdit = false)
        {
            switch (typeKind)
            {
                case TypeKind.NullBinaryData:
                case TypeKind.Binary:
                    return null;
                case TypeKind.Text:
                case TypeKind.LongInteger:
                case TypeKind.Integer:
                case TypeKind.Decimal:
                case TypeKind.DateTime:
                case TypeKind.EmailAddress:
                case TypeKind.PhoneNumber:
                case TypeKind.NullImage:
                    return forEdit ? GetWidgetDescriptor<IInputWidgetDescriptor>() : GetWidgetDescriptor<IExpressionWidgetDescriptor>();
                case TypeKind.Boolean:
                    if (forEdit)
                        return GetWidgetDescriptor<ICheckboxWidgetDescriptor>();
                    else if (destination is IEmailScreen)
                        return GetWidgetDescriptor<IExpressionWidgetDescriptor>();
                    return GetWidgetDescriptor<IIconWidgetDescriptor>();
                case TypeKind.TextIdentifier:
                case TypeKind.Identifier:
                case TypeKind.Record:
                    return forEdit ? GetWidgetDescriptor<IDropdownWidgetDescriptor>() : GetWidgetDescriptor<IExpressionWidgetDescriptor>();
                case TypeKind.Image:
                    return forEdit ? GetWidgetDescriptor<IUploadWidgetDescriptor>() : GetWidgetDescriptor<IImageWidgetDescriptor>();
                case TypeKind.Email:
                case TypeKind.ListRecord:
                    return forEdit ? GetWidgetDescriptor<IFormWidgetDescriptor>() : GetWidgetDescriptor<IContainerWidgetDescriptor>();
                case TypeKind.Timer:
                    return forEdit ? GetWidgetDescriptor<IInputWidgetDescriptor>() : GetWidgetDescriptor<ILinkWidgetDescriptor>();
                default:
                    throw new InvalidOperationException(@"Missing case in switch for typeKind: " + typeKind);
            }
        }

        // registration of custom widget types are done at the time of
        // initialization, therefore this dictionary needs only to be
        // read-only at runtime
        private static readonly Dictionary<Type, Func<IParent<AbstractTopLevelWidget>, global::ServiceStudio.PluginAPI.Model.UI.IWidget>> NRInterfaceToCreateActionMap = new Dictionary<Type, Func<IParent<AbstractTopLevelWidget>, IWidget>>()
        {
            { typeof(IText), p => (IWidget)new NRWebWidgets.Text(p, (string)null) },
            { typeof(IIf), p => (IWidget)new NRWebWidgets.If(p, (string)null) }
        };

        /// <summary>
        /// Initialized with the class, after the static map above, so built-in kinds are present
        /// before first use.
        /// </summary>
        public static readonly WidgetFactory Instance = new WidgetFactory();
    }
}
