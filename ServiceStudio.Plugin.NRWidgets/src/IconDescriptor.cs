/*
 * Describes the Icon widget to the plugin host: its six properties, its image-picker editor, its
 * help identifiers and how it accepts a dropped boolean variable. The constructor registers the
 * descriptor with WidgetFactory, and the descriptor maps to the Icon model class through IIcon.
 * Editing goes through GetEditorContext, which gives an image picker the lazily built, name-sorted
 * Icons catalog. The picker's callback writes the chosen key into IconProperty only when the
 * dialog succeeds. Dropping a single boolean variable sets the check icon at the smallest size and
 * binds Visible to that variable's expression.
 */
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Editors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Plugin.NRWidgets.Enumerations;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Dialogs;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using ServiceStudio.Plugin.NRWidgets.IconResources;
using System.IO;
using TypeKind = BridaNia.Model.Plugins.TypeKind;

namespace ServiceStudio.Plugin.NRWidgets
{
    [CustomObject("{5a4d66ad-6861-38dc-f356-0102f4d93280}")]
    [CustomServiceStudioObject(DisplayName = "Icon", Description = "Displays a scalable vector picture.", Icon = "Icon.ico", IsShownInTools = true, NameIsOptional = true)]
    internal sealed class IconDescriptor : CustomWidgetDescriptor<IconDescriptor>, IIconWidgetDescriptor
    {
        /// <summary>
        /// Holds the chosen icon's key. GetEditorContext reads it as the picker's current
        /// selection, and SetIcon, the picker callback and UIContext all go through it.
        /// </summary>
        public static readonly StringProperty IconProperty = new StringProperty("Icon", "Icon", null, "Scalable vector picture to be displayed.", false, "", "flag", true, false, false, null, null, true);
        /// <summary>
        /// Defaults to twice the font size, and the validator lambda accepts every value. SetIcon
        /// reaches this enum by casting a shifted integer, so the enum's numeric order matters
        /// there.
        /// </summary>
        public static readonly EnumProperty<IconSize> IconSizeProperty = new EnumProperty<IconSize>("IconSize", "Icon Size", IconSize.Twotimes, "Size of the scalable vector picture relatively to the font-size of the first ancestor of this widget.", "Size", false, false, new EnumProperty<IconSize>.Values()
            {
                {IconSize.FontSize , "Font size"},
                {IconSize.Twotimes, "2x font size"},
                {IconSize.Threetimes, "3x font size"},
                {IconSize.Fourtimes , "4x font size"}
            },
            (obj, value) => true
        );

        /// <summary>
        /// HandleDrop replaces this value with the dropped boolean's expression, so the widget's
        /// visibility follows that variable.
        /// </summary>
        public static readonly BuiltInProperty VisibleProperty = new BuiltInProperty("Visible", "", true);

        public static readonly BuiltInProperty MarginTopProperty = new BuiltInProperty("MarginTop", "", false);

        public static readonly BuiltInProperty MarginLeftProperty = new BuiltInProperty("MarginLeft", "", false);

        /// <summary>
        /// The default class list is the quoted literal "icon".
        /// </summary>
        public static readonly StyleProperty StyleProperty = new StyleProperty(
            "Style",
            "Style Classes",
            "\"icon\"",
            "Specifies one or more style classes to apply to the widget. Separate multiple values with spaces.",
            "",
            true,
            true
        );

        /// <summary>
        /// Yields the property set this descriptor gives its base class. A static property declared
        /// above but not yielded here is left out of that set.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return IconProperty;
            yield return IconSizeProperty;
            yield return VisibleProperty;
            yield return MarginTopProperty;
            yield return MarginLeftProperty;
            yield return StyleProperty;
        }

        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            // Updates that arrive while the object is still being initialized are ignored.
            if (!obj.IsInitialized)
            {
                return;
            }

