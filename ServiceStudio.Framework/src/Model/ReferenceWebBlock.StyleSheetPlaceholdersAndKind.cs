/*
 * Models a web block that lives inside a referenced web flow and is reached through a Reference.
 * It keeps lazily built caches: the combined style sheet, the placeholder-name string and the
 * icon, plus a widget-count generation counter. Property and collection update hooks clear these
 * caches, notify referring block instances and keep the widgets toolbar cache in step with Name,
 * Image and Hidden. The nested Kind supplies the element's metadata, its allowed parent, its
 * property and child-collection lists, and its creation on load, merge and import. Two conversion
 * classes map this kind to the web flow kind and to the Reference kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;
using BridaNia.Model.Implementation;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Editors;
using ServiceStudio.Import;

using ServiceStudio.Commands;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Common;
using ServiceStudio.Properties;
using ObjectKey = BridaNia.ObjectKeys.ObjectKey;



namespace ServiceStudio.Model
{
	#nullable restore

	public sealed partial class ReferenceWebBlock : AbstractReferenceWebBlock,

		//Interface-specific
		ITopLevelReferenceElement,
		IServerWebBlock,
		IServerPlaceholdersProvider,
		IWebBlock,
		IPlaceholdersProvider,
		IWebWidgetOwner,
		IObjectWithWebStyleSheet,
		ITopLevelWebWidgetParent,
		ICustomEventsProvider,
		IBreakpointable,
		IObjectWithCustomizableIcon,
		IReferenceWebBlock
	{
		/// <summary>
		/// Built on first read of Icon from Image, with base.Icon as fallback, and reused for as
		/// long as it is non-empty.
		/// </summary>
		private Icon icon;
		/// <summary>
		/// Null means the combined style sheet has not been built yet. The ApplicableStyleSheet
		/// getter fills it, and InvalidateApplicableStyleSheetCache clears it.
		/// </summary>
		private CombinedWebStyleSheet applicableStyleSheet;
		/// <summary>
		/// Exposed through WidgetCountGeneration. Each call to IncreaseWidgetCountGeneration adds
		/// one to it.
		/// </summary>
		private long widgetCountGeneration;
		/// <summary>
		/// Null marks the cached, sorted placeholder-name string as stale. PlaceholdersString
		/// rebuilds it on the next read.
		/// </summary>
		private string _placeholdersString;

		/// <summary>
		/// The cast to IWidgetOwner selects that overload of the visitor's OnEnter, so the block is
		/// visited as a widget owner.
		/// </summary>
		private VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
		{
			return visitor.OnEnter((IWidgetOwner)this);
		}

		private void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
		{
			visitor.OnExit((IWidgetOwner)this);
		}

		/// <summary>
		/// The enter, children, exit order lets the visitor see this owner wrapped around all of
		/// its children.
		/// </summary>
		public void Accept(RecursiveWidgetVisitor visitor)
		{
			CallOnEnterOfVisitor(visitor);
			this.AcceptInChildren(visitor);
			CallOnExitOfVisitor(visitor);
		}

		/// <summary>
		/// Base referer bookkeeping runs first, and only then does the block-specific cleanup for
		/// the removed referer run.
		/// </summary>
		internal override void OnAfterRefererRemoved(IReferer referer)
		{
			base.OnAfterRefererRemoved(referer);

			this.OnBlockRefererRemoved(referer);
		}

		#region IBreakpointable
		/// <summary>
		/// A breakpoint set on this block targets the block itself.
		/// </summary>
		IBreakpointable IBreakpointable.BreakpointTarget
		{
			get { return this; }
		}
		#endregion

		public long WidgetCountGeneration
		{
			get
			{
				return widgetCountGeneration;
			}
		}
		/// <summary>
		/// After the base deletion steps, the block is removed from the widgets toolbar cache so
		/// that a deleted block does not stay offered there.
		/// </summary>
		protected override void OnBeforeDelete()
		{
		    base.OnBeforeDelete();
		    OwnerESpace.WidgetsToolbarCache.RemoveObjectFromToolbar(this);
		}
		/// <summary>
		/// Registers an operation whose action calls this same method on the object, then adds one
		/// to the counter. For example, generation 4 becomes 5.
		/// </summary>
		public void IncreaseWidgetCountGeneration()
		{
			Operations.CreateInvalidateCache(this, Operations.CacheType.WidgetCountGeneration, (obj) => obj.IncreaseWidgetCountGeneration());
			widgetCountGeneration++;
		}

        /// <summary>
        /// Name resolution is delegated to the shared screen-flow helper, so blocks and screens
        /// compute referenced names the same way.
        /// </summary>
        public override String GetNameUsedInReference(AbstractObject referer)
		{
			return AbstractScreenFlow.GetNameUsedInReference(this, referer);
		}

		public override string GetDisplayNameUsedInReference(AbstractObject referer)
		{
			return AbstractScreenFlow.GetDisplayNameUsedInReference((IReferedByName)this, referer);
		}

		/// <summary>
		/// For "Has Notification", a foreign display value of exactly "True" yields the Added
		/// message, and any other value, such as "False", yields the Removed message. "Has Inputs"
		/// yields one message whatever the value. All other properties go to the base report.
		/// </summary>
		public override string GetARRPropertyDifferenceReport(PropertyPair pair)
		{
			if (pair.PropertyName == "Has Notification")
			{
				if (pair.ForeignDisplayValue == "True")
				{
					return ModelMessageId.HasNotificationsChangeMessageAdded.GetMessage().Detail; 
				}
				else
				{
					return ModelMessageId.HasNotificationsChangeMessageRemoved.GetMessage().Detail;
				}
            }
			else if (pair.PropertyName == "Has Inputs")
				return ModelMessageId.HasInputsChangeMessage.GetMessage().Detail;
            return base.GetARRPropertyDifferenceReport(pair);
		}

		/// <summary>
		/// Follows the same Operations pattern as IncreaseWidgetCountGeneration, then drops the
		/// cached sheet so the next ApplicableStyleSheet read builds a fresh one.
		/// </summary>
		public void InvalidateApplicableStyleSheetCache()
		{
			Operations.CreateInvalidateCache(this, Operations.CacheType.CombinedStyleSheet,
					(obj) => obj.InvalidateApplicableStyleSheetCache());

			applicableStyleSheet = null;
		}

		/// <summary>
		/// Built on demand from this block as an IWebWidgetOwner and kept until
		/// InvalidateApplicableStyleSheetCache runs.
		/// </summary>
		public CombinedWebStyleSheet ApplicableStyleSheet
		{
			get
			{
				if (applicableStyleSheet == null)
				{
					applicableStyleSheet = new CombinedWebStyleSheet((IWebWidgetOwner)this);
				}
				return applicableStyleSheet;
			}
		}

		/// <summary>
		/// Lets callers test the cache state without building it, because reading
		/// ApplicableStyleSheet would create the sheet.
		/// </summary>
		public bool IsApplicableStyleSheetUndefined()
		{
			return applicableStyleSheet == null;
		}

		#region ITopLevelReferenceElement

		/// <summary>
		/// Explicit interface member that forwards both get and set to the Hidden property.
		/// </summary>
		bool ITopLevelReferenceElement.Hidden
		{
			get
			{
				return Hidden;
			}
			set
			{
				Hidden = value;
			}
		}

		#endregion

		/// <summary>
		/// Runtime-property collection changes bump the scope-entry generation of each
		/// WebBlockInstance referer whose SourceWebBlock is this block; referers pointing elsewhere
		/// are skipped. Input-parameter changes clear the OnRenderJavascript scope caches when that
		/// child exists. Widget collection changes reset the placeholder string, since Placeholders
		/// reads that collection.
		/// </summary>
		protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
		{
			base.OnAfterCollectionUpdate(collection, reason);

			if (collection == CustomRuntimePropertiesCollectionMetadata ||
				collection == ValidRuntimePropertyCollectionMetadata)
			{
				this.ReferersOfType<WebBlockInstance>().Where((bi) => bi.SourceWebBlock == this).Apply((bi) => bi.IncreaseScopeEntryChildrenGeneration());
			}

			if (collection == InputParametersCollectionMetadata && OnRenderJavascript != null)
			{
				OnRenderJavascript.InvalidateTopLevelScopeEntriesCaches();
			}
			if (collection == ReferenceWidgetsCollectionMetadata)
			{
				InvalidatePlaceholdersString();
			}
		}

		/// <summary>
		/// Runs after the base refresh and acts only on properties that wasSet reports. For
		/// ContainsInvalidEmailWidgets, each referring instance's enclosing WebBlock is
		/// invalidated, and instances with no such parent are skipped. For HasValidationBehavior,
		/// matching instances lose their ParentEditRecord when the behavior is now off, and every
		/// one of them gets its generation bumped.
		/// </summary>
		internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
		{
			base.RefreshState(reason, wasSet, additionalDataGetter);

			if (wasSet(ContainsInvalidEmailWidgetsPropertyMetadata))
			{
				foreach (var emailWidget in this.ReferersOfType<AbstractWebBlockInstance>())
				{
					var emailWB = emailWidget.FindParent<WebBlock>();
					if (emailWB != null)
					{
						emailWB.InvalidateContainsInvalidEmailWidgets();
					}
				}
			}

			if (wasSet(HasValidationBehaviorPropertyMetadata))
			{
				foreach (var webBlockInstance in this.ReferersOfType<WebWidgets.WebBlockInstance>().Where((bi) => bi.SourceWebBlock == this))
				{
					if (!HasValidationBehavior)
					{
						webBlockInstance.ParentEditRecord = null;
					}
					webBlockInstance.IncreaseScopeEntryChildrenGeneration();
				}
			}

			// The toolbar is updated here only for imported objects whose Image was set and that
			// pass IsValidForToolbar.
			if (wasSet(ImagePropertyMetadata) && IsValidForToolbar() && reason == RefreshReason.ImportedObject)
			{
				OwnerESpace.WidgetsToolbarCache.AddOrUpdateObjectToToolbar(this);
			}

		}

		/// <summary>
		/// Name, Image and Hidden are the properties that decide the toolbar entry. Validity is
		/// re-checked, and the entry is either added or updated, or removed.
		/// </summary>
		protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
		{
			base.InnerOnPropertyUpdate(metadata);
			if(metadata == NamePropertyMetadata || metadata == ImagePropertyMetadata || metadata == HiddenPropertyMetadata)
			{
			    if (IsValidForToolbar())
                    OwnerESpace.WidgetsToolbarCache.AddOrUpdateObjectToToolbar(this);
			    else
			        OwnerESpace.WidgetsToolbarCache.RemoveObjectFromToolbar(this);
			}
	    }

		#region IObjectWithIcon implementation

		/// <summary>
		/// With an empty Image, the icon comes from the grandparent Reference when it has a custom
		/// icon, otherwise from base.Icon. The cast throws InvalidCastException if Parent.Parent is
		/// not a Reference.
		/// </summary>
		public override Icon Icon
		{
			get
			{
				if (Image.IsEmpty())
				{
					var reference = (Reference)Parent.Parent;
					if (reference.HasCustomIcon)
						return reference.Icon;
					return base.Icon;
				}
				if (icon.IsEmpty())
					icon = new Icon(Image, base.Icon);
				return icon;
			}
		}

		/// <summary>
		/// A new Icon is built on every read and is not cached. InnerGetIcon, not base.Icon, serves
		/// as its fallback.
		/// </summary>
		public override Icon IconForTree
		{
			get { return new Icon(Image, InnerGetIcon()); }
		}

		#endregion

		#region IObjectWithWebStyleSheet Members

		AbstractStyleSheet IObjectWithWebStyleSheet.StyleSheet
		{
			get { return StyleSheet; }
		}

		#endregion

		#region Placeholders

		/// <summary>
		/// Placeholder widgets are taken from the ReferenceWidgets child collection only.
		/// </summary>
		public IEnumerable<IPlaceholderWidget> Placeholders
		{
			get
			{
				return this.GetAllChildrenOfType<IPlaceholderWidget>(ReferenceWidgetsCollectionMetadata);
			}
		}

		/// <summary>
		/// Names are sorted with the default string comparer and joined with "|". For example,
		/// placeholders "Main" and "Header" give "Header|Main". The result is cached until
		/// InvalidatePlaceholdersString runs.
		/// </summary>
		public String PlaceholdersString
		{
			get
			{
				if (_placeholdersString == null)
					_placeholdersString = Placeholders
						.Select(p => p.AsAbstractObject.Name)
						.OrderBy(n => n)
						.StrCat("|");
				return _placeholdersString;
			}
		}

		/// <summary>
		/// Called when the ReferenceWidgets collection changes so that the next read rebuilds the
		/// name string.
		/// </summary>
		internal void InvalidatePlaceholdersString()
		{
			_placeholdersString = null;
		}

		#endregion Placeholders

		/// <summary>
		/// Only the root folder, where folderName is empty, lists the placeholders. Any named
		/// folder yields nothing, and groupByOwner and context are not consulted.
		/// </summary>
		public override IEnumerable<AbstractObject> CustomViewChildren(bool groupByOwner, string folderName, MergeContext context)
		{
			if (StringUtils.IsEmpty(folderName))
			{
				return Placeholders.Cast<AbstractObject>();
			}
			return Enumerable.Empty<AbstractObject>();
		}

		/// <summary>
		/// The placeholder collection index resolves to the same Placeholders sequence, so global
		/// keys and the custom view agree.
		/// </summary>
		public override IEnumerable<AbstractObject> GetChildCollectionForGlobalKey(CollectionIndex collectionIndex)
		{
			if (collectionIndex == CollectionIndex.ReferenceWidgetPlaceholders)
			{
				return Placeholders.Cast<AbstractObject>();
			}
			return base.GetChildCollectionForGlobalKey(collectionIndex);
		}

		#region IServerWebBlock members

		IEnumerable<AbstractCustomRuntimeProperty> IServerWebBlock.CustomRuntimeProperties
		{
			get { return CustomRuntimeProperties.Cast<AbstractCustomRuntimeProperty>(); }
		}

		AbstractValidRuntimeProperty IServerWebBlock.ValidRuntimeProperty
		{
			get { return ValidRuntimeProperty; }
		}

		/// <summary>
		/// This block exposes no submit action through the server web block interface and returns
		/// null.
		/// </summary>
		OnSubmitAction IServerWebBlock.OnSubmitAction
		{
			get { return null; }
		}

		#endregion

		/// <summary>
		/// After the base ordering, OriginalName is placed right after Name and
		/// IsNotAjaxSelfRefreshable right before it. The second move is relative to Name's position
		/// after the first.
		/// </summary>
		protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
		{
			base.CustomizePropertiesOrder(properties);
			properties.MoveAfter(OriginalNamePropertyDescriptor, NamePropertyDescriptor);
			properties.MoveBefore(IsNotAjaxSelfRefreshablePropertyDescriptor, NamePropertyDescriptor);
		}

		#region IForJavascriptContainer members

		/// <summary>
		/// True only when runtime JavaScript is included and a JavaScript child exists.
		/// </summary>
		public bool HasDesigntimeJavascript
		{
			get
			{
				return IncludeRuntimeJavascript && JavaScript != null;
			}
		}

		#endregion IForJavascriptContainer members

		#region IDraggableType
		/// <summary>
		/// The block is eligible for the toolbar only when it is user visible and has a non-null
		/// Image.
		/// </summary>
		public override bool IsValidForToolbar()
		{
            return IsUserVisible && Image != null;
		}
		#endregion

		#region IWebWidgetRoot

		protected override bool IsHidden
		{
			get
			{
				return Hidden;
			}
		}

		protected override IEnumerable<ReferenceSerializableInputParameter> GetInputParameters()
		{
			return InputParameters;
		}
		#endregion

		#region ICustomEventsProvider Members

		IEnumerable<ICustomEvent> ICustomEventsProvider.CustomEvents
		{
			get { return CustomEvents.Cast<ICustomEvent>(); }
		}

		#endregion

		/// <summary>
		/// After the base fix-up, a hidden block also converts non-basic types to Text in the input
		/// parameters of all its custom events.
		/// </summary>
		public override void FixParameterTypes()
		{
			base.FixParameterTypes();

			if (IsHidden)
				this.ConvertNonBasicTypesToText(CustomEvents.SelectMany(e => e.InputParameters));
		}

		#region ModelExtensibility

        #region Kinds

		public sealed partial class Kind : AbstractReferenceWebBlockKind<Kind>
		{
			/// <summary>
			/// Tag name used for this kind.
			/// </summary>
			public override string TagName
			{
				get { return "ReferenceWebBlock"; }
			}

			public override string DisplayName
			{
				get { return "Web Block"; }
			}

			/// <summary>
			/// Loaded once per process and shared by every instance of the kind.
			/// </summary>
			private static readonly Icon _icon = "ServiceStudio.Framework/Images/WebBlock.ico".ToIcon();
			public override Icon Icon
			{
				get { return _icon; }
			}

			/// <summary>
			/// Loading and merging both build the element straight from its object key.
			/// </summary>
			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
			{
                return new ReferenceWebBlock(key);
			}

			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
			{         
                return new ReferenceWebBlock(key);
			}

            public override string ESpaceTreeTab
			{
				get { return "Interface"; }
			}

            public override string GetESpaceTreeTabForObject(AbstractObject obj)
			{
				return ESpaceTreeTab;
			}

			/// <summary>
			/// The base rule must hold, and the parent kind must be exactly the reference web flow
			/// kind.
			/// </summary>
			public override bool IsAllowedInKind(AbstractObjectKind parentKind)
			{
				return BaseIsAllowedInKind(parentKind) && parentKind == ReferenceWebFlow.Kind.Instance;
			}

			public override bool IsShownInESpaceTree
			{
				get { return true; }
			}

			public override global::BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind
			{
				get { return global::BridaNia.MetaModel.Enumerations.RuntimeKind.WebBlock; }
			}

			public override bool IsCompilationUnit
			{
				get { return true; }
			}

			public override int PropertyHelpId
			{
				get { return 1006; }
			}

			public override int HelpId
			{
				get { return 17087; }
			}

			public override bool StoresTextResources
			{
			    get { return false; }
			}

            public override string DocName
			{
				get { return "WebBlockReference"; }
			}

			public override bool CountReferers
			{
				get { return true; }
			}

			public override bool DocSummary
			{
				get { return true; }
			}

			public override bool IsTopLevelReferenceElement
			{
				get { return true; }
			}

			public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.CSharpOnly;
			/// <summary>
			/// The yield order is the order in which these properties are listed for the kind.
			/// </summary>
			public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
				get {
					yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)CachePropertyDescriptor, CachePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)HasValidationBehaviorPropertyDescriptor, HasValidationBehaviorPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)ImagePropertyDescriptor, ImagePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)CallsNotifyWidgetPropertyDescriptor, CallsNotifyWidgetPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)ContainsInvalidEmailWidgetsPropertyDescriptor, ContainsInvalidEmailWidgetsPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)HiddenPropertyDescriptor, HiddenPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)IsNotAjaxSelfRefreshablePropertyDescriptor, IsNotAjaxSelfRefreshablePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)IncludeRuntimeJavascriptPropertyDescriptor, IncludeRuntimeJavascriptPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)OriginalNamePropertyDescriptor, OriginalNamePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)FullSignatureHashPropertyDescriptor, FullSignatureHashPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)CompatibilitySignatureHashPropertyDescriptor, CompatibilitySignatureHashPropertyMetadata);
				}
			}
			public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
				get {
					return Enumerable.Empty<Triplet<string, bool, string>>();
				}
			}
			/// <summary>
			/// The child collections declared for this kind, in the order they are yielded.
			/// </summary>
			public override IEnumerable<CollectionMetadata> Children {
				get {
					yield return InputParametersCollectionMetadata;
					yield return ReferenceParametersCollectionMetadata;
					yield return CustomRuntimePropertiesCollectionMetadata;
					yield return ValidRuntimePropertyCollectionMetadata;
					yield return JavaScriptCollectionMetadata;
					yield return StyleSheetCollectionMetadata;
					yield return ReferenceWidgetsCollectionMetadata;
					yield return CustomEventsCollectionMetadata;
					yield return OnRenderJavascriptCollectionMetadata;
				}
			}

			/// <summary>
			/// Uses the base result when it is non-null. Otherwise the referer resolves the
			/// top-level reference or reference element from the original identifier through the
			/// importer.
			/// </summary>
			public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
			{
				return base.CreateReferenceOnImport(args) ?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
			}

            /// <summary>
            /// The base additional data is set first, then the data for the top-level reference
            /// element interface.
            /// </summary>
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ITopLevelReferenceElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }

		}

		#endregion

		#region Converters

		/// <summary>
		/// Converts between this kind and the reference web flow kind. PerceivedTargetKind still
		/// reports the block kind while TargetKind is the web flow kind.
		/// </summary>
		public sealed class FromReferenceWebBlockToReferenceWebFlowConversion
			 : FromTopLevelReferenceElementToTopLevelReferenceElementParentConversion<FromReferenceWebBlockToReferenceWebFlowConversion>
		{
			public override AbstractObjectKind SourceKind
			{
				get { return AbstractReferenceWebBlockKind<Kind>.Instance; }
			}

			public override AbstractObjectKind TargetKind
			{
				get { return AbstractObjectKind<ReferenceWebFlow.Kind>.Instance; }
			}

			public override AbstractObjectKind PerceivedTargetKind
			{
				get { return AbstractReferenceWebBlockKind<Kind>.Instance; }
			}
		}

		public sealed partial class FromReferenceWebBlockToReferenceConversion
			 : FromTopLevelReferenceElementToReferenceConversion<FromReferenceWebBlockToReferenceConversion>
		{
			/// <summary>
			/// Converts this kind to the Reference kind.
			/// </summary>
			public override AbstractObjectKind SourceKind
			{
				get { return AbstractReferenceWebBlockKind<Kind>.Instance; }
			}

			public override AbstractObjectKind TargetKind
			{
				get { return AbstractObjectKind<Reference.Kind>.Instance; }
			}
		}

        #endregion

        #endregion
    }

}
