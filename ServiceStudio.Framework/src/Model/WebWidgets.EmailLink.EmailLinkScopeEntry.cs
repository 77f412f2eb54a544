/*
 * Defines the scope entry for the email link widget. It is a private nested type that passes its
 * parent entry, context object and owning link straight to the top-level widget scope entry base.
 * It also offers a typed view of that owner.
 */
namespace ServiceStudio.Model
{
    using C5;
    using BridaNia.Model;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Web.Widgets;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Expressions;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.HtmlModel;
    using ServiceStudio.Properties;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Telemetry;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;


    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;


    public static partial class WebWidgets
    {  
        public sealed partial class EmailLink : AbstractTopLevelWidget
        {
            private class EmailLinkScopeEntry : AbstractTopLevelWidget.AbstractTopLevelWidgetScopeEntry
            {        
                /// <summary>
                /// Reads the base OwnerObject as an EmailLink. The cast throws InvalidCastException
                /// if OwnerObject holds another type, and yields null if it is null.
                /// </summary>
                private EmailLink Owner
                {
                    get { return (EmailLink)this.OwnerObject; }
                }

                /// <summary>
                /// Adds no state of its own. All three arguments go unchanged to the base
                /// constructor.
                /// </summary>
                public EmailLinkScopeEntry(Scope.ScopeEntry parent, AbstractObject context, EmailLink owner)
                    : base(parent, context, owner)
                {
                }
            }
        } // class EmailLink
    } // class WebWidgets
}
