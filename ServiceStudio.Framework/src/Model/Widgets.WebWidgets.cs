/*
 * Defines two reference widgets: an image and an inline expression. ReferenceImage writes its
 * plain fields as XML attributes and its URL, Width and Height expressions either as attributes or
 * as child elements. The saver or loader decides which, and the attribute and child passes test
 * the same predicate with opposite results, so each value is handled once. It also reports and
 * replaces its referenced image for reference tracking, renders as an img element whose CSS comes
 * from its style, grid layout and size, and copies matched foreign values during a merge.
 * ReferenceInlineExpression maps its signature interfaces onto its own members, and its Value,
 * Example and Style setters take a write lock and record an undo change before assigning.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
	#region WebWidgets
	public static partial class WebWidgets
	{
		#region WebWidgets.ReferenceImage
		public sealed partial class ReferenceImage : WebWidgets.AbstractReferenceTopLevelWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IImage, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IImageWebWidget, ServiceStudio.Model.Interfaces.IImageWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IReferer
		{
			// Shared by every ReferenceImage; built on first use by SpecificPropertyCollection.
			private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
			// Per-instance list that PropertyCollection creates empty when null; its contents go
			// ahead of the specific descriptors when the shared collection is first built.
			private List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
			// Static combined descriptor list, built once under the type lock in
			// PropertyCollection and then returned to every instance.
			private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
			#region Serialization
			// The base attributes load first, then this type's fields are read directly from the
			// loader.
			public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes((ServiceStudio.Serialization.IObjectAttributeReader)loader);
				this._actualImage = loader.LoadReference<ServiceStudio.Model.AbstractImage>(this, ActualImagePropertyMetadata);
				// The reader is cast to IObjectSimpleAttributeReader to reach GetEnum; the same
				// pattern is used for both Effective enums below.
				this._type = (BridaNia.Model.Implementation.Enumerations.ImageType)((ServiceStudio.Serialization.IObjectSimpleAttributeReader)loader).GetEnum<BridaNia.Model.Implementation.Enumerations.ImageType>(TypePropertyMetadata);
				this._style = loader.GetString(StylePropertyMetadata);
				this._marginLeft = loader.GetString(MarginLeftPropertyMetadata);
				this._marginTop = loader.GetString(MarginTopPropertyMetadata);
				this._effectiveWidth = (BridaNia.Model.Implementation.Enumerations.EffectiveWidthType)((ServiceStudio.Serialization.IObjectSimpleAttributeReader)loader).GetEnum<BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(EffectiveWidthPropertyMetadata);
				this._effectiveMarginLeft = (BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType)((ServiceStudio.Serialization.IObjectSimpleAttributeReader)loader).GetEnum<BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);
				// When the loader says URL is not held as a child element, it is read as a string
				// attribute and applied through SetURL inside ExecuteDuringLoadOrImport. The
				// element case is loaded in InnerLoadChildren under the same test.
				if (!loader.LoadExpressionOrSQLExpressionAsElement(URLPropertyMetadata))
				{
					#region Load Style attribute
					ExecuteDuringLoadOrImport(() => SetURL(loader.GetString(URLPropertyMetadata)));
					#endregion
				}
				if (!loader.LoadExpressionOrSQLExpressionAsElement(WidthPropertyMetadata))
				{
					#region Load Style attribute
					ExecuteDuringLoadOrImport(() => SetWidth(loader.GetString(WidthPropertyMetadata)));
					#endregion
				}
				if (!loader.LoadExpressionOrSQLExpressionAsElement(HeightPropertyMetadata))
				{
					#region Load Style attribute
					ExecuteDuringLoadOrImport(() => SetHeight(loader.GetString(HeightPropertyMetadata)));
					#endregion
				}
			}

			// Mirrors LoadPropertyAttributes: base attributes first, then each field only if
			// ShouldSave approves it for this object.
			public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
			{
				base.SavePropertyAttributes((ServiceStudio.Serialization.IXmlSerializer)saver);
				if (saver.ShouldSave(this, ActualImagePropertyMetadata))
				{
					// A null image is passed on as a typed null reference, not skipped, once
					// ShouldSave has approved the property.
					saver.SaveReference(this, ActualImagePropertyMetadata, null, this._actualImage == null ? (ServiceStudio.Model.AbstractObject)null : this._actualImage);
				}
				if (saver.ShouldSave(this, TypePropertyMetadata))
				{
					saver.AddAttribute(TypePropertyMetadata, this._type);
				}
				if (saver.ShouldSave(this, StylePropertyMetadata))
				{
					saver.AddAttribute(StylePropertyMetadata, this._style);
				}
				if (saver.ShouldSave(this, MarginLeftPropertyMetadata))
				{
					saver.AddAttribute(MarginLeftPropertyMetadata, this._marginLeft);
				}
				if (saver.ShouldSave(this, MarginTopPropertyMetadata))
				{
					saver.AddAttribute(MarginTopPropertyMetadata, this._marginTop);
				}
				if (saver.ShouldSave(this, EffectiveWidthPropertyMetadata))
				{
					saver.AddAttribute(EffectiveWidthPropertyMetadata, this._effectiveWidth);
				}
				if (saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata))
				{
					saver.AddAttribute(EffectiveMarginLeftPropertyMetadata, this._effectiveMarginLeft);
				}
				// The expression properties are written as attributes only when the saver does not
				// store them as elements. SaveChildren uses the opposite test, so each value is
				// written in exactly one of the two passes.
				if (!saver.SaveExpressionOrSQLExpressionAsElement(URLPropertyMetadata) && saver.ShouldSave(this, URLPropertyMetadata))
				{
					saver.AddAttribute(URLPropertyMetadata, this._url);
				}
				if (!saver.SaveExpressionOrSQLExpressionAsElement(WidthPropertyMetadata) && saver.ShouldSave(this, WidthPropertyMetadata))
				{
					saver.AddAttribute(WidthPropertyMetadata, this._width);
				}
				if (!saver.SaveExpressionOrSQLExpressionAsElement(HeightPropertyMetadata) && saver.ShouldSave(this, HeightPropertyMetadata))
				{
					saver.AddAttribute(HeightPropertyMetadata, this._height);
				}
			}

			// Loads the element form of URL, Width and Height into the collection slot of each
			// descriptor, then the extended properties, after the base children.
			protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				if (loader.LoadExpressionOrSQLExpressionAsElement(URLPropertyMetadata))
				{
					loader.LoadChildren(this, URLPropertyDescriptor.CollectionIndex);
				}
				if (loader.LoadExpressionOrSQLExpressionAsElement(WidthPropertyMetadata))
				{
					loader.LoadChildren(this, WidthPropertyDescriptor.CollectionIndex);
				}
				if (loader.LoadExpressionOrSQLExpressionAsElement(HeightPropertyMetadata))
				{
					loader.LoadChildren(this, HeightPropertyDescriptor.CollectionIndex);
				}
				if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata))
				{
					#region Load children of type Reference Extended Property
					loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties);//Reference Extended Property: ExtendedProperties
					#endregion
				}
			}

			// Counterpart of InnerLoadChildren: the expression properties become child elements
			// only when the saver stores them as elements and ShouldSave agrees.
			public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
			{
				base.SaveChildren((ServiceStudio.Serialization.IXmlSerializer)saver);
				if (saver.SaveExpressionOrSQLExpressionAsElement(URLPropertyMetadata) && saver.ShouldSave(this, URLPropertyMetadata))
				{
					saver.SaveChild(URLPropertyMetadata, URLPropertyDescriptor.CollectionIndex, this.URL);
				}
				if (saver.SaveExpressionOrSQLExpressionAsElement(WidthPropertyMetadata) && saver.ShouldSave(this, WidthPropertyMetadata))
				{
					saver.SaveChild(WidthPropertyMetadata, WidthPropertyDescriptor.CollectionIndex, this.Width);
				}
				if (saver.SaveExpressionOrSQLExpressionAsElement(HeightPropertyMetadata) && saver.ShouldSave(this, HeightPropertyMetadata))
				{
					saver.SaveChild(HeightPropertyMetadata, HeightPropertyDescriptor.CollectionIndex, this.Height);
				}
				if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata))
				{
					// The current count of ExtendedProperties is passed with the collection
					// itself.
					saver.SaveChildren<ServiceStudio.Model.ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, this.ExtendedProperties, this.ExtendedProperties.Count);
				}
			}
			#endregion

			#region References

			// Yields everything the base refers to, then the actual image when one is set; a null
			// image adds nothing.
			public override IEnumerable<AbstractObject> ReferedObjects
			{
				get
				{
					foreach (var referedObject in base.ReferedObjects)
					{
						yield return referedObject;
					}
					#region Yield ActualImage
					if (this._actualImage != null)
					{
						yield return this._actualImage;
					}
					#endregion
				}
			}

			// Acts only when the object being replaced is the current image, compared by
			// reference. The new object is cast with as, so a replacement that is not an
			// AbstractImage sets the image to null.
			public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
			{
				base.ReplaceReferences(previousObject, newObject);
				#region Set ActualImage
				if (this._actualImage != null && object.ReferenceEquals(previousObject, this._actualImage))
				{
					#region Object replacement
					AbstractImage newActualImage = newObject as AbstractImage;
					var reason = SetReason.ReferenceReplaced;
					SetActualImage(newActualImage, reason);
					#endregion
				}
				#endregion
			}

			// Asserts that the owning eSpace is not tracking changes, then clears a matching image
			// by writing the field directly instead of going through SetActualImage.
			public override void CleanupReferences(AbstractObject previousObject)
			{
				base.CleanupReferences(previousObject);
				global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
				#region Reset ActualImage
				if (this._actualImage != null && object.ReferenceEquals(previousObject, this._actualImage))
				{
					this._actualImage = null;
				}
				#endregion
			}
			#endregion

			#region Accept method

			// The cast to IImage picks the visitor overload for images.
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(WidgetVisitor visitor)
			{
				visitor.Visit((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IImage)this);
			}

			// Same cast as Accept, so recursive visitors get the image overload on enter and on
			// exit.
			protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
			{
				return visitor.OnEnter((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IImage)this);
			}

			protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
			{
				visitor.OnExit((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IImage)this);
			}
			#endregion

			#region IImageWidget

			// Fixed tag name used for the HTML model of this widget.
			[System.Diagnostics.DebuggerNonUserCode]
			public string HtmlTag
			{
				[System.Diagnostics.DebuggerNonUserCode]
				get
				{
					#region HTML tag image element
					return "img";
					#endregion
				}
			}

			// Splits Style at spaces, so a style of "btn big" gives the classes btn and big.
			[System.Diagnostics.DebuggerNonUserCode]
			public string[] CssClasses
			{
				[System.Diagnostics.DebuggerNonUserCode]
				get
				{
					#region HTML tag image element
					return BridaNia.RuntimeCommon.StringUtils.SafeSplit(this.Style, ' ');
					#endregion
				}
			}

			// Grid layout properties are added first, then width and height parsed from the
			// preview text of the Width and Height expressions.
			public void GetCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary)
			{
				#region Grid Layout
				this.GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);
				#endregion

				#region Image
				// A missing preview text becomes an empty string, so the parser always receives a
				// non-null value.
				string widthValue = WidgetExtensions.TryGetPreviewText(this.Width, true) ?? "";
				ServiceStudio.Model.HtmlModel.CssParser.ParseWidth(widthValue, dictionary);
				string heightValue = WidgetExtensions.TryGetPreviewText(this.Height, true) ?? "";
				ServiceStudio.Model.HtmlModel.CssParser.ParseHeight(heightValue, dictionary);
				#endregion
			}

			// Allowed only while the eSpace is upgrading or a merge is in progress; otherwise it
			// throws. It recomputes both cached layout values from GridLayout.
			public void InvalidateLayoutCacheProperties()
			{
				if (!this.OwnerESpace.IsUpgrading && this.OwnerESpace.MergeStep == ServiceStudio.Merge.MergeStep.NotMerging)
				{
					throw new System.InvalidOperationException();
				}

				this.EffectiveWidth = GridLayout.ComputeEffectiveWidth();
				this.EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
			}

			// After the base handler, GridLayout gets the old and new indexes so it can adjust for
			// the move.
			protected override void OnAfterMovedInParent(
				int oldIndexInParent,
				int newIndexInParent)
			{
				base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
				this.GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
			}

			// After the base handler, GridLayout gets the index the widget held before removal.
			protected override void OnAfterRemovedFromParent(int oldIndexInParent)
			{
				base.OnAfterRemovedFromParent(oldIndexInParent);
				this.GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
			}

			// Adds nothing: this widget contributes no inherited CSS properties.
			public void GetInheritedCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary)
			{
			}
			#endregion

			#region Merge
			// After the base events, raises a property update for each of this type's ten
			// properties that the merge reports as set.
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(ActualImagePropertyMetadata))
					OnPropertyUpdate(ActualImagePropertyMetadata);
				if (wasSet(TypePropertyMetadata))
					OnPropertyUpdate(TypePropertyMetadata);
				if (wasSet(URLPropertyMetadata))
					OnPropertyUpdate(URLPropertyMetadata);
				if (wasSet(WidthPropertyMetadata))
					OnPropertyUpdate(WidthPropertyMetadata);
				if (wasSet(HeightPropertyMetadata))
					OnPropertyUpdate(HeightPropertyMetadata);
				if (wasSet(StylePropertyMetadata))
					OnPropertyUpdate(StylePropertyMetadata);
				if (wasSet(MarginLeftPropertyMetadata))
					OnPropertyUpdate(MarginLeftPropertyMetadata);
				if (wasSet(MarginTopPropertyMetadata))
					OnPropertyUpdate(MarginTopPropertyMetadata);
				if (wasSet(EffectiveWidthPropertyMetadata))
					OnPropertyUpdate(EffectiveWidthPropertyMetadata);
				if (wasSet(EffectiveMarginLeftPropertyMetadata))
					OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
			}

			// For each regular property, either records it as skipped or copies the matched
			// foreign value with SetReason.Merge. Skipped properties are collected in the caller's
			// set.
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);
				// The foreign object of the match is assumed to be a ReferenceImage; the cast
				// throws otherwise.
				var typedMatch = (ReferenceImage)this.Match.ForeignObject;
				#region AbstractReferenceImage
				{
					if (MergeExtensions.SkipProperty(this.Match, ActualImagePropertyMetadata))
					{
						skippedProperties.Add(ActualImagePropertyMetadata);
					}
					else
					{
						AbstractImage foreignValue = typedMatch.ActualImage;
						// The foreign image is mapped to its local counterpart through MatchTree.
						// A local counterpart marked IsZombie is replaced by null, so the widget
						// never points at it.
						AbstractImage newValue = foreignValue == null ? null : (AbstractImage)this.MatchTree.ForeignToLocal(foreignValue);
						if (newValue != null && newValue.IsZombie)
						{
							newValue = null;
						}
						SetActualImage(newValue, SetReason.Merge);
					}
				}
				if (MergeExtensions.SkipProperty(this.Match, TypePropertyMetadata))
				{
					skippedProperties.Add(TypePropertyMetadata);
				}
				else
				{
					SetType(typedMatch.Type, SetReason.Merge);
				}
				#endregion

				#region AbstractReferenceHtmlElement
				if (MergeExtensions.SkipProperty(this.Match, StylePropertyMetadata))
				{
					skippedProperties.Add(StylePropertyMetadata);
				}
				else
				{
					SetStyle(typedMatch.Style, SetReason.Merge);
				}
				if (MergeExtensions.SkipProperty(this.Match, MarginLeftPropertyMetadata))
				{
					skippedProperties.Add(MarginLeftPropertyMetadata);
				}
				else
				{
					SetMarginLeft(typedMatch.MarginLeft, SetReason.Merge);
				}
				if (MergeExtensions.SkipProperty(this.Match, MarginTopPropertyMetadata))
				{
					skippedProperties.Add(MarginTopPropertyMetadata);
				}
				else
				{
					SetMarginTop(typedMatch.MarginTop, SetReason.Merge);
				}
				#endregion

				#region AbstractResponsiveReferenceHtmlElement
				if (MergeExtensions.SkipProperty(this.Match, EffectiveWidthPropertyMetadata))
				{
					skippedProperties.Add(EffectiveWidthPropertyMetadata);
				}
				else
				{
					SetEffectiveWidth(typedMatch.EffectiveWidth, SetReason.Merge);
				}
				if (MergeExtensions.SkipProperty(this.Match, EffectiveMarginLeftPropertyMetadata))
				{
					skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
				}
				else
				{
					SetEffectiveMarginLeft(typedMatch.EffectiveMarginLeft, SetReason.Merge);
				}
				#endregion
			}

			// Handles the three expression properties. SkipProperty also receives the foreign
			// expression, so the skip decision can depend on it.
			internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeExpressionsAndSQLExpressions(skippedProperties);
				var typedMatch = (ReferenceImage)this.Match.ForeignObject;
				{
					if (MergeExtensions.SkipProperty(this.Match, URLPropertyMetadata, typedMatch?.URL))
					{
						skippedProperties.Add(URLPropertyMetadata);
					}
					else
					{
						// Rebuilds the local URL expression from the foreign one, mapping each
						// referenced object through ForeignToLocal.
						ServiceStudio.Expressions.AbstractExpression.SetExpression(
							this,
							URLPropertyDescriptor,
							typedMatch.URL,
							obj => this.MatchTree.ForeignToLocal(obj)
						);
						// When a foreign URL exists, the new local expression takes the foreign
						// match and that match is pointed back at the local expression, linking
						// the pair.
						if (typedMatch.URL != null)
						{
							this.URL.Match = typedMatch.URL.Match;
							this.URL.Match.LocalObject = this.URL;
						}
					}
				}
				{
					if (MergeExtensions.SkipProperty(this.Match, WidthPropertyMetadata, typedMatch?.Width))
					{
						skippedProperties.Add(WidthPropertyMetadata);
					}
					else
					{
						// Same rebuild and match linking as URL, applied to Width.
						ServiceStudio.Expressions.AbstractExpression.SetExpression(
							this,
							WidthPropertyDescriptor,
							typedMatch.Width,
							obj => this.MatchTree.ForeignToLocal(obj)
						);
						if (typedMatch.Width != null)
						{
							this.Width.Match = typedMatch.Width.Match;
							this.Width.Match.LocalObject = this.Width;
						}
					}
				}
				{
					if (MergeExtensions.SkipProperty(this.Match, HeightPropertyMetadata, typedMatch?.Height))
					{
						skippedProperties.Add(HeightPropertyMetadata);
					}
					else
					{
						// Same rebuild and match linking as URL, applied to Height.
						ServiceStudio.Expressions.AbstractExpression.SetExpression(
							this,
							HeightPropertyDescriptor,
							typedMatch.Height,
							obj => this.MatchTree.ForeignToLocal(obj)
						);
						if (typedMatch.Height != null)
						{
							this.Height.Match = typedMatch.Height.Match;
							this.Height.Match.LocalObject = this.Height;
						}
					}
				}
			}
			#endregion

			#region AsScopeEntry
			// Wraps this widget in its own scope entry type under the given parent and context.
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new ReferenceImageScopeEntry(parent, context, this);
			}
			#endregion

			// Supplies the ReferenceImage-specific cache for top-level scope entries.
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new ReferenceImageScopeCache(this);
			}

			// A change to any of the ten properties raises the preview generation of this widget
			// and of its referers, so both previews get rebuilt.
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
				if (wasSet(ActualImagePropertyMetadata) || wasSet(TypePropertyMetadata) || wasSet(URLPropertyMetadata) || wasSet(WidthPropertyMetadata) || wasSet(HeightPropertyMetadata) || wasSet(StylePropertyMetadata) || wasSet(MarginLeftPropertyMetadata) || wasSet(MarginTopPropertyMetadata) || wasSet(EffectiveWidthPropertyMetadata) || wasSet(EffectiveMarginLeftPropertyMetadata))
				{
					#region ReferenceImage
					IncreasePreviewGeneration(ContentObjectChangeType.Self);
					IncreaseReferersPreviewGeneration();
					#endregion
				}
				// Only after import or merge is the ActualImage value coerced, keeping the
				// previous value through CoerceValueAndKeepPrevious.
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					#region Reference Image
					ActualImagePropertyDescriptor.CoerceValueAndKeepPrevious(this);
					#endregion
				}
			}

			#region PropertyCollection

			// Built lazily into a static list: four layout descriptors plus a wrapper for the
			// ExtendedProperties child collection. When reached through PropertyCollection, the
			// build runs under that property's lock.
			protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if (specificProperties == null)
					{
						specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>()
						{
							MarginLeftPropertyDescriptor,MarginTopPropertyDescriptor,EffectiveWidthPropertyDescriptor,EffectiveMarginLeftPropertyDescriptor,
							new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(
								BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties,
								"ExtendedProperties"
							)
						};
					}
					return specificProperties;
				}
			}

			protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// Locking on the type object serializes the first build of the shared
					// collection across all instances.
					lock (typeof(ReferenceImage))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
						}
						if (propertyCollection == null)
						{
							// Built only once; inheritedProperties, the specific descriptors and
							// CustomizePropertiesOrder are applied by whichever instance gets here
							// first, and every later instance reuses the result.
							propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
							propertyCollection.AddRange(this.inheritedProperties);
							propertyCollection.AddRange(this.SpecificPropertyCollection);
							this.CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}
			#endregion

			// Points callers at the descriptor that holds the Style string.
			public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetStyleProperty()
			{
				return StylePropertyDescriptor;
			}

			#region Explicit Implementation - IGridChildWidget

			// Both accessors of the IGridChildWidget Width throw InvalidOperationException, so
			// callers must not use it through that interface.
			string Interfaces.IGridChildWidget.Width
			{
				get
				{
					throw new System.InvalidOperationException();
				}
				set
				{
					throw new System.InvalidOperationException();
				}
			}
			#endregion
		}
		#endregion

		#region WebWidgets.ReferenceInlineExpression
		public sealed partial class ReferenceInlineExpression : WebWidgets.AbstractReferenceTopLevelWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IExpressionWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInlineExpression, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IInlineExpressionWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget
		{
			#region Explicit Implementation
			#region BridaNia.Model.UI.IWidgetSignature (Methods)
			/// <summary>
			/// A missing TextResources object yields an empty sequence instead of null.
			/// </summary>
			System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
			{
				get
				{
					var _result = this.TextResources?.Resources;
					return _result ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
				}
			}
			/// <summary>
			/// Converts the Culture enum to a CultureInfo before delegating.
			/// </summary>
			void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
			{
				this.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
			}
			/// <summary>
			/// Delegates to CreateOrUpdateTranslationBehavior with the same id and behavior.
			/// </summary>
			void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
			{
				this.CreateOrUpdateTranslationBehavior(id, behavior);
			}
			#endregion
			#region BridaNia.Model.UI.Web.Widgets.IExpressionWidgetSignature (Properties)
			string BridaNia.Model.UI.Web.Widgets.IExpressionWidgetSignature.Example
			{
				get
				{
					return this.Example;
				}
			}
			/// <summary>
			/// The signature's StyleClasses is the Style string as stored.
			/// </summary>
			string BridaNia.Model.UI.Web.Widgets.IExpressionWidgetSignature.StyleClasses
			{
				get
				{
					return this.Style;
				}
			}
			BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IExpressionWidgetSignature.Value
			{
				get
				{
					return this.Value;
				}
			}
			/// <summary>
			/// OfType keeps only the extended properties that implement the signature interface and
			/// drops the rest.
			/// </summary>
			System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.IExpressionWidgetSignature.ExtendedProperties
			{
				get
				{
					return System.Linq.Enumerable.OfType<BridaNia.Model.IExtendedPropertySignature>(this.ExtendedProperties);
				}
			}
			#endregion
			#endregion
			#region Base
			/// <summary>
			/// Returns the single shared instance of the kind for this widget.
			/// </summary>
			public sealed override ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetKind AbstractReferenceTopLevelWidgetKind
			{
				get
				{
					return AbstractReferenceTopLevelWidgetKind<Kind>.Instance;
				}
			}
			#endregion

			#region Properties (Setters)

			/// <summary>
			/// Change detection compares references, so a different expression instance counts as a
			/// change even if it has the same content. The undo change is created before the field
			/// is assigned, while the old value is still in place.
			/// </summary>
			private void SetValue(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
			{
				if (!object.ReferenceEquals(this._value, value))
				{
					this.EnterWriteLock();
					try
					{
						{
							ServiceStudio.Undo.Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
						}
						this._value = value;
						// SkipPropertyUpdate can suppress the notification for this value; the
						// assignment and the undo record happen either way.
						if (!this.SkipPropertyUpdate(value))
						{
							this.OnPropertyUpdate(ValuePropertyMetadata);
						}
					}
					finally
					{
						// The write lock is released even if recording undo or the update
						// notification throws.
						this.ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// The value is normalized before the comparison, so inputs that normalize to the
			/// current value cause no undo entry or notification.
			/// </summary>
			private void SetExample(string value, SetReason reason)
			{
				value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (this._example != value)
				{
					this.EnterWriteLock();
					try
					{
						{
							ServiceStudio.Undo.Operations.CreateChangeField(this, _exampleGetter, _exampleSetter, ExamplePropertyDescriptor.PropertyCSharpType);
						}
						this._example = value;
						this.OnPropertyUpdate(ExamplePropertyMetadata);
					}
					finally
					{
						this.ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// Same normalize-then-compare flow as SetExample, applied to Style.
			/// </summary>
			private void SetStyle(string value, SetReason reason)
			{
				value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (this._style != value)
				{
					this.EnterWriteLock();
					try
					{
						{
							ServiceStudio.Undo.Operations.CreateChangeField(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
						}
						this._style = value;
						this.OnPropertyUpdate(StylePropertyMetadata);
					}
					finally
					{
						this.ExitWriteLock();
					}
				}
			}
			#endregion

			#region Properties (Getters and Setters)
			/// <summary>
			/// Public writes go through SetExample with SetReason.PropertyChanged, so they are
			/// normalized, locked and recorded for undo.
			/// </summary>
			public string Example
			{
				get
				{
					return this._example;
				}
				set
				{
					this.SetExample(value, SetReason.PropertyChanged);
				}
			}
			/// <summary>
			/// Public writes go through SetStyle with SetReason.PropertyChanged, so they are
			/// normalized, locked and recorded for undo.
			/// </summary>
			public string Style
			{
				get
				{
					return this._style;
				}
				set
				{
					this.SetStyle(value, SetReason.PropertyChanged);
				}
			}
			#endregion

			#region Accept method

			/// <summary>
			/// Unlike ReferenceImage, this passes itself without a cast, so the visitor chooses its
			/// overload from the static type.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}
			#endregion
		}
		#endregion
	}
	#endregion
}
