/*
 * Supplies the kind metadata for the built-in Text widget. This covers its tag and display names,
 * icon, help identifiers, documentation name and software unit class. The kind also acts as a
 * factory: loading, merging and placing in a parent each create a new Text instance. Its placement
 * rule widens the inherited one so that Text may also sit inside a Link, and it permits Text in
 * reactive emails.
 */
#pragma warning disable 1591 // Disable missing comment warnings globally

using C5;
using BridaNia.ObjectKeys;
using ServiceStudio.CopyPaste;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.HtmlModel;


namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class Text : AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IText
        {
            public sealed partial class Kind : AbstractTopLevelWidgetKind<NRWebWidgets.Text.Kind>, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind
            {
                public override string TagName {
                    get {
                        return "NRWebWidgets.Text";
                    }
                }

                public override string DisplayName {
                    get {
                        return "Text";
                    }
                }

                public override Icon Icon {
                    get {
                        return _icon;
                    }
                }

                /// <summary>
                /// Loading builds the widget from its object key alone, with no parent attached.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new NRWebWidgets.Text(key);
                }

                /// <summary>
                /// Merging creates the widget the same way as loading, but through its own
                /// override, so the two paths can diverge without touching each other.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new NRWebWidgets.Text(key);
                }

                public override AbstractTopLevelWidget CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget> parent)
                {
                    // The cast to string picks the constructor overload whose second parameter is
                    // a string, and null is passed as that value.
                    return new NRWebWidgets.Text(parent, (string)null);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Accepts any parent the base rule accepts, plus a parent whose kind is the
                    // WebWidgets.Link singleton, compared by reference. For example, a Link parent
                    // passes even when the base rule alone would reject it.
                    return base.IsAllowedInKind(parentKind) || ReferenceEquals(parentKind, WebWidgets.Link.Kind.Instance);
                }

                /// <summary>
                /// Fixed at true, so this kind never blocks placement in reactive emails.
                /// </summary>
                public override bool AllowedInReactiveEmails {
                    get {
                        return true;
                    }
                }

                public override int PropertyHelpId {
                    get {
                        return 17064;
                    }
                }

                public override int HelpId {
                    get {
                        return 17070;
                    }
                }

                public override string DocName {
                    get {
                        return "Text";
                    }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.Text;
                    }
                }
            }
        }
    }
}