            var icon = (IIcon)obj;
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            var icon = (IIcon)obj;
        }

        public override IEnumerable<RuntimeProperty> RuntimeProperties { get { return base.RuntimeProperties; } }

        public override IEnumerable<Event> Events { get { return base.Events; } }

        public override bool HasValidationProperties => false;

        public override bool IsValidationAggregator => false;

        public override IEnumerable<Placeholder> Placeholders
        {
            get
            {
                return base.Placeholders;
            }
        }

        /// <summary>
        /// Makes IconProperty the default property.
        /// </summary>
        public override string GetDefaultPropertyName(ICustomObject obj) => "Icon";

        /// <summary>
        /// Reports that this widget exposes no width.
        /// </summary>
        public override bool SupportsWidth => false;

        /// <summary>
        /// The rendering definition only binds AbstractRenderingDefinition to IIconSignature and to
        /// this owner.
        /// </summary>
        protected override IWidgetRenderingDefinition CreateRenderingDefinition()
        {
            return new RenderingDefinition(this);
        }

        private class RenderingDefinition : AbstractRenderingDefinition<IIconSignature>
        {
            public RenderingDefinition(IconDescriptor owner) : base(owner)
            {
            }
        }

        /// <summary>
        /// The cast to ICustomObject makes overload resolution choose the public override. Without
        /// it, this more specific IIcon overload would call itself endlessly.
        /// </summary>
        private string GetHelpUrl(IIcon obj)
        {
            return GetHelpUrl((ICustomObject)obj);
        }

        /// <summary>
        /// Forwards through the same cast, so the call lands on the public override.
        /// </summary>
        private string GetHelpUrlForProperties(IIcon obj, string propertyName)
        {
            return GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        public override System.Type ConcreteInterfaceType => typeof(IIcon);

        public override System.Type ConcreteClassType => typeof(Icon);

        /// <summary>
        /// Takes the tab from the Icon model kind.
        /// </summary>
        public override string GetESpaceTab()
        {
            return Icon.Kind.Instance.ESpaceTreeTab;
        }

        public IconDescriptor()
        {
            // Registers this instance under IIconWidgetDescriptor, so lookups by that interface
            // reach this descriptor.
            WidgetFactory.RegisterImplementation<IIconWidgetDescriptor>(this);
        }

        /// <summary>
        /// PropertyForEditor, EditorType and ShouldAutoOpenOnDrop together make the image picker
        /// edit IconProperty and open as soon as the widget is dropped.
        /// </summary>
        public override Property PropertyForEditor => IconProperty;

        public override EditorType EditorType => EditorType.ImagePicker;

        public override bool ShouldAutoOpenOnDrop => true;

        /// <summary>
        /// Prefixes the IconResources namespace to the name, so "icons.x.ico" becomes
        /// "ServiceStudio.Plugin.NRWidgets.IconResources.icons.x.ico". GetManifestResourceStream
        /// returns null for an unknown name, which is why GetIconBinary checks for null.
        /// </summary>
        private static Stream GetResourceStream(string resourceName)
        {
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var name = $"ServiceStudio.Plugin.NRWidgets.IconResources.{resourceName}";
            return assembly.GetManifestResourceStream(name)!;
        }

        /// <summary>
        /// Loads one icon's embedded .ico by its unicode value. A missing resource yields a
        /// one-byte array instead of null, so every catalog item gets a non-null Binary.
        /// </summary>
        private static byte[] GetIconBinary(string unicode)
        {
            using (var stream = GetResourceStream($"icons.{unicode}.ico"))
            {
                if (stream == null)
                {
                    return new byte[1];
                }

                // The buffer is sized from stream.Length, and ReadExactly fills it completely or
                // throws, so a partially read icon is never returned.
                var bytes = new byte[stream.Length];
                stream.ReadExactly(bytes);
                return bytes;
            }
        }

        /// <summary>
        /// Concatenates filters and then aliases, treating null as empty. For example, filters
        /// ["a"] with aliases null gives ["a"], and both null gives an empty array.
        /// </summary>
        private static string[] GetIconKeywords(string[]? filters, string[]? aliases)
        {
            return (filters ?? new string[0])
                .Concat(aliases ?? new string[0])
                .ToArray();
        }

        /// <summary>
        /// Holds the widget's icon key in a string-keyed dictionary under "icon".
        /// </summary>
        internal class UIContext : Dictionary<string, object>
        {
            private const string Context_Icon = "icon";
            public UIContext(ICustomWidget widget)
            {
                // Copies the current IconProperty value at construction time, so later edits to
                // the widget are not reflected here.
                Icon = IconDescriptor.IconProperty.GetValue(widget);
            }

            public string Icon
            {
                get => GetStringValue(Context_Icon);
                set => SetStringValue(Context_Icon, value);
            }
            private void SetStringValue(string key, string value)
            {
                // A null value is stored as an empty string.
                this[key] = value ?? string.Empty;
            }
            private string GetStringValue(string key)
            {
                if (TryGetValue(key, out var value))
                {
                    // A stored value that is not a string reads back as null. A missing key reads
                    // back as an empty string.
                    return value as string;
                }

                return string.Empty;
            }
        }

        #region Icons catalog
        /// <summary>
        /// Builds the catalog on first access and returns the same array afterwards.
        /// </summary>
        public static ImageItem[] Icons
        {
            get
            {
                if (icons == null)
                {
                    // The second null check inside the lock stops a thread that waited on the lock
                    // from loading the catalog again.
                    lock (typeof(Icon))
                    {
                        if (icons == null)
                        {
                            icons = LoadIcons();
                        }
                    }
                }
                return icons;

            }
        }

        private static ImageItem[]? icons;
        /// <summary>
        /// Turns each IconItem into an ImageItem with its id as Key, its merged keywords and its
        /// embedded binary. The result is sorted by Name, which is the order the picker receives.
        /// </summary>
        private static ImageItem[] LoadIcons()
        {
            return Plugin.NRWidgets.IconResources.IconItem.GetIcons()
                .Select(imgItem => new ImageItem
                {
                    Key = imgItem.Id,
                    Name = imgItem.Name,
                    Keywords = GetIconKeywords(imgItem.Filter, imgItem.Aliases),
                    Binary = GetIconBinary(imgItem.Unicode)
                })
                .OrderBy(i => i.Name)
                .ToArray();
        }
        #endregion Icons catalog

        #region Pick an Icon dialog
        private const string PickAnIconDialogTitle = "Pick an Icon";

        /// <summary>
        /// When the dialog does not succeed, the icon stays unchanged.
        /// </summary>
        private void OnDialogClosed(bool success, ICustomWidget widget, string iconKey)
        {
            if (success)
            {
                UpdateWidgetIconProperty(widget, iconKey);
            }
        }

        private void UpdateWidgetIconProperty(ICustomWidget widget, string iconKey)
        {
            IconProperty.SetValue(widget, iconKey);
        }

        /// <summary>
        /// An empty icon argument leaves IconProperty unchanged. The size argument counts from 1.
        /// </summary>
        public void SetIcon(ICustomWidget widget, string icon, int size = 1)
        {
            if (!icon.IsEmpty())
            {
                IconProperty.SetValue(widget, icon);
            }

            // Shifts size to a zero-based index: arguments 1 to 4 become 0 to 3 and are cast to
            // IconSize, so the default 1 gives (IconSize)0. Any other argument leaves
            // IconSizeProperty unchanged.
            size--;
            if (size >= 0 && size <= 3)
            {
                IconSizeProperty.SetValue(widget, (IconSize)size);
            }
        }
        #endregion Pick an Icon dialog

        #region Drag and drop support

        /// <summary>
        /// The icon key HandleDrop sets for a dropped boolean.
        /// </summary>
        private const string booleanDefaultIcon = "check";
        public override DropFeedback? CanHandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
        {
            // Yields null when nothing is dropped.
            var droppedItem = dropParameters.ObjectsToDrop.SingleOrDefault();
            if (droppedItem == null)
            {
                return null;
            }

            // Accepts only a single element whose type is boolean. Returning null refuses the
            // drop.
            if ((droppedItem.Type != null) && droppedItem.Type.TypeKind == TypeKind.Boolean)
            {
                return new DropFeedback(GetIcon(), droppedItem.Name);
            }
            return null;
        }

        public override DropFeedback? HandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
        {
            // Takes the first dropped element, and First throws when none was dropped. SetIcon's
            // default size of 1 selects the smallest size.
            var widget = dropParameters.WidgetHandlingDrop;
            var boundVariable = dropParameters.ObjectsToDrop.First();

            // Set default icon and size
            SetIcon(widget, booleanDefaultIcon);
            // Binds Visible to the expression text that the variable produces in this widget's
            // context.
            VisibleProperty.SetValue(widget, boundVariable.GetExpressionText(widget, true));

            return new DropFeedback(GetIcon(), boundVariable.Name);
        }

        #endregion //Drag and drop support

        /// <summary>
        /// Returns the same fixed identifier for every object.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj)
        {
            return "30022";
        }

        /// <summary>
        /// Returns the same fixed identifier whatever the object or property name.
        /// </summary>
        public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
        {
            return "30044";
        }
        /// <summary>
        /// The picker gets the whole catalog, the current key and the dialog title. Its callback
        /// passes the widget captured here to OnDialogClosed.
        /// </summary>
        public override EditorContext GetEditorContext(ICustomObject obj, Property property)
        {
            var widget = (ICustomWidget)obj;
            var value = IconProperty.GetValue(widget);
            return new ImagePickerContext(Icons, value, PickAnIconDialogTitle, (success, imageKey) =>
            {
                // imageKey is marked non-null here. OnDialogClosed uses it only when success is
                // true.
                OnDialogClosed(success, widget, imageKey!);
            });
        }
    }
}
