#nullable disable
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using BridaNia.RuntimeCommon;
    using static WebWidgets;
    using ServiceStudio.PluginAPI.Model.UI;
    using ServiceStudio.Model.Interfaces;
    using BridaNia.Model.Implementation.Enumerations;
    using BridaNia.RuntimeCommon.Cryptography;
    using ServiceStudio;
    using PluginAPI.Model;
    
    
    using IWidget = ServiceStudio.PluginAPI.Model.UI.IWidget;
    using IParent = ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>;
    using Legacy = ServiceStudio.PluginAPI.Model.UI.Legacy;

    /// <summary>
    /// Factory to create legacy widget kinds not yet implemented with new Kind system
    /// </summary>
    public static partial class LegacyWidgetFactory
    {
        private static readonly Dictionary<Type, Func<IParent, IWidget>> InterfaceToCreateActionMap;

        /// <summary>
        /// Fills the built-in map from legacy widget interfaces to constructors of anonymous
        /// widgets that get the given parent.
        /// </summary>
        static LegacyWidgetFactory()
        {
            var map = new Dictionary<Type, Func<IParent, IWidget>>();

            map.Add(typeof(Legacy.IInput), message =>
                new AnonymousInput(){Parent = message});
            map.Add(typeof(Legacy.ICheckBox), message =>
                new AnonymousBooleanInput(){Parent = message});
            map.Add(typeof(Legacy.IComboBox), message =>
                new AnonymousStaticSelectorInput() { Parent = message });
            map.Add(typeof(IText), message =>
                new AnonymousText() { Parent = message });
            map.Add(typeof(Legacy.IInlineExpression), message =>
                new AnonymousExpression() { Parent = message });
            map.Add(typeof(Legacy.IContainer), message =>
                new AnonymousContainer() { Parent = message });
            map.Add(typeof(Legacy.IImage), message =>
                new AnonymousImage() { Parent = message });
            map.Add(typeof(IIf), message =>
                new AnonymousIfWidget() { Parent = message });

            InterfaceToCreateActionMap = map;
        }

        public static void RegisterKind(ICustomObjectKind kind)
        {
            if (kind.ConcreteInterfaceType != null && kind.Descriptor != null)
            {
                // A kind replaces any entry, built-in or earlier, for the same interface; kinds
                // with no interface type or no descriptor are ignored.
                InterfaceToCreateActionMap[kind.ConcreteInterfaceType] = p => (IWidget)kind.CreateInstanceInParent((AbstractObject)p, null, kind.Descriptor);
            }
        }

        internal static WidgetType CreateWidget<WidgetType>(IParent parent) where WidgetType : ServiceStudio.PluginAPI.Model.UI.IWidget
        {
            // The lookup uses the exact requested type, so base or derived interfaces of a
            // registered type are not matched.
            var action = InterfaceToCreateActionMap.GetValueOrDefault(typeof(WidgetType));
            if (action == null)
            {
                throw new InvalidOperationException("Tried to create a widget with an unknown WidgetKind: " + typeof(WidgetType).ToString());
            }
            // The cast fails if a registered creator returns a widget that does not implement the
            // requested type.
            return (WidgetType)action(parent);
        }
    }
}
