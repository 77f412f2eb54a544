/*
 * Describes the Button widget kind to the model as fixed metadata: a tag name, display and
 * documentation names, an icon, help identifiers, the software-unit class, an ordered list of
 * property descriptor and metadata pairs, and a single runtime property. Each of these overrides
 * returns a constant or a static value, so repeated reads give the same answer. Three factory
 * overrides produce Button objects. Two build one from an existing object key, one for loading and
 * one for merging. The third builds a new Button under a given parent.
 */
#pragma warning disable CS8019 // ignore unnecessary using directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.ObjectKeys;
using static ServiceStudio.Model.EspaceConfigurations;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.UserSettings;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.ObjectKeys;
using static ServiceStudio.Model.EspaceConfigurations;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.UserSettings;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using System.Security.Cryptography;


namespace ServiceStudio.Model {
    #region WebWidgets
    public static partial class WebWidgets {
        /// <summary>
        /// This widget will be rendered as an HTML tag &lt;button&gt;. Inside this widget you can add conditional formatting and attach an action to it. This widget has events, properties, and attributes.
        /// </summary>
        public sealed partial class Button : AbstractSubmitWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IButtonWidget, BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature, ServiceStudio.Model.Interfaces.IGridChildWidgetWithHeight, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IButton, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractSubmitWidget, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IWidgetWithVisibility, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget {
            /// <summary>
            /// The Kind that represents the Button
            /// </summary>
            public sealed partial class Kind : AbstractSubmitWidgetKind<Kind> {
                /// <summary>
                /// Static and readonly, so one icon value is shared by all Kind instances and can
                /// only be assigned during type initialization. Icon returns it unchanged.
                /// </summary>
                private static readonly global::ServiceStudio.Model.Icon _icon;
                #region Kind
                /// <summary>
                /// The name of the WidgetKind
                /// </summary>
                public override String TagName {
                    get {
                        // Constant qualified with the containing WebWidgets class name, unlike
                        // DisplayName and DocName, which both use the bare "Button".
                        return "WebWidgets.Button";
                    }
                }

                /// <summary>
                /// The Display Name (for the modelexplorer)
                /// </summary>
                public override String DisplayName {
                    get {
                        // Name shown to users. It is a separate override from DocName, so changing
                        // one leaves the other as it is.
                        return "Button";
                    }
                }

                /// <summary>
                /// Icon for the Button Object
                /// </summary>
                public override global::ServiceStudio.Model.Icon Icon {
                    get {
                        // Returns the static field directly, so no icon is created or looked up
                        // per call.
                        return _icon;
                    }
                }

                /// <summary>
                /// Create the Instance based on the key of the Button Object
                /// </summary>
                /// <param name="key">Key of the Button Object</param>
                /// <returns>Button Object</returns>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    // Builds the Button around the key supplied by the loader, so the object takes
                    // its identity from that key.
                    return new Button(key);
                }

                /// <summary>
                /// Create the Instance based on the key of the Button Object
                /// </summary>
                /// <param name="key">Key of the Button Object</param>
                /// <returns>Button Object</returns>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    // Same construction as the loader path: a merged object is created from the
                    // incoming key with no extra setup here. Any difference between loaded and
                    // merged Buttons therefore has to come from the caller.
                    return new Button(key);
                }

                /// <summary>
                /// Create an instance of the Button in the specified parent
                /// </summary>
                /// <param name="parent">parent</param>
                /// <returns>Button Object</returns>
                public override ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget> parent) {
                    // Creates a fresh Button attached to the given parent instead of from a key,
                    // passing null as the second constructor argument. The result is typed as
                    // AbstractTopLevelWidget, matching the element type of the parent.
                    return new Button(parent, null);
                }

                /// <summary>
                /// The HelpId for the properties of the Button Object
                /// </summary>
                public override Int32 PropertyHelpId {
                    get {
                        // Help identifier for the properties panel, a fixed constant separate from
                        // HelpId.
                        return 4009;
                    }
                }

                /// <summary>
                /// The HelpId for the Button Object
                /// </summary>
                public override Int32 HelpId {
                    get {
                        // Help identifier for the object itself, distinct from PropertyHelpId.
                        return 17078;
                    }
                }
                #endregion // Kind

                #region SoftwareUnitKind
                /// <summary>
                /// Determines if the Button Kind is a Software Unit
                /// </summary>
                public override Boolean IsSoftwareUnit {
                    get {
                        // Constant true, so every Button kind counts as a software unit, and
                        // SoftwareUnitClass below classifies it as Widget.
                        return true;
                    }
                }

                /// <summary>
                /// The documentation tag of the Button
                /// </summary>
                public override String DocName {
                    get {
                        // Documentation tag, with the same text as DisplayName and without the
                        // WebWidgets prefix that TagName carries.
                        return "Button";
                    }
                }

                /// <summary>
                /// Returns the Software Unit Class
                /// </summary>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get {
                        // Always Widget for this kind, whatever the instance.
                        return BridaNia.Model.Implementation.SoftwareUnitClass.Widget;
                    }
                }

                /// <summary>
                /// List of properties in the Metaobject Kind
                /// </summary>
                public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    // Iterator getter: nothing is built until it is enumerated, and each
                    // enumeration starts over and yields the same 15 pairs in the same order, from
                    // CustomStyle through EffectiveMarginLeft. The pairs come from this class's
                    // own descriptors and from the AbstractSubmitWidget and
                    // AbstractTopLevelWidgetWithParentEditRecord bases.
                    get {
                        // CustomStyle is listed first and Name second, both ahead of the label and
                        // example entries.
                        yield return Pair.Create(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                        yield return Pair.Create(AbstractSubmitWidget.NamePropertyDescriptor, AbstractSubmitWidget.NamePropertyMetadata);
                        // From here on the generic arguments are written out, so each Pair is
                        // typed as PropertyDescriptor and PropertyMetadata, whatever the specific
                        // argument types are.
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LabelPropertyDescriptor, LabelPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ExamplePropertyDescriptor, ExamplePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyMetadata);
                        // The size and position entries follow in this order: Width, Height,
                        // MarginLeft and MarginTop.
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WidthPropertyDescriptor, WidthPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(HeightPropertyDescriptor, HeightPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                        // Style, Visible and Enabled are taken from the
                        // AbstractTopLevelWidgetWithParentEditRecord base, like ParentEditRecord
                        // above.
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.StylePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyMetadata);
                        // IsDefault comes from the submit-widget base and, like the first two
                        // entries, leaves the Pair type arguments to inference.
                        yield return Pair.Create(AbstractSubmitWidget.IsDefaultPropertyDescriptor, AbstractSubmitWidget.IsDefaultPropertyMetadata);
                        // The effective width and effective left margin come last, after the
                        // editable size and margin entries they sit alongside.
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                        // Ends the sequence after the fifteenth pair.
                        yield break;
                    }
                }

                /// <summary>
                /// List of properties on the runtime interface
                /// </summary>
                public override IEnumerable<Triplet<String, Boolean, String>> RuntimeProperties {
                    // Also an iterator, so each enumeration yields exactly one entry.
                    get {
                        // The only runtime property is named "Id". The Boolean and the trailing
                        // string are passed exactly as given.
                        yield return Triplet.Create("Id", true, "Text");
                        yield break;
                    }
                }
                #endregion // SoftwareUnitKind
            }
        }
    }
    #endregion
}
