/*
 * EmailWebBlockInstance implements the IWidget and IWidgetSignature interfaces by forwarding to
 * its own metadata, model factory, text resources and translation methods. It also returns its
 * kind singleton and dispatches visitors to their EmailWebBlockInstance overloads.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using BridaNia.Model.UI;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Model.API;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.DragDrop;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class EmailWebBlockInstance : AbstractWebBlockInstance, IEmailWebBlockInstance, BridaNia.Model.UI.IWidget
        {
            /// <summary>
            /// Every read builds a new sequence wrapper over Metadata, which the lambda reads when
            /// the wrapper uses it.
            /// </summary>
            ISequence<IMetadata> BridaNia.Model.UI.IWidget.Metadata =>
                new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);

            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
            {
                // The new metadata is created with this instance as owner, null as the second
                // argument, and the given name and managedBy.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            /// <summary>
            /// Yields an empty sequence when there are no text resources.
            /// </summary>
            IEnumerable<ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                // Converts the Culture value to a CultureInfo before delegating.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }
            
            
            /// <summary>
            /// Shared singleton for the EmailWebBlockInstance kind.
            /// </summary>
            public sealed override AbstractWebBlockInstanceKind AbstractWebBlockInstanceKind => AbstractWebBlockInstanceKind<EmailWebBlockInstance.Kind>.Instance;

            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Sealed, like the other visitor hooks, so the typed OnEnter and OnExit overloads are
            /// called for this class.
            /// </summary>
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
        }
    }
}
