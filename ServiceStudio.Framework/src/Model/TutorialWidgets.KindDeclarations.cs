using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ServiceStudio.Model
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public static partial class TutorialWidgets
    {
        [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
        public sealed partial class Text : AbstractTopLevelWidget
        {
            [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
            public new sealed partial class Kind : AbstractTopLevelWidgetKind<Text.Kind>
            {
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
        public sealed partial class ToolTipContainer : AbstractContainer
        {
            [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
            public new sealed partial class Kind : AbstractContainerKind<ToolTipContainer.Kind>
            {
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
        public sealed partial class TutorialLink : AbstractLink
        {
            [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
            public new sealed partial class Kind : AbstractLinkKind<TutorialLink.Kind>
            {
            }
        }
    }
}
