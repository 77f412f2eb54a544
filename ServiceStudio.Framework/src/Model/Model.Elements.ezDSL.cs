using System.Collections;
using System.Collections.Generic;

using CollectionMetadata = ServiceStudio.Model.CollectionMetadata;
using PropertyMetadata = ServiceStudio.Model.PropertyMetadata;

using BridaNia.RuntimeCommon;

using ServiceStudio.Scope;
using ServiceStudio.Commands;

using ServiceStudio.Serialization;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.CopyPaste;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.HtmlModel;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets {

        public sealed partial class ReferenceWebBlockInstance : AbstractReferenceTopLevelWidget, IClientWebBlockInstanceWidget {

            /// <summary>
            /// Reference block instances add no properties of their own; they expose only the
            /// descriptors that the reference top-level widget kind supplies.
            /// </summary>
            public sealed partial class Kind : NRWebWidgets.AbstractReferenceTopLevelWidgetKind<Kind> {
            }
        }

        public sealed partial class WebBlockInstance : AbstractTopLevelWidget, IClientWebBlockInstanceWidget, IPlaceholdersConsumer, IWidgetWithDesignMode {

            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind> {
            }
        }

        public sealed partial class Text : AbstractTopLevelWidget, ITextWidget {

            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind> {
            }

            /// <summary>
            /// This scope entry sets what expressions may reference on a Text widget; it lists no
            /// properties other than Id.
            /// </summary>
            private partial class TextScopeEntry : AbstractTopLevelWidget.AbstractTopLevelWidgetScopeEntry {
            }
        }
    }
}
