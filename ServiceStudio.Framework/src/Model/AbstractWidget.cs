/*
 * Implements the behaviour of AbstractWidget that is not tied to its stored properties. This
 * covers locating and caching the widget owner, walking widget trees with visitors, and hiding
 * widgets from scope when placeholder rules fail. It also builds merge ids from position when the
 * match tree matches by structure. Plugin-facing IWidget members forward to movement, cloning and
 * lookup helpers, drop handling declines by default, and many virtual members return neutral
 * defaults for subclasses to override. Custom widgets that refer to this widget through a custom
 * property get their previews bumped through IncreaseReferersPreviewGeneration.
 */
using System;
using System.Diagnostics;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Commands;
using ServiceStudio.Merge;
using ServiceStudio.Import;
using ServiceStudio.Clone;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.Expressions;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using Interfaces = ServiceStudio.Model.Interfaces;
using IWidget = ServiceStudio.PluginAPI.Model.UI.IWidget;
using ServiceStudio.PluginAPI.DragDrop;
using IContentNode = ServiceStudio.Model.Interfaces.IContentNode;

namespace ServiceStudio.Model
{
	public abstract partial class AbstractWidget : AbstractObject, Interfaces.IWidget, IWidgetThatCanHandleDrop,
		IReferenceableObject, IDraggableType, ICustomCommandTarget, IModelObjectWithName, IWidget
	{
        /// <summary>
        /// Cache for Owner, filled on its first read.
        /// </summary>
        private Interfaces.IWidgetOwner owner;
        public static readonly StringPropertyDescriptor<AbstractWidget> HtmlTagPropertyDescriptor; // assigned nowhere in the first commit
        protected virtual global::ServiceStudio.Model.PropertyMetadata GetDefaultCaptionStylePropertyMetadata() => null;
        protected virtual global::ServiceStudio.Model.PropertyMetadata GetDefaultValueStylePropertyMetadata() => null;
        public virtual global::ServiceStudio.Model.AbstractWidget GetParentTable() => null;
        public virtual string GetDefaultCaptionStyle() => null;
        public virtual string GetDefaultValueStyle() => null;
        public virtual string GetWidth() => null;
        public virtual string HtmlTag => null;
        public virtual string[] CssClasses => global::System.Array.Empty<string>();
        /// <summary>
        /// Backs the sealed AbstractObjectKind override, so each concrete widget declares its kind
        /// here.
        /// </summary>
        public abstract global::ServiceStudio.Model.AbstractWidgetKind AbstractWidgetKind { get; }
		#region Properties
		[DebuggerNonUserCode]
		public Interfaces.IWidgetOwner Owner
		{
			[DebuggerNonUserCode]
			get
			{
				// The nearest IWidgetOwner ancestor is looked up once and stored. Later reads
				// return the stored owner without searching.
				if (owner == null)
				{
					owner = this.FindParent<Interfaces.IWidgetOwner>().AndCheckNotNull();
				}
				return owner;
			}
		}
		#endregion

		[DebuggerNonUserCode]
		public VisitorResult Accept(RecursiveWidgetVisitor visitor)
		{
			// Visits this widget and its descendants, obtained through GetChildWidgets. Each
			// widget gets the visitor's enter callback before its children and the exit callback
			// after them.
			return this.RecursivelyAccept(widget => widget.CallOnEnterOfVisitor(visitor),
										  widget => widget.CallOnExitOfVisitor(visitor), widget => widget.GetChildWidgets());
		}

		[DebuggerNonUserCode]
		AbstractWidget Interfaces.IWidget.AsAbstractWidget { [DebuggerNonUserCode] get { return this; } }

		/// <summary>
		/// Handles the invalidation of top level scope entries caches of all the
		/// objects that can easily determine this object as a possible referer:
		/// i.e., they are more or less directly dependent; there's no need to
		/// calculate the full set of dependents.
		/// </summary>
		public void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
		{
			((Interfaces.IObject) Owner).AsAbstractObject.InvalidateTopLevelScopeEntriesCaches();
		}

		public bool IsIndeedWatchable => !Name.IsEmpty();

		#region ExcludeFromScope
		public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
		{
			// With no context there is nothing to compare placeholders against, so only the base
			// rules apply.
			if (context != null)
			{
				AbstractObject containerOfContext;
				var isContextInsidePlaceholder = IsInsidePlaceholder(context, out containerOfContext);

				AbstractObject currentObjectParentPlaceholder;
				var isCurrentObjectInsidePlaceholder = IsInsidePlaceholder(this, out currentObjectParentPlaceholder);

				// Both the context and this widget are located relative to their enclosing
				// placeholders. When the placeholder rules are not met, the widget is hidden from
				// scope without consulting the base rules.
				if (!ServiceStudio.PluginAPI.Descriptors.Properties.WidgetReferenceProperty.ObligesPlaceholderRules(isContextInsidePlaceholder, containerOfContext, isCurrentObjectInsidePlaceholder, currentObjectParentPlaceholder))
				{
					return true;
				}
			}

			return base.ExcludeFromScope(context, propertyInEdition);
		}

		private bool IsInsidePlaceholder(AbstractObject obj, out AbstractObject placeholder)
		{
			NRWebWidgets.Placeholder nrPlaceholder;

			// The NRWebWidgets placeholder is checked before the WebWidgets one, so the first kind
			// found is the one reported.
			if (obj.IsInside(out nrPlaceholder))
			{
				placeholder = nrPlaceholder;
				return true;
			}

			WebWidgets.Placeholder placeholderWidget;

			if (obj.IsInside(out placeholderWidget))
			{
				placeholder = placeholderWidget;
				return true;
			}

			placeholder = null;
			return false;
		}
		#endregion

		#region MergeId

		protected override global::ServiceStudio.Hashes.MergeId InnerGetMergeId()
		{
			// When matching by structure, the id is the parent's merge id plus the position. A
			// widget in a singleton slot always appends 0. A widget in a list appends its index in
			// the parent sequence, so two siblings in the same list get different ids.
			if (OwnerESpace.MatchTree != null && OwnerESpace.MatchTree.MatchByStructureInsteadOfIdentity)
			{
				return GetParent().GetMergeId().Append(CollectionMetadata.IsSingleton ? 0 : this.GetIndexInParentSequence());
			}
			return base.InnerGetMergeId();
		}
		#endregion
		
		public virtual bool ShowPermanentHighlight => false; // e.g. Explicit Actions on Menus need a persistent highlight

		public virtual bool ValidateSizeProperty(PropertyDescriptor property) { return true; } // by default we don't validate anything

		public virtual bool IsVerticallyResizableWithMouse => false;

		/// <summary>
		/// Gets an HTML attribute value for a given attribute.
		/// </summary>
		/// <returns>value of the attribute</returns>
		public virtual string GetHtmlAttributeValue(string attribute)
		{
			return string.Empty;
		}

		#region IWidget Members
		public virtual Icon GetDesignModeIcon(DesignMode? forcedDesignMode)
		{
			return Icon;
		}
		String IModelObjectWithName.Name 
		{
			get { return Name; }
			// Renaming works only for widgets implementing IObjectWithWritableName. Any other
			// widget throws InvalidOperationException.
			set
			{
				var nameControl = this as IObjectWithWritableName;
				if (nameControl != null)
				{
					nameControl.SetName(value);
				}
				else
				{
					throw new InvalidOperationException("Widget does not support name changing");
				}
			}
		}

		IModelObject IModelObject.GetParent() { return GetParent(); }

		void IWidget.MoveAfter()
		{
			this.MoveAfter();
		}

		void IWidget.MoveBefore()
		{
			this.MoveBefore();
		}

		void IWidget.MoveToIndex(int index)
		{
			this.MoveToNewAbsoluteIndex(index);
		}

		bool IWidget.CanMoveAfter()
		{
			return this.CanMoveAfter();
		}

		bool IWidget.CanMoveBefore()
		{
			return this.CanMoveBefore();
		}

		bool IWidget.CanMoveToIndex(int index)
		{
			return this.CanMoveToNewAbsoluteIndex(index);
		}

		int IWidget.GetIndexInParent()
		{
			return this.GetIndexInParentSequence();
		}

		/// <summary>
		/// Uses an as-cast, so this is null when the owner is not a plugin IContentNode.
		/// </summary>
		global::ServiceStudio.PluginAPI.Model.UI.IContentNode IWidget.Owner { get { return Owner as global::ServiceStudio.PluginAPI.Model.UI.IContentNode; } }
		IEspace IWidget.OwnerESpace { get { return OwnerESpace; } }

		void IWidget.ChangeParent(IObjectWithWidgets newParentWidget)
		{
			// The cast throws InvalidCastException if newParentWidget is not an AbstractObject.
			ObjectCloner.MoveObject(this, (AbstractObject) newParentWidget);
		}

		ServiceStudio.PluginAPI.Model.UI.ICustomWidget IWidget.FindParentWidgetOfType<T>()
		{
			// Yields null when the matching widget is not an ICustomWidget.
			return this.FindParentWidgetOrSelfThatBehavesAsDescriptor<T>() as ServiceStudio.PluginAPI.Model.UI.ICustomWidget;
		}
		#endregion

		#region IWidgetThatCanHandleDrop
		DropResult IWidgetThatCanHandleDrop.TryHandleDrop(DropParameters dropParameters, AbstractWidget realDropTarget, out DropHandleType handleType)
		{
			// Declines the drop: no result, and Continue so handling proceeds elsewhere.
			handleType = DropHandleType.Continue;
			return null;
		}

		DropResult IWidgetThatCanHandleDrop.TryHandleDropBeforeOrAfter(DropParameters dropParameters, AbstractWidget realDropTarget, bool after, out DropHandleType handleType)
		{
			handleType = DropHandleType.Continue;
			return null;
		}
		#endregion IWidgetThatCanHandleDrop

		/// <summary>
		/// By default, only widgets that are top-level widget parents accept drops inside them.
		/// </summary>
		public virtual bool CanDropInside() { return this is Interfaces.ITopLevelWidgetParent; }

		public AbstractExpression GetDataSource()
		{
			var propName = String.Empty;
			// Convenience overload that discards the property name.
			return GetDataSource(out propName);
		}

		public virtual AbstractExpression GetDataSource(out string propName)
		{
			// Only widgets implementing IWidgetWithDataSource have one. They return the
			// descriptor's value together with its name. All other widgets return null for both.
			var withDataSource = this as Interfaces.IWidgetWithDataSource;
			if (withDataSource != null)
			{
				propName = withDataSource.DataSourcePropertyDescriptor.Name;
				return (AbstractExpression) withDataSource.DataSourcePropertyDescriptor.GetValue(withDataSource);
			}
			propName = null;
			return null;
		}

		public virtual AbstractWidget GetBestDropTarget()
		{
			return this;
		}

		public virtual bool AllowsChildKind(AbstractWidgetKind kind) { return true; }

		public virtual bool CanSubmit()
		{
			var canSubmit = this as IWidgetThatCanSubmit;
			// True only for widgets implementing IWidgetThatCanSubmit whose CanSubmit is true.
			return canSubmit != null && canSubmit.CanSubmit;
		}

		protected override void IncreaseReferersPreviewGeneration()
		{
			// Finds the custom properties referring to this widget and takes their parents. Those
			// parents that are custom widgets get a Self preview bump.
			Referers.OfType<CustomProperty>().Select(p => p.GetParent()).OfType<WebWidgets.CustomWidget>().Apply(c => c.IncreasePreviewGeneration(ContentObjectChangeType.Self));
		}

		public virtual bool HasValidationProperties => false;

		public virtual bool IsValidationAggregator => false;

		public virtual bool AllowsChildren() { return true; }

		#region Style Property
		public virtual PropertyDescriptor GetStyleProperty()
		{
			return null;
		}
		#endregion
	}
}
