/*
 * Describes the "Id" member of a text widget in two places: a triplet returned from the kind, and
 * a child entry in the widget's scope tree. Both give the name "Id" with true and text typing, so
 * the two should be changed together.
 */
using System.Collections.Generic;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model;
using BridaNia.Model.UI.Web.Widgets;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using C5;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets {
        public sealed partial class Text : AbstractTopLevelWidget

        {
            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>
            {                     
                public Kind() { }

                public static IEnumerable<Triplet<string, bool, string>> GetSupportedBuiltinEvents()
                {
                    yield return Triplet.Create("Id", true, "Text");
                }
            }

            private partial class TextScopeEntry : AbstractTopLevelWidgetScopeEntry
            {
                /// <summary>
                /// Yields exactly one child, so the only runtime property found under a text
                /// widget's scope entry is Id, typed as text and tied to this entry and its
                /// context.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetChildren()
                {
                    yield return new RuntimeProperty(this, this.context, "Id", true, TypeKind.Text);
                }
            }
        }
    }
}
