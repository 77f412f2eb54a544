/*
 * Gives the check box kind its icon. The kind's static constructor runs once, before the kind is
 * first used, and stores the icon made from the image path in _icon.
 */
using global::BridaNia.ObjectKeys;
using global::BridaNia.Internal.Db;

using Properties = global::ServiceStudio.Properties.Resources;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public sealed partial class CheckBox {
            public sealed partial class Kind {
                static Kind() {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/CheckBox.ico");
                }
            }
        }
    }
}
