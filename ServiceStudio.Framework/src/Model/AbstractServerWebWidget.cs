/*
 * An abstract server-side web widget that exposes itself through the BridaNia widget and
 * widget-signature interfaces. Metadata is offered as a freshly built sequence over the widget's
 * Metadata. Text resources are offered as a non-null sequence. Translation calls convert the
 * BridaNia culture to a CultureInfo and forward to the widget's own methods. The widget is its own
 * breakpoint target, and subclasses supply only the server-widget kind, which becomes the sealed
 * web-widget kind. Constructors that receive a parent take the write lock around an empty body,
 * and the scope types add nothing beyond their bases.
 */
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.UI;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Design;
using System.IO;

using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using ServiceStudio.Hashes;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Undo;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;

using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using static BridaNia.Model.Enumerations.CultureExtensions;

namespace ServiceStudio.Model
{
    public  abstract partial class AbstractServerWebWidget : AbstractWebWidget,
        ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IBreakpointable,
			BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature
    {

	    #region IWebWidget members

	    /// <summary>
	    /// A new SequenceOfModelObjects is built on each access. It is given a delegate over
	    /// Metadata and an identity mapping from AbstractMetadata to IMetadata.
	    /// </summary>
	    ISequence<IMetadata> BridaNia.Model.UI.IWidget.Metadata { get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c); } }

	    /// <summary>
	    /// Creates metadata through ModelFactory with this widget as the owner, null as the second
	    /// argument, and the given name and managedBy passed through.
	    /// </summary>
	    T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
	    { return ModelFactory.Create<T>(this, null, name, managedBy); }

	    /// <summary>
	    /// Returns an empty sequence when TextResources or its Resources is null, so callers never
	    /// receive null.
	    /// </summary>
	    IEnumerable<ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources { get { return TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); } }

	    void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
	    {
	        // ToCultureInfo comes from the statically imported CultureExtensions and maps the
	        // BridaNia culture enumeration onto the .NET culture that the widget's own method
	        // expects.
	        CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
	    }

	    void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
	    {
	        // Forwards unchanged; only the interface method name differs from the widget's own
	        // method.
	        CreateOrUpdateTranslationBehavior(id, behavior);
	    }

	    #endregion

	    /// <summary>
	    /// Returns the widget itself, so breakpoint handling works directly on this object.
	    /// </summary>
	    public IBreakpointable BreakpointTarget { get { return this; } }

	    public abstract AbstractServerWebWidgetKind AbstractServerWebWidgetKind { get; }

	    /// <summary>
	    /// Sealed, so the web-widget kind cannot disagree with the server-widget kind that the
	    /// subclass supplies.
	    /// </summary>
	    public sealed override AbstractWebWidgetKind AbstractWebWidgetKind
        {
            get { return AbstractServerWebWidgetKind; }
        }

        #region Constructors

		static AbstractServerWebWidget()
		{
		}

		protected AbstractServerWebWidget(AbstractObject parent) : base(parent)
		{
			// Try/finally means the write lock is released even if the body throws.
			EnterWriteLock();
			try
			{
			}
			finally
			{
				ExitWriteLock();
			}
		}

		protected AbstractServerWebWidget(ObjectKey key) : base(key)
		{
		}

	    protected internal AbstractServerWebWidget(AbstractObject parent, ObjectKey key) : base(parent, key)
		{
			EnterWriteLock();
			try
			{
			}
			finally
			{
				ExitWriteLock();
			}
		}

		protected AbstractServerWebWidget(IUndoDeserializer reader) : base(reader)
		{
		}

        #endregion

#region Scope Management

		protected class AbstractServerWebWidgetScopeCache : AbstractWebWidgetScopeCache
		{
			/// <summary>
			/// Casts the base owner field and throws if the cache was created for a different
			/// object type.
			/// </summary>
			AbstractServerWebWidget Owner { get { return (AbstractServerWebWidget) owner; } }

			public AbstractServerWebWidgetScopeCache(AbstractServerWebWidget owner) : base(owner) { }

			/// <summary>
			/// Contributes no entries of its own, so the scope contents equal the base web-widget
			/// entries.
			/// </summary>
			protected override void AddEntries()
			{
				base.AddEntries();
			}

		}

		protected class AbstractServerWebWidgetScopeEntry : AbstractWebWidgetScopeEntry
		{
			AbstractServerWebWidget Owner { get { return (AbstractServerWebWidget) OwnerObject; } }

			public AbstractServerWebWidgetScopeEntry(ScopeEntry parent, AbstractObject context, AbstractServerWebWidget owner) : base(parent, context, owner) { }

		}


#endregion
    }
}
