/*
 * Creates widgets from the interface type that names their kind. A static map holds, for each
 * legacy widget interface, a function that builds that widget unnamed in a given parent, and
 * custom object kinds can add or replace entries. CreateWidget looks up the requested type, runs
 * the function and casts the built widget back to that type.
 */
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
        /// <summary>
        /// Keyed by widget interface type; filled in the static constructor and extended by
        /// RegisterKind.
        /// </summary>
        private static readonly Dictionary<Type, Func<IParent, IWidget>> InterfaceToCreateActionMap;

        /// <summary>
        /// Fills the built-in map from legacy widget interfaces to constructors of the built
        /// widgets, created unnamed (anonymous) in the given parent.
        /// </summary>
        static LegacyWidgetFactory()
        {
            var map = new Dictionary<Type, Func<IParent, IWidget>>();

            // The lambda parameter is the parent passed to CreateWidget; the second constructor
            // argument is null.
            map.Add(typeof(Legacy.IInput), message =>
                new Input(message, null));
            map.Add(typeof(Legacy.ICheckBox), message =>
                new CheckBox(message, null));
            map.Add(typeof(Legacy.IComboBox), message =>
                new ComboBox(message, null));
            map.Add(typeof(IText), message =>
                new Text(message, null));
            map.Add(typeof(Legacy.IInlineExpression), message =>
                new InlineExpression(message, null));
            map.Add(typeof(Legacy.IContainer), message =>
                new Container(message, null));
            map.Add(typeof(Legacy.IImage), message =>
                new WebWidgets.Image(message, null));
            map.Add(typeof(IIf), message =>
                new If(message, null));

            InterfaceToCreateActionMap = map;
        }

        public static void RegisterKind(ICustomObjectKind kind)
        {
            // Kinds lacking an interface type or a descriptor are ignored without error.
            if (kind.ConcreteInterfaceType != null && kind.Descriptor != null)
            {
                // Indexer assignment replaces any existing entry, so a kind registered for a
                // built-in interface such as Legacy.IInput overrides its legacy constructor, and a
                // later registration of the same type wins.
                InterfaceToCreateActionMap[kind.ConcreteInterfaceType] = p => (IWidget)kind.CreateInstanceInParent((AbstractObject)p, null, kind.Descriptor);
            }
        }

        internal static WidgetType CreateWidget<WidgetType>(IParent parent) where WidgetType : ServiceStudio.PluginAPI.Model.UI.IWidget
        {
            var action = InterfaceToCreateActionMap.GetValueOrDefault(typeof(WidgetType));
            // Lookup uses the exact generic argument type, not its base or derived interfaces.
            if (action == null)
            {
                throw new InvalidOperationException("Tried to create a widget with an unknown WidgetKind: " + typeof(WidgetType).ToString());
            }
            return (WidgetType)action(parent);
        }
    }
}
