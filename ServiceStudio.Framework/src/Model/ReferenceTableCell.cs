/*
 * Models a table cell widget that adds a free-text Width on top of a cell with column and row
 * span, and exposes its members to ICellWidgetSignature callers. Width lives in _width and is read
 * through the Width property, the static WidthPropertyDescriptor and GetWidth. Edits from the
 * property setter, the descriptor and merge all pass through SetWidth, which normalizes the value,
 * records an undoable change under the write lock and raises a property update. Binary
 * serialization, undo deserialization, XML attribute load/save, merge events and refresh all key
 * Width on WidthPropertyMetadata. The cell renders as "td", dispatches both visitor families to
 * itself, and reports which child collections may hold objects of a given type.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System;
using System.Xml.Serialization;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.UserSettings;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using BridaNia.FrameworkExtensions;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using ServiceStudio.Model.PropertyDescriptors;
using Newtonsoft.Json;
using BridaNia.ServiceStudio.Encryption;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Verify;

namespace ServiceStudio.Model {
	/// <summary>
	/// Dynamic cell
	/// </summary>
	public static partial class WebWidgets {
		public sealed partial class ReferenceTableCell : WebWidgets.AbstractReferenceCellWithColumnAndRowSpan, BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature, global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableCell {
			/// <summary>
			/// Assigned in the static constructor. Properties, GetPropertyByName and
			/// ValidateProperties use it, and SetWidth takes its PropertyCSharpType when recording
			/// a change.
			/// </summary>
			public static readonly NonGridSizePropertyDescriptor<WebWidgets.ReferenceTableCell> WidthPropertyDescriptor;
			/// <summary>
			/// Holds the raw Width value, which can be null. SetWidth writes it with normalization
			/// and change recording; the undo constructor and LoadPropertyAttributes write it
			/// directly without either.
			/// </summary>
			private string _width;
			/// <summary>
			/// Caches the Properties list per instance. It stays null until Properties is first
			/// read and is never rebuilt after that.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;
			/// <summary>
			/// Operations.CreateChangeField gets this delegate and _widthSetter, so it can read and
			/// write _width directly instead of going through the Width setter and SetWidth.
			/// </summary>
			private static Func<WebWidgets.ReferenceTableCell, string> _widthGetter =
				obj => obj._width;

			private static Action<WebWidgets.ReferenceTableCell, string> _widthSetter =
				(obj, val) => { obj._width = val; };

			/// <summary>
			/// Width's shared key: ShouldSerialize, ShouldSave, AddAttribute, GetString,
			/// Match.SkipProperty, wasSet and OnPropertyUpdate all identify Width by this instance.
			/// Its static field initializer runs before the static constructor body, so the
			/// descriptor's metadata lambda can return it.
			/// </summary>
			public static readonly PropertyMetadata WidthPropertyMetadata=new PropertyMetadata("Width", "Width", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null );

			IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources {
			get {
				// When TextResources is null this yields an empty sequence instead of null, so
				// signature callers can enumerate the result without a null check.
				return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
		}

			/// <summary>
			/// The signature passes a Culture enumeration value, so it is converted to a
			/// CultureInfo before the model's own translation method is called.
			/// </summary>
			void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) => CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
			void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);
			System.Nullable<int> BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.ColumnSpan => ColumnSpan;
			string BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.Height => Height;
			/// <summary>
			/// The signature's StyleClasses is answered by the cell's Style value.
			/// </summary>
			string BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.StyleClasses => Style;
			/// <summary>
			/// This is a plain enum cast, so the result depends only on the numeric value. If the
			/// two VerticalAlignment enumerations stop sharing values, the signature reports a
			/// different alignment.
			/// </summary>
			BridaNia.Model.Enumerations.VerticalAlignment BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.VerticalAlignment => (BridaNia.Model.Enumerations.VerticalAlignment)VerticalAlignment;
			/// <summary>
			/// OfType drops entries that do not implement IExtendedPropertySignature instead of
			/// failing the cast, so the signature can see fewer items than ExtendedProperties
			/// holds.
			/// </summary>
			IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.ExtendedProperties => ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>();
			/// <summary>
			/// As with ExtendedProperties, child widgets that are not IWebWidgetSignature are left
			/// out of the signature view.
			/// </summary>
			IEnumerable<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature> BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.Widgets => ChildWidgets.OfType<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature>();
			public sealed override WebWidgets.AbstractReferenceCellWithColumnAndRowSpanKind AbstractReferenceCellWithColumnAndRowSpanKind => WebWidgets.AbstractReferenceCellWithColumnAndRowSpanKind<WebWidgets.ReferenceTableCell.Kind>.Instance;
			#region Cell.Width
			/// <summary>
			/// The value is normalized before the comparison. Input that normalizes to the current
			/// _width therefore takes no lock, records no change and raises no update.
			/// </summary>
			private void SetWidth(string value, SetReason reason) {
				value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if( _width != value ) {
					EnterWriteLock();
					try {
						// This runs before the assignment, while _width still holds the old value
						// and the write lock is held. The change record is created for every real
						// change, including changes made by merge.
						Operations.CreateChangeField<WebWidgets.ReferenceTableCell, string>(
							this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
						_width = value;
						// The update is raised after the new value is stored and before the lock
						// is released, so handlers observe the new Width.
						OnPropertyUpdate( WidthPropertyMetadata );
					} finally {
						// Runs in finally, so the lock is released even when change recording or
						// an update handler throws.
						ExitWriteLock();
					}
				}
			}

			public string Width {
				get {
					return _width;
				}
				set {
					SetWidth( value, SetReason.PropertyChanged );
				}
			}
			#endregion

			/// <summary>
			/// The base parent is cast to ReferenceTableRow. If a cell sits under any other parent
			/// type, reading Parent throws InvalidCastException.
			/// </summary>
			public WebWidgets.ReferenceTableRow Parent => (WebWidgets.ReferenceTableRow)base.GetParent();
			/// <summary>
			/// Double dispatch: the action receives both this cell and its row, typed as
			/// ReferenceTableRow.
			/// </summary>
			public sealed override void Execute(ParentDependentAction action) => action.Execute(Parent, this);

			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor) {
				visitor.Visit(this);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
				return visitor.OnEnter(this);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
				visitor.OnExit(this);
			}

			#region Cell.Properties
			/// <summary>
			/// The first read concatenates the base descriptors with WidthPropertyDescriptor, which
			/// goes last, and stores the result as an array. Later reads return the same array, and
			/// base descriptors added after that first read are not reflected.
			/// </summary>
			public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties { get {
				if (this.properties == null) {
					this.properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] {
						WidthPropertyDescriptor
					}).ToArray();
				}
				return properties;
			} }

			/// <summary>
			/// Name matching uses C# string ==, which is ordinal and case-sensitive, so "width"
			/// falls through to the base lookup.
			/// </summary>
			public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
				if (name == WidthPropertyDescriptor.Name)
					return WidthPropertyDescriptor;
				return base.GetPropertyByName(name);
			}

			/// <summary>
			/// Base properties are validated first, then Width. Messages reach addMessage in that
			/// order.
			/// </summary>
			protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
				base.ValidateProperties(addMessage);

				WidthPropertyDescriptor.ValidateValue(this, addMessage);
			}
			#endregion

			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
					if (typeof(Type) == typeof(AbstractWidget)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICustomObject)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIfWidget)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject)) {
						yield return WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IPlaceholderWidget)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferedByName)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceElement)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield return WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IServerPlaceholderWidget)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWatchable)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidget)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(WebWidgets.ReferenceImage)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					// Reached only when no branch matched. Nothing is yielded before or after this
					// call, so an unmatched type enumerates as empty unless the check throws.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			#region Cell.Collections
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
					if (typeof(Type) == typeof(AbstractWidget)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICustomObject)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIfWidget)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					// Unlike the indirect lookup, ChildWidgets is not yielded for
					// IIntermediateObject.
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject)) {
						yield return WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IPlaceholderWidget)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferedByName)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceElement)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield return WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IServerPlaceholderWidget)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWatchable)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidget)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(WebWidgets.ReferenceImage)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder)) {
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield break;
					}
					// Same fallback as the indirect lookup: an unmatched type, such as
					// IObjectWithDefaultValue in this method, yields an empty sequence.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Yields every owned collection in a fixed order: text resources, then child widgets,
			/// then extended properties.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections {
				get {
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
					yield return WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
				}
			}
			#endregion

			/// <summary>
			/// The descriptor's getter and setter go through the Width property rather than _width.
			/// Edits made through the descriptor are therefore normalized and recorded by SetWidth.
			/// </summary>
			static ReferenceTableCell() {
				WidthPropertyDescriptor = new NonGridSizePropertyDescriptor<WebWidgets.ReferenceTableCell>( new PropertyDescriptorInfo( BridaNia.MetaModel.Enumerations.PropertyType.LongText,
					"Width", "Width", null, null, false, false, false, true, false, true, false, __obj => null, null ),
					__widget => WidthPropertyMetadata, __obj => __obj.Width, (__obj, __val) => __obj.Width = __val );
			}

			/// <summary>
			/// Forwards to the IParent overload through a cast, so both public constructors share
			/// the same initialization.
			/// </summary>
			public ReferenceTableCell(WebWidgets.ReferenceTableRow parent) : this((global::ServiceStudio.Model.Interfaces.IParent<WebWidgets.ReferenceTableCell>)parent) {
			}

			public ReferenceTableCell(global::ServiceStudio.Model.Interfaces.IParent<WebWidgets.ReferenceTableCell> parent) :
				base(parent.AsAbstractObject)
			{
				// OnAfterInit runs while this object's write lock is held, and the finally block
				// releases the lock even if OnAfterInit throws.
				EnterWriteLock();
				try {
					OnAfterInit();
				} finally {
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Builds from a key alone, without a parent, and skips OnAfterInit and the write lock.
			/// </summary>
			private ReferenceTableCell( ObjectKey key ) :
				base(key)
			{
			}

			/// <summary>
			/// Like the parent-only constructor, but the caller supplies the object key.
			/// OnAfterInit still runs under the write lock.
			/// </summary>
			[ModelAPIConstructor]
			internal ReferenceTableCell(global::ServiceStudio.Model.Interfaces.IParent<WebWidgets.ReferenceTableCell> parent, ObjectKey key) :
				base(parent.AsAbstractObject, key)
			{
				EnterWriteLock();
				try {
					OnAfterInit();
				} finally {
					ExitWriteLock();
				}
			}

			/// <summary>
			/// The base reads its own state first, then Width is read straight into _width. The
			/// reading order must stay aligned with the order Serialize writes in.
			/// </summary>
			public ReferenceTableCell( ServiceStudio.Undo.IUndoDeserializer reader ) :
				base( reader )
			{
				reader.Read( out _width );
			}

#region Overridden methods
			/// <summary>
			/// Base state is written first. Width follows only when the writer reports that
			/// WidthPropertyMetadata should be serialized.
			/// </summary>
			public override void Serialize(IBinarySerializer writer) {
				base.Serialize(writer);
				if (writer.ShouldSerialize(WebWidgets.ReferenceTableCell.WidthPropertyMetadata)) { writer.Write(_width); }
			}
			/// <summary>
			/// Assigns _width directly, so a loaded value is not normalized, no change is recorded
			/// and no property update is raised.
			/// </summary>
			public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
				base.LoadPropertyAttributes(loader);
				_width = loader.GetString(WebWidgets.ReferenceTableCell.WidthPropertyMetadata);
			}

			public override void SavePropertyAttributes(IXmlSerializer saver){
				base.SavePropertyAttributes(saver);
				// The attribute is added only when ShouldSave approves it for this object, so
				// whether a null or empty Width is saved depends on the saver.
				if (saver.ShouldSave(this, WebWidgets.ReferenceTableCell.WidthPropertyMetadata)) { saver.AddAttribute(WebWidgets.ReferenceTableCell.WidthPropertyMetadata, _width); }
			}
#endregion
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(WidgetVisitor visitor) {
				visitor.Visit(this);
			}

			/// <summary>
			/// The widget-visitor counterpart of the recursive visitor hooks above; OnEnter's
			/// result is returned unchanged.
			/// </summary>
			protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) {
				return visitor.OnEnter(this);
			}

			protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) {
				visitor.OnExit(this);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			public override string HtmlTag {
				[System.Diagnostics.DebuggerNonUserCode]
				get {
					// The cell always renders as an HTML td element.
					return "td";
				}
			}
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
				base.CallEventsForMergedProperties(wasSet);
				// An update event is raised for Width only when the merge actually set it, and
				// only after the base has raised events for its own properties.
				if (wasSet(WidthPropertyMetadata)) { OnPropertyUpdate( WidthPropertyMetadata ); }
			}

			internal override void MergeRegularProperties( HashSet<PropertyMetadata> skippedProperties ) {
				base.MergeRegularProperties( skippedProperties );
				// The foreign object is cast to this class, so the match is expected to pair a
				// cell with another ReferenceTableCell.
				var foreignObject = (WebWidgets.ReferenceTableCell)Match.ForeignObject;
				// A skipped Width is added to skippedProperties and left unchanged. Otherwise the
				// foreign value goes through SetWidth, so a merged value is normalized and
				// recorded like a user edit.
				if (Match.SkipProperty(WebWidgets.ReferenceTableCell.WidthPropertyMetadata)) {
					skippedProperties.Add(WebWidgets.ReferenceTableCell.WidthPropertyMetadata);
				} else
					SetWidth(foreignObject.Width, SetReason.Merge);
			}

			public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
				return new ReferenceTableCellScopeEntry(parent, context, this);
			}

			protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
				return new ReferenceTableCellScopeCache( this );
			}

			/// <summary>
			/// After the base refresh, a set Width bumps the preview generation of this cell and of
			/// objects that refer to it. A refresh that does not set Width leaves both generations
			/// unchanged.
			/// </summary>
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
				// If the Width property changes the look of the Widget
				if (wasSet(WidthPropertyMetadata)) {
					IncreasePreviewGeneration(ContentObjectChangeType.Self);
					IncreaseReferersPreviewGeneration();
				}
			}

			/// <summary>
			/// Cells take their style descriptor from AbstractReferenceCell rather than defining
			/// their own.
			/// </summary>
			public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetStyleProperty() {
				return WebWidgets.AbstractReferenceCell.StylePropertyDescriptor;
			}

			/// <summary>
			/// Returns the stored Width unchanged, so null is returned when Width was never set or
			/// was loaded as null.
			/// </summary>
			public override string GetWidth() {
				return Width;
			}
 		}
	}
}
