namespace ServiceStudio.Model;


using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;

public static partial class SMSWidgets {
    /// <summary>
    /// Paragraph widget; this constructor only attaches it to a parent and adds no state beyond the
    /// top-level widget base.
    /// </summary>
    public sealed partial class Paragraph : AbstractTopLevelWidget, IHtmlElementWidget {
        // For building snippets. Needs to stay in sync with AbstractTopLevelWidgetKind.CreateInstanceInParent
        public Paragraph(IParent<AbstractTopLevelWidget> parent) : base(parent) {
        }
    }
}
