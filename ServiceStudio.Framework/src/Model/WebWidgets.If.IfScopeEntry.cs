/*
 * Supplies the nested scope entries shown under an If widget's scope entry, and the only one it
 * produces is a runtime property named Id, typed as text, built from this entry and its context.
 */
using System.Collections.Generic;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.CopyPaste;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class If : AbstractTopLevelWidget, BridaNia.Model.UI.Web.Widgets.IIfWidget, ServiceStudio.Model.Interfaces.IIfWidget
        {
            public sealed partial class Kind : AbstractTopLevelWidgetKind<WebWidgets.If.Kind>
            {   
            }

            private partial class IfScopeEntry : AbstractTopLevelWidgetScopeEntry
            {
                /// <summary>
                /// Overrides the base sub-entry list, so only what this getter yields appears
                /// beneath the entry; nothing is taken from the base implementation.
                /// </summary>
                public override IEnumerable<ScopeEntry> SubEntries
                {
                    get
                    {
                        // Because the getter is an iterator, a new RuntimeProperty is created on
                        // every enumeration rather than being cached.
                        yield return new RuntimeProperty(this, this.context, "Id", true, TypeKind.Text);
                    }
                }
            }
        }
    }
}
