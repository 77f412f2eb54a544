using System.Collections.Generic;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System;
using System.Reactive;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Properties;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI.Web.Widgets;
using static ServiceStudio.Undo.Operations;
using BridaNia.Internal.Db;

namespace ServiceStudio.Model {
	public static partial class WebWidgets {

		public sealed partial class ReferenceInput : AbstractReferenceInput, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInput {

			string BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature.StyleClasses { get { return Style; } }

			// The line count is stored in Height, as in Input.
			global::System.Nullable<int> BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature.TextLines { get { return Height; } }

			public override void SavePropertyAttributes(IXmlSerializer saver) {
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, HeightPropertyMetadata)) saver.AddAttribute((ScalarPropertyMetadata<HeightType>)HeightPropertyMetadata, ((ScalarPropertyMetadata<HeightType>)HeightPropertyMetadata).CompileToString(_height));
				// Prompt is written either as a child element or as an attribute, never both;
				// SaveChildren applies the same test with the opposite sense, so the two methods
				// must stay in step.
				if (!saver.SaveExpressionOrSQLExpressionAsElement(PromptPropertyMetadata))
					if (saver.ShouldSave(this, PromptPropertyMetadata)) saver.AddAttribute((ITextPropertyMetadata)PromptPropertyMetadata, _prompt);
			}

			protected override void InnerLoadChildren(IXmlDeserializer loader) {
				base.InnerLoadChildren(loader);
				// Loads the prompt back from child elements only when it was saved as an element,
				// matching the choice made on save.
				if (loader.LoadExpressionOrSQLExpressionAsElement(PromptPropertyMetadata)) loader.LoadChildren(this, PromptPropertyDescriptor.CollectionIndex);
			}

			public override void SaveChildren(IXmlSerializer saver) {
				base.SaveChildren(saver);
				// Mirror of the attribute branch in SavePropertyAttributes: only when the prompt
				// goes out as an element is it saved here as a child at its collection index.
				if (saver.SaveExpressionOrSQLExpressionAsElement(PromptPropertyMetadata))
					if (saver.ShouldSave(this, PromptPropertyMetadata)) saver.SaveChild(PromptPropertyMetadata, PromptPropertyDescriptor.CollectionIndex, PromptPropertyDescriptor.Get(this));
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			public sealed override void Accept(WidgetVisitor visitor) { visitor.Visit(this); }

			protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) { return visitor.OnEnter(this); }

			protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) { visitor.OnExit(this); }

			[System.Diagnostics.DebuggerNonUserCode()]
			public override string HtmlTag { get {
				// A height above one line renders as a textarea; a null or single-line height
				// falls back to the base tag, and a null base tag becomes an empty string so
				// callers never see null.
				return (Height.HasValue && Height.Value > 1) ? "textarea" : base.HtmlTag ?? "";
			} }

			/// <summary>
			/// Raises update events only for the properties the merge actually set, after the base
			/// class has raised its own.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
				base.CallEventsForMergedProperties(wasSet);

				if (wasSet(HeightPropertyMetadata)) { OnPropertyUpdate(HeightPropertyMetadata); }
				if (wasSet(PromptPropertyMetadata)) { OnPropertyUpdate(PromptPropertyMetadata); }
			}

			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
				base.MergeRegularProperties(skippedProperties);

				// The cast yields null when the foreign object is not a ReferenceInput; the height
				// is only read from it when the property is not skipped.
				var x = Match.ForeignObject as ServiceStudio.Model.WebWidgets.ReferenceInput;

				if (Match.SkipProperty(HeightPropertyMetadata)) { skippedProperties.Add(HeightPropertyMetadata); } else { SetHeight(x.Height, SetReason.Merge); }
			}

			internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties) {
				base.MergeExpressionsAndSQLExpressions(skippedProperties);

				var x = Match.ForeignObject as ServiceStudio.Model.WebWidgets.ReferenceInput;

				// When the foreign prompt is copied, its merge match is moved onto the new local
				// expression and pointed back at it, so later merge steps resolve the prompt to
				// this widget's copy rather than the foreign one.
				if (Match.SkipProperty(PromptPropertyMetadata, x?.Prompt)) { skippedProperties.Add(PromptPropertyMetadata); } else { AbstractExpression.SetExpression(this, PromptPropertyDescriptor, x.Prompt, (obj) => MatchTree.ForeignToLocal(obj)); if (x.Prompt != null) { Prompt.Match = x.Prompt.Match; Prompt.Match.LocalObject = Prompt; } }
			}

			public sealed override Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context) { return new ReferenceInputScopeEntry(parent, context, this); }

			protected override ScopeCache CreateTopLevelScopeEntriesCache() { return new ReferenceInputScopeCache(this); }

			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);

				// A change to height or prompt alters the rendered output (height also switches
				// the tag), so both this widget's preview and those of its referers are refreshed.
				if (wasSet(HeightPropertyMetadata) || wasSet(PromptPropertyMetadata)) { IncreasePreviewGeneration(ContentObjectChangeType.Self); IncreaseReferersPreviewGeneration(); }
			}

			public override PropertyDescriptor GetStyleProperty() {
				return ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor;
			}
			/// <summary>
			/// Routes through the IInput interface implementation so attribute lookup follows the
			/// input rules rather than the base widget's.
			/// </summary>
			public override string GetHtmlAttributeValue(string attribute) { return ((IInput)this).GetHtmlAttributeValue(attribute); }
		}

		public sealed partial class ReferenceInputFilename : AbstractReferenceTopLevelWidgetWithParentEditRecord, BridaNia.Model.UI.Web.Widgets.IInputFilenameWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInputFilename {
			private AbstractGridLayoutHelper gridLayout;
			private string _width;
			private string _marginLeft;
			private string _marginTop;
			private EffectiveWidthType _effectiveWidth;
			private EffectiveMarginLeftType _effectiveMarginLeft;
			private IEnumerable<PropertyDescriptor> properties;

			/// <summary>
			/// A missing text resource holder yields an empty sequence instead of null.
			/// </summary>
			IEnumerable<ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources { get { return TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); } }

			/// <summary>
			/// The signature's culture value is converted to a CultureInfo before the translation
			/// is stored.
			/// </summary>
			void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) { CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value); }
			void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) { CreateOrUpdateTranslationBehavior(id, behavior); }

			BridaNia.Model.Enumerations.EffectiveMarginLeftType BridaNia.Model.UI.Web.Widgets.IInputFilenameWidgetSignature.EffectiveMarginLeft { get { return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft; } }

			BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.IInputFilenameWidgetSignature.EffectiveWidth { get { return (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth; } }

			string BridaNia.Model.UI.Web.Widgets.IInputFilenameWidgetSignature.MarginLeft { get { return MarginLeft; } }

			string BridaNia.Model.UI.Web.Widgets.IInputFilenameWidgetSignature.MarginTop { get { return MarginTop; } }

			string BridaNia.Model.UI.Web.Widgets.IInputFilenameWidgetSignature.StyleClasses { get { return Style; } }

			BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IInputFilenameWidgetSignature.Visible { get { return Visible; } }

			string BridaNia.Model.UI.Web.Widgets.IInputFilenameWidgetSignature.Width { get { return Width; } }

			IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.IInputFilenameWidgetSignature.ExtendedProperties { get { return ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>(); } }

			public sealed override AbstractReferenceTopLevelWidgetWithParentEditRecordKind AbstractReferenceTopLevelWidgetWithParentEditRecordKind { get {
				return AbstractReferenceTopLevelWidgetWithParentEditRecordKind<Kind>.Instance;
			} }


			#region Width

			private void SetWidth(string value, SetReason reason) {
				// Empty strings and new lines are normalised before comparing, so setting an
				// equivalent value records no undo step and raises no update.
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_width != value) {
					EnterWriteLock();
					try {
						// The undo record is created before the field changes so it captures the
						// old value; the write lock spans both steps and the update event, and is
						// released even if one of them throws.
						Operations.CreateChangeField(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
						_width = value;
						OnPropertyUpdate(WidthPropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}


			#endregion

			#region MarginLeft

			private void SetMarginLeft(string value, SetReason reason) {
				// Same normalisation as Width: an equivalent value leaves the field, undo history
				// and events untouched.
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_marginLeft != value) {
					EnterWriteLock();
					try {
						Operations.CreateChangeField(this, _marginLeftGetter, _marginLeftSetter, MarginLeftPropertyDescriptor.PropertyCSharpType);
						_marginLeft = value;
						OnPropertyUpdate(MarginLeftPropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}


			#endregion

			#region MarginTop

			private void SetMarginTop(string value, SetReason reason) {
				// Same normalisation as Width: an equivalent value leaves the field, undo history
				// and events untouched.
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_marginTop != value) {
					EnterWriteLock();
					try {
						Operations.CreateChangeField(this, _marginTopGetter, _marginTopSetter, MarginTopPropertyDescriptor.PropertyCSharpType);
						_marginTop = value;
						OnPropertyUpdate(MarginTopPropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}


			#endregion

			#region EffectiveWidth

			private void SetEffectiveWidth(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value, SetReason reason) {
				// Unchanged values are ignored so no undo step or update event is produced.
				if (_effectiveWidth != value) {
					EnterWriteLock();
					try {
						Operations.CreateChangeField(this, _effectiveWidthGetter, _effectiveWidthSetter, EffectiveWidthPropertyDescriptor.PropertyCSharpType);
						_effectiveWidth = value;
						OnPropertyUpdate(EffectiveWidthPropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}

			#endregion

			#region EffectiveMarginLeft

			private void SetEffectiveMarginLeft(BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType value, SetReason reason) {
				// Unchanged values are ignored so no undo step or update event is produced.
				if (_effectiveMarginLeft != value) {
					EnterWriteLock();
					try {
						Operations.CreateChangeField(this, _effectiveMarginLeftGetter, _effectiveMarginLeftSetter, EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);
						_effectiveMarginLeft = value;
						OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
					} finally { ExitWriteLock(); }
				}
			}

			#endregion

 			#region Width

			public string Width {
				get { return _width; }
				set { SetWidth(value, SetReason.PropertyChanged); }
			}

			#endregion
 			#region MarginLeft

			public string MarginLeft {
				get { return _marginLeft; }
				set { SetMarginLeft(value, SetReason.PropertyChanged); }
			}

			#endregion
 			#region MarginTop

			public string MarginTop {
				get { return _marginTop; }
				set { SetMarginTop(value, SetReason.PropertyChanged); }
			}

			#endregion
 			#region EffectiveWidth

			public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidth {
				get { return _effectiveWidth; }
				set { SetEffectiveWidth(value, SetReason.PropertyChanged); }
			}

			#endregion
 			#region EffectiveMarginLeft

			public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeft {
				get { return _effectiveMarginLeft; }
				set { SetEffectiveMarginLeft(value, SetReason.PropertyChanged); }
			}

			#endregion



			[System.Diagnostics.DebuggerNonUserCode()]
			public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }

			[System.Diagnostics.DebuggerNonUserCode()]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }

			[System.Diagnostics.DebuggerNonUserCode()]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

			public override IEnumerable<PropertyDescriptor> Properties {
				get {
					// Built once and cached: the base descriptors followed by this widget's five,
					// in that order.
					if (properties == null) properties = base.Properties
						.Concat(
							WidthPropertyDescriptor,
							MarginLeftPropertyDescriptor,
							MarginTopPropertyDescriptor,
							EffectiveWidthPropertyDescriptor,
							EffectiveMarginLeftPropertyDescriptor
						)
						.ToArray();
					return properties;
				}
			}

			/// <summary>
			/// Checks this widget's own descriptors first, then defers to the base class for every
			/// other name.
			/// </summary>
			public override PropertyDescriptor GetPropertyByName(string name) {
				if (name == WidthPropertyDescriptor.Name) return WidthPropertyDescriptor;
				if (name == MarginLeftPropertyDescriptor.Name) return MarginLeftPropertyDescriptor;
				if (name == MarginTopPropertyDescriptor.Name) return MarginTopPropertyDescriptor;
				if (name == EffectiveWidthPropertyDescriptor.Name) return EffectiveWidthPropertyDescriptor;
				if (name == EffectiveMarginLeftPropertyDescriptor.Name) return EffectiveMarginLeftPropertyDescriptor;
				return base.GetPropertyByName(name);
			}

			protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
				base.ValidateProperties(addMessage);
				// Width must not be below zero, on top of the general value check that follows.
				WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
				WidthPropertyDescriptor.ValidateValue(this, addMessage);
				MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
				MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
			}

			/// <summary>
			/// Only width, left margin and top margin take part in grid layout for this widget.
			/// </summary>
			public ServiceStudio.Model.Interfaces.Dimension SupportedGridDimensions { get { return ServiceStudio.Model.Interfaces.Dimension.Width | ServiceStudio.Model.Interfaces.Dimension.MarginLeft | ServiceStudio.Model.Interfaces.Dimension.MarginTop; } }

			/// <summary>
			/// This widget exposes no width default; any read throws.
			/// </summary>
			public string WidthDefaultValue { get { throw new System.InvalidOperationException(); } }

			public AbstractGridLayoutHelper GridLayout { get {
				// Created lazily and kept until InvalidateGridLayout clears it, after which the
				// next read builds a fresh helper.
				if (gridLayout == null) gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
				return gridLayout;
			} }

			public void InvalidateGridLayout() { gridLayout = null; }

			[System.Diagnostics.DebuggerNonUserCode()]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() { if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
				yield return ExtendedPropertiesCollectionMetadata;
				yield break; } if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) {
				yield return ExtendedPropertiesCollectionMetadata;
				yield break; }
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			[System.Diagnostics.DebuggerNonUserCode()]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() { if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
				yield return ExtendedPropertiesCollectionMetadata;
				yield break; } if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) {
				yield return ExtendedPropertiesCollectionMetadata;
				yield break; }
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			public sealed override IEnumerable<CollectionMetadata> ChildCollections {
				get {
					// Child collections are listed in a fixed order: text resources, extended
					// properties, then visibility.
					yield return TextResourcesCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return VisibleCollectionMetadata;
				}
			}

			public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidthDefaultValue { get {
				return BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.Default;
			} }

			public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeftDefaultValue { get {
				return BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType.Default;
			} }
		}

	}
}
