/*
 * Implements how an image widget merges, refreshes, restricts editing and exposes its properties.
 * A merge goes in stages. MergeRegularProperties copies plain values and references from the
 * matched foreign Image. MergeExpressionsAndSQLExpressions copies expression-valued properties and
 * rebinds their matches. CallEventsForMergedProperties then raises update events for whatever was
 * set. A reference with no live local counterpart is kept as a name-based previous value, which
 * InnerRefreshState tries to resolve after an import or merge, while RefreshState resets
 * properties that the current image Type does not use. Descriptor lists are static, built on first
 * use and shared by every Image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		/// <summary>
		/// An image to be added to a page.
		/// </summary>
		public sealed partial class Image : AbstractTopLevelWidget,
			Interfaces.ILegacyWidgetWithFormatting,
			Interfaces.IImageWebWidget,
			Interfaces.IImageWidget,
			Interfaces.IHtmlElementWidget,
			Interfaces.IGridChildWidget,
			Interfaces.IObjectWithSizeProperties,
			Interfaces.WebWidgetInterfaces.IImage,
			Interfaces.IObjectWithWritableName,
			Interfaces.IObjectWithPropertiesReferedByName,
			PluginAPI.Model.UI.Legacy.IImage,
			PluginAPI.Model.UI.IBuiltinWidget
		{
			/// <summary>
			/// Shared by every Image instance; filled on the first read of
			/// SpecificPropertyCollection and reused afterwards.
			/// </summary>
			private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
			/// <summary>
			/// Created empty inside PropertyCollection, and nothing here adds to it, so it
			/// contributes no descriptors to the combined list.
			/// </summary>
			private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
			/// <summary>
			/// Combined descriptor list (inherited entries, then specific ones, then reordered),
			/// built once under the type lock in PropertyCollection.
			/// </summary>
			private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;

			/// <summary>
			/// Passes both the old and new sibling index to GridLayout after the base handling, so
			/// the grid layout can react to the move.
			/// </summary>
			protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent)
			{
				base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
				GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
			}

			/// <summary>
			/// Passes the index the widget had before removal to GridLayout after the base
			/// handling.
			/// </summary>
			protected override void OnAfterRemovedFromParent(int oldIndexInParent)
			{
				base.OnAfterRemovedFromParent(oldIndexInParent);
				GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
			}

			/// <summary>
			/// Adds nothing to the dictionary, so an Image contributes no CSS properties from its
			/// widget properties.
			/// </summary>
			public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
			{
			}

			/// <summary>
			/// The invalidation runs for every direct ExtendedProperty child, whatever the
			/// collection or update reason was, after the base handling.
			/// </summary>
			protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
			{
				base.InnerOnAfterCollectionUpdate(collection, reason);
				// Extended props can appear or disappear in result of _updates_ to the
				// names of existing extended properties. In this case even those
				// properties should be refreshed
				//
				this.GetDirectChildrenOfType<ExtendedProperty>().Apply(
					extProp => { extProp.InvalidateSelfVerifyCache(); });
			}

			/// <summary>
			/// The base class raises its own events first; then each Image property for which
			/// wasSet returns true gets one OnPropertyUpdate, in the fixed order below, and a
			/// property the predicate rejects raises nothing.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);

				if (wasSet(NamePropertyMetadata))
				{
					OnPropertyUpdate(NamePropertyMetadata);
				}
				if (wasSet(LabelPropertyMetadata))
				{
					OnPropertyUpdate(LabelPropertyMetadata);
				}
				if (wasSet(ActualImagePropertyMetadata))
				{
					OnPropertyUpdate(ActualImagePropertyMetadata);
				}
				if (wasSet(PreviousActualImageValuePropertyMetadata))
				{
					OnPropertyUpdate(PreviousActualImageValuePropertyMetadata);
				}
				if (wasSet(TypePropertyMetadata))
				{
					OnPropertyUpdate(TypePropertyMetadata);
				}
				if (wasSet(URLPropertyMetadata))
				{
					OnPropertyUpdate(URLPropertyMetadata);
				}
				if (wasSet(FilenamePropertyMetadata))
				{
					OnPropertyUpdate(FilenamePropertyMetadata);
				}
				if (wasSet(CachePropertyMetadata))
				{
					OnPropertyUpdate(CachePropertyMetadata);
				}
				if (wasSet(AttributePropertyMetadata))
				{
					OnPropertyUpdate(AttributePropertyMetadata);
				}
				if (wasSet(PreviousAttributeValuePropertyMetadata))
				{
					OnPropertyUpdate(PreviousAttributeValuePropertyMetadata);
				}
				if (wasSet(EntityIdentifierPropertyMetadata))
				{
					OnPropertyUpdate(EntityIdentifierPropertyMetadata);
				}
				if (wasSet(WidthPropertyMetadata))
				{
					OnPropertyUpdate(WidthPropertyMetadata);
				}
				if (wasSet(HeightPropertyMetadata))
				{
					OnPropertyUpdate(HeightPropertyMetadata);
				}
				if (wasSet(StylePropertyMetadata))
				{
					OnPropertyUpdate(StylePropertyMetadata);
				}
				if (wasSet(MarginLeftPropertyMetadata))
				{
					OnPropertyUpdate(MarginLeftPropertyMetadata);
				}
				if (wasSet(MarginTopPropertyMetadata))
				{
					OnPropertyUpdate(MarginTopPropertyMetadata);
				}
				if (wasSet(EffectiveWidthPropertyMetadata))
				{
					OnPropertyUpdate(EffectiveWidthPropertyMetadata);
				}
				if (wasSet(EffectiveMarginLeftPropertyMetadata))
				{
					OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
				}
			}

			/// <summary>
			/// Copies non-expression properties from the matched foreign object, which is cast to
			/// Image. Each property is either recorded in skippedProperties when Match says to skip
			/// it, or written with SetReason.Merge so setters can tell a merge from a user edit.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);

				var foreign = (Image)Match.ForeignObject;
				// The two previous-value properties are merged before ActualImage and Attribute
				// because those blocks may overwrite them with a fresh PreviousValue; merging them
				// afterwards would replace that fresh value with the foreign one.
				if (Match.SkipProperty(PreviousActualImageValuePropertyMetadata))
				{
					skippedProperties.Add(PreviousActualImageValuePropertyMetadata);
				}
				else
				{
					SetPreviousActualImageValue(foreign.PreviousActualImageValue, SetReason.Merge);
				}

				if (Match.SkipProperty(PreviousAttributeValuePropertyMetadata))
				{
					skippedProperties.Add(PreviousAttributeValuePropertyMetadata);
				}
				else
				{
					SetPreviousAttributeValue(foreign.PreviousAttributeValue, SetReason.Merge);
				}

				if (Match.SkipProperty(NamePropertyMetadata))
				{
					skippedProperties.Add(NamePropertyMetadata);
				}
				else
				{
					SetName(foreign.Name, SetReason.Merge);
				}

				if (Match.SkipProperty(ActualImagePropertyMetadata))
				{
					skippedProperties.Add(ActualImagePropertyMetadata);
				}
				else
				{
					// The foreign reference is mapped to its local counterpart through MatchTree.
					// Example: the foreign image has no usable local match, so local is null; the
					// foreign object's name is then kept in PreviousActualImageValue and
					// ActualImage is set to null, leaving InnerRefreshState to look it up by that
					// name.
					var fProp = foreign.ActualImage;
					var local = (fProp == null) ? null : (AbstractImage)MatchTree.ForeignToLocal(fProp);
					// A local counterpart that is a zombie is treated the same as having no
					// counterpart.
					if (local != null && local.IsZombie) { local = null; }
					if (local == null && fProp != null)
					{
						var fValue = (Interfaces.IReferedByName)fProp;
						PreviousActualImageValue = new PreviousValue(this, fValue);
					}
					SetActualImage(local, SetReason.Merge);
				}

				if (Match.SkipProperty(TypePropertyMetadata))
				{
					skippedProperties.Add(TypePropertyMetadata);
				}
				else
				{
					SetType(foreign.Type, SetReason.Merge);
				}

				if (Match.SkipProperty(CachePropertyMetadata))
				{
					skippedProperties.Add(CachePropertyMetadata);
				}
				else
				{
					SetCache(foreign.Cache, SetReason.Merge);
				}

				if (Match.SkipProperty(AttributePropertyMetadata))
				{
					skippedProperties.Add(AttributePropertyMetadata);
				}
				else
				{
					// Same mapping as for ActualImage: an unmapped or zombie attribute leaves
					// Attribute null and records the foreign attribute's name in
					// PreviousAttributeValue.
					var fProp = foreign.Attribute;
					var local = (fProp == null) ? null : (AbstractEntityAttribute)MatchTree.ForeignToLocal(fProp);
					if (local != null && local.IsZombie) { local = null; }
					if (local == null && fProp != null)
					{
						var fValue = (Interfaces.IReferedByName)fProp;
						PreviousAttributeValue = new PreviousValue(this, fValue);
					}
					SetAttribute(local, SetReason.Merge);
				}

				if (Match.SkipProperty(StylePropertyMetadata))
				{
					skippedProperties.Add(StylePropertyMetadata);
				}
				else
				{
					SetStyle(foreign.Style, SetReason.Merge);
				}

				if (Match.SkipProperty(MarginLeftPropertyMetadata))
				{
					skippedProperties.Add(MarginLeftPropertyMetadata);
				}
				else
				{
					SetMarginLeft(foreign.MarginLeft, SetReason.Merge);
				}

				if (Match.SkipProperty(MarginTopPropertyMetadata))
				{
					skippedProperties.Add(MarginTopPropertyMetadata);
				}
				else
				{
					SetMarginTop(foreign.MarginTop, SetReason.Merge);
				}

				if (Match.SkipProperty(EffectiveWidthPropertyMetadata))
				{
					skippedProperties.Add(EffectiveWidthPropertyMetadata);
				}
				else
				{
					SetEffectiveWidth(foreign.EffectiveWidth, SetReason.Merge);
				}

				if (Match.SkipProperty(EffectiveMarginLeftPropertyMetadata))
				{
					skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
				}
				else
				{
					SetEffectiveMarginLeft(foreign.EffectiveMarginLeft, SetReason.Merge);
				}
			}

			/// <summary>
			/// Copies expression-valued properties. SetExpression rebuilds each local expression
			/// from the foreign one, translating references with MatchTree.ForeignToLocal. The new
			/// local expression then takes over the foreign expression's Match, whose LocalObject
			/// is pointed back at it so the match pairs the foreign expression with the new local
			/// one.
			/// </summary>
			internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeExpressionsAndSQLExpressions(skippedProperties);

				var foreign = (Image)Match.ForeignObject;
				// Unlike the regular properties, the skip check also receives the foreign
				// expression value, which is null when the foreign Label is null.
				if (Match.SkipProperty(LabelPropertyMetadata, foreign?.Label))
				{ skippedProperties.Add(LabelPropertyMetadata); }
				else
				{
					ServiceStudio.Expressions.AbstractExpression.SetExpression(
						this,
						LabelPropertyDescriptor,
						foreign.Label,
						obj => MatchTree.ForeignToLocal(obj));
					// With a null foreign Label, SetExpression still runs, but there is no match
					// to rebind.
					if (foreign.Label != null)
					{
						this.Label.Match = foreign.Label.Match;
						this.Label.Match.LocalObject = this.Label;
					}
				}
				if (Match.SkipProperty(URLPropertyMetadata, foreign?.URL))
				{ skippedProperties.Add(URLPropertyMetadata); }
				else
				{
					ServiceStudio.Expressions.AbstractExpression.SetExpression(
						this,
						URLPropertyDescriptor,
						foreign.URL,
						obj => MatchTree.ForeignToLocal(obj));
					// Same rebinding as for Label, applied to the URL expression.
					if (foreign.URL != null)
					{
						this.URL.Match = foreign.URL.Match;
						this.URL.Match.LocalObject = this.URL;
					}
				}
				if (Match.SkipProperty(FilenamePropertyMetadata, foreign?.Filename))
				{ skippedProperties.Add(FilenamePropertyMetadata); }
				else
				{
					ServiceStudio.Expressions.AbstractExpression.SetExpression(
						this,
						FilenamePropertyDescriptor,
						foreign.Filename,
						obj => MatchTree.ForeignToLocal(obj));
					// Same rebinding, applied to the Filename expression.
					if (foreign.Filename != null)
					{
						this.Filename.Match = foreign.Filename.Match;
						this.Filename.Match.LocalObject = this.Filename;
					}
				}
				if (Match.SkipProperty(EntityIdentifierPropertyMetadata, foreign?.EntityIdentifier))
				{ skippedProperties.Add(EntityIdentifierPropertyMetadata); }
				else
				{
					ServiceStudio.Expressions.AbstractExpression.SetExpression(
						this,
						EntityIdentifierPropertyDescriptor,
						foreign.EntityIdentifier,
						obj => MatchTree.ForeignToLocal(obj));
					// Same rebinding, applied to the EntityIdentifier expression.
					if (foreign.EntityIdentifier != null)
					{
						this.EntityIdentifier.Match = foreign.EntityIdentifier.Match;
						this.EntityIdentifier.Match.LocalObject = this.EntityIdentifier;
					}
				}
				if (Match.SkipProperty(WidthPropertyMetadata, foreign?.Width))
				{ skippedProperties.Add(WidthPropertyMetadata); }
				else
				{
					ServiceStudio.Expressions.AbstractExpression.SetExpression(
						this,
						WidthPropertyDescriptor,
						foreign.Width,
						obj => MatchTree.ForeignToLocal(obj));
					// Same rebinding, applied to the Width expression.
					if (foreign.Width != null)
					{
						this.Width.Match = foreign.Width.Match;
						this.Width.Match.LocalObject = this.Width;
					}
				}
				if (Match.SkipProperty(HeightPropertyMetadata, foreign?.Height))
				{ skippedProperties.Add(HeightPropertyMetadata); }
				else
				{
					ServiceStudio.Expressions.AbstractExpression.SetExpression(
						this,
						HeightPropertyDescriptor,
						foreign.Height,
						obj => MatchTree.ForeignToLocal(obj));
					// Same rebinding, applied to the Height expression.
					if (foreign.Height != null)
					{
						this.Height.Match = foreign.Height.Match;
						this.Height.Match.LocalObject = this.Height;
					}
				}
			}

			/// <summary>
			/// After the base visit, each non-null expression property is visited only if
			/// HasTranslationResources accepts it under its property name. A null or
			/// non-translatable expression is skipped.
			/// </summary>
			internal override void ApplyToTextResources(VisitTextResource action)
			{
				base.ApplyToTextResources(action);
				if (Label != null)
				{
					if (AbstractObjectKind.HasTranslationResources(
						this,
						TextResourceType.Property,
						nameof(Label),
						Label))
					{
						Label.ApplyToTextResources(action);
					}
				}
				if (URL != null)
				{
					if (AbstractObjectKind.HasTranslationResources(
						this,
						TextResourceType.Property,
						nameof(URL),
						URL))
					{
						URL.ApplyToTextResources(action);
					}
				}
				if (Filename != null)
				{
					if (AbstractObjectKind.HasTranslationResources(
						this,
						TextResourceType.Property,
						nameof(Filename),
						Filename))
					{
						Filename.ApplyToTextResources(action);
					}
				}
				if (EntityIdentifier != null)
				{
					if (AbstractObjectKind.HasTranslationResources(
						this,
						TextResourceType.Property,
						nameof(EntityIdentifier),
						EntityIdentifier))
					{
						EntityIdentifier.ApplyToTextResources(action);
					}
				}
				if (Width != null)
				{
					if (AbstractObjectKind.HasTranslationResources(
						this,
						TextResourceType.Property,
						nameof(Width),
						Width))
					{
						Width.ApplyToTextResources(action);
					}
				}
				if (Height != null)
				{
					if (AbstractObjectKind.HasTranslationResources(
						this,
						TextResourceType.Property,
						nameof(Height),
						Height))
					{
						Height.ApplyToTextResources(action);
					}
				}
			}

			/// <summary>
			/// An image with an empty name is kept out of scope, whatever the context or the
			/// property being edited.
			/// </summary>
			protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptors.PropertyDescriptor propertyInEdition)
			{
				return Name.IsEmpty();
			}

			/// <summary>
			/// Scope entries for this widget use the Image-specific entry type, which is bound to
			/// this instance.
			/// </summary>
			public sealed override Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context)
			{
				return new ImageScopeEntry(parent, context, this);
			}
			/// <summary>
			/// The top-level scope cache is an Image-specific cache tied to this widget.
			/// </summary>
			protected override Scope.ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new ImageScopeCache(this);
			}

			/// <summary>
			/// The order of steps matters. Layout caches are invalidated and EffectiveMarginLeft is
			/// recomputed before the base refresh runs. Preview generations are then bumped.
			/// Dangling references are resolved next, and coercion comes last so that it sees the
			/// resolved values.
			/// </summary>
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
			{
				// Only imported and merged objects have their layout cache properties invalidated
				// here.
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					InvalidateLayoutCacheProperties();
				}

				// Only a user edit of MarginLeft recomputes EffectiveMarginLeft from the grid
				// layout; for other reasons, the value is left as it was set.
				if (reason == RefreshReason.UserEdit && wasSet(MarginLeftPropertyMetadata))
				{
					EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
				}

				base.InnerRefreshState(reason, wasSet, additionalDataGetter);

				// Any of these ten properties being set bumps this widget's preview generation and
				// that of its referers. Name, Label, Filename, Cache, Attribute and
				// EntityIdentifier are not in the list.
				if (wasSet(ActualImagePropertyMetadata) ||
					wasSet(TypePropertyMetadata) ||
					wasSet(URLPropertyMetadata) ||
					wasSet(WidthPropertyMetadata) ||
					wasSet(HeightPropertyMetadata) ||
					wasSet(StylePropertyMetadata) ||
					wasSet(MarginLeftPropertyMetadata) ||
					wasSet(MarginTopPropertyMetadata) ||
					wasSet(EffectiveWidthPropertyMetadata) ||
					wasSet(EffectiveMarginLeftPropertyMetadata)
					)
				{
					IncreasePreviewGeneration(ContentObjectChangeType.Self);
					IncreaseReferersPreviewGeneration();
				}

				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					// Resolution runs only for a non-zombie object. If the current image is valid,
					// the previous value is dropped. If it is invalid or null, a lookup by the
					// previous value is tried: a hit replaces ActualImage and drops the previous
					// value, while a miss leaves ActualImage null and registers the named
					// reference with the owning ESpace.
					if (PreviousActualImageValue != null && !IsZombie)
					{
						if (ActualImage != null)
						{
							if (ActualImagePropertyDescriptor.IsValid(this, ActualImage))
							{
								PreviousActualImageValue = null;
							}
							else
							{
								ActualImage = ActualImagePropertyDescriptor.GetValueByPreviousValue(this, PreviousActualImageValue);
								if (ActualImage == null) { OwnerESpace.RegisterNamedReference(this, PreviousActualImageValue); }
								else { PreviousActualImageValue = null; }
							}
						}
						else
						{
							ActualImage = ActualImagePropertyDescriptor.GetValueByPreviousValue(this, PreviousActualImageValue);
							if (ActualImage == null) { OwnerESpace.RegisterNamedReference(this, PreviousActualImageValue); }
							else { PreviousActualImageValue = null; }
						}
					}
					// Same resolution as for ActualImage, applied to Attribute and
					// PreviousAttributeValue.
					if (PreviousAttributeValue != null && !IsZombie)
					{
						if (Attribute != null)
						{
							if (AttributePropertyDescriptor.IsValid(this, Attribute))
							{
								PreviousAttributeValue = null;
							}
							else
							{
								Attribute = AttributePropertyDescriptor.GetValueByPreviousValue(this, PreviousAttributeValue);
								if (Attribute == null) { OwnerESpace.RegisterNamedReference(this, PreviousAttributeValue); }
								else { PreviousAttributeValue = null; }
							}
						}
						else
						{
							Attribute = AttributePropertyDescriptor.GetValueByPreviousValue(this, PreviousAttributeValue);
							if (Attribute == null) { OwnerESpace.RegisterNamedReference(this, PreviousAttributeValue); }
							else { PreviousAttributeValue = null; }
						}
					}
				}

				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					ActualImagePropertyDescriptor.CoerceValueAndKeepPrevious(this);
					AttributePropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}
			}

			/// <summary>
			/// Naming is optional for an Image; an unnamed one is simply excluded from scope by
			/// InnerExcludeFromScope.
			/// </summary>
			bool Interfaces.IObjectWithWritableName.NameIsOptional => true;
			PropertyDescriptors.PropertyDescriptor Interfaces.IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

			/// <summary>
			/// The Image's own descriptors, with the ExtendedProperties child collection exposed
			/// through a wrapper descriptor at the end. The list is built on the first read and is
			/// reused by every instance.
			/// </summary>
			protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if (specificProperties == null)
					{
						specificProperties = new List<PropertyDescriptors.IPropertyDescriptor>
						{
							NamePropertyDescriptor,
							LabelPropertyDescriptor,
							ActualImagePropertyDescriptor,
							TypePropertyDescriptor,
							URLPropertyDescriptor,
							FilenamePropertyDescriptor,
							CachePropertyDescriptor,
							AttributePropertyDescriptor,
							EntityIdentifierPropertyDescriptor,
							WidthPropertyDescriptor,
							HeightPropertyDescriptor,
							MarginLeftPropertyDescriptor,
							MarginTopPropertyDescriptor,
							StylePropertyDescriptor,
							EffectiveWidthPropertyDescriptor,
							EffectiveMarginLeftPropertyDescriptor,
							new PropertyDescriptors.ChildrenWrapperPropertyDescriptor
							(CollectionIndex.ExtendedProperties
							, nameof(ExtendedProperties)
							)
						};
					}
					return specificProperties;
				}
			}

			protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// The lock on the Image type means concurrent first reads build the combined
					// list only once.
					lock (typeof(Image))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>();
						}

						if (propertyCollection == null)
						{
							propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							// The return value is not used, so any reordering takes effect on the
							// list passed in.
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}

			/// <summary>Returns the style property of this object</summary>
			/// <returns>the style property of the object. If the widget doesn't have a <code>style</code> property, a reference to a <code>BranchNode.NullStyleProperty</code> object is returned</returns>
			public override PropertyDescriptors.PropertyDescriptor GetStyleProperty()
			{
				// An Image always has a style property, so its own descriptor is returned
				// directly.
				return StylePropertyDescriptor;
			}

			/// <summary>
			/// On a name change, each AjaxRefresh referer whose WidgetOrWebBlock is this image gets
			/// its self-verify cache invalidated. Changes to any other metadata get only the base
			/// handling.
			/// </summary>
			protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
			{
				base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
				if (metadata == NamePropertyMetadata)
				{
					ReferersOfType<Nodes.AjaxRefresh>().Where(e => e.WidgetOrWebBlock == this).Apply(o => o.InvalidateSelfVerifyCache());
				}
			}

			/// <summary>
			/// A property the base marks read-only stays read-only; otherwise Type decides.
			/// Example: with Type GeneratedImage, ActualImage and the generated-image properties
			/// are editable and URL is read-only. With Type URL, ActualImage and the
			/// generated-image properties are read-only and only URL is editable among these.
			/// </summary>
			internal override bool PropertyIsReadOnly(PropertyDescriptors.PropertyDescriptor prop)
			{
				if (base.PropertyIsReadOnly(prop))
				{
					return true;
				}
				if (prop == ActualImagePropertyDescriptor)
				{
					return Type == ImageType.URL;
				}
				else if (prop == URLPropertyDescriptor)
				{
					return Type != ImageType.URL;
				}
				else if (prop.IsOneOf(FilenamePropertyDescriptor, CachePropertyDescriptor, AttributePropertyDescriptor, EntityIdentifierPropertyDescriptor))
				{
					return Type != ImageType.GeneratedImage;
				}
				return false;
			}
			/// <summary>
			/// After the base refresh, a change of Type resets the properties the new type does not
			/// use. Example: for URL, the generated-image properties are reset and URL is kept. For
			/// GeneratedImage, URL is cleared. For any other type, both groups are reset, with
			/// Cache going back to its default.
			/// </summary>
			internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
			{
				base.RefreshState(reason, wasSet, additionalDataGetter);
				if (wasSet(TypePropertyMetadata))
				{
					if (Type != ImageType.URL)
					{
						// non-URL images shouldn't have the URL property set
						SetURL((string)null);
					}
					if (Type != ImageType.GeneratedImage)
					{
						// non-generated images shouldn't have the properties for generated images set
						SetFilename((string)null);
						Cache = CacheDefaultValue;
						Attribute = null;
						SetEntityIdentifier((string)null);
					}
				}

			}
			#region IGridChildWidget implementation

			/// <summary>
			/// Every access to the grid Width throws InvalidOperationException;
			/// SupportedGridDimensions below lists only MarginLeft and MarginTop.
			/// </summary>
			string Interfaces.IGridChildWidget.Width
			{
				get => throw new InvalidOperationException();
				set => throw new InvalidOperationException();
			}

			string Interfaces.IGridChildWidget.WidthDefaultValue => throw new InvalidOperationException();

			Interfaces.Dimension Interfaces.IGridChildWidget.SupportedGridDimensions => Interfaces.Dimension.MarginLeft | Interfaces.Dimension.MarginTop;

			#endregion

			#region PluginAPI.Model.UI.Legacy.IImage implementation

			/// <summary>
			/// Values are converted in both directions between plugin and model image types by
			/// PluginExtensions.
			/// </summary>
			PluginAPI.Model.UI.Legacy.ImageType PluginAPI.Model.UI.Legacy.IImage.Type { get => PluginExtensions.AsPlugInImageType(Type); set => Type = PluginExtensions.AsImageType(value); }
			/// <summary>
			/// A value that is not an AbstractEntityAttribute, including null, is ignored, so this
			/// setter cannot clear Attribute.
			/// </summary>
			PluginAPI.Model.IStructureField PluginAPI.Model.UI.Legacy.IImage.Field { get => Attribute; set { if (value is AbstractEntityAttribute a) { Attribute = a; } } }
			/// <summary>
			/// Goes through SetEntityIdentifier, as the Type-change reset in RefreshState also
			/// does.
			/// </summary>
			void PluginAPI.Model.UI.Legacy.IImage.SetStructureIdentifier(string value)
			{
				SetEntityIdentifier(value);
			}

			#endregion
			/// <summary>
			/// The lookup is delegated to the shared ModelExtensions helper, with this widget
			/// passed in.
			/// </summary>
			public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues() { return ModelExtensions.InnerGetBasicExtendedPropertiesPredefinedValues(this); }
			/// <summary>
			/// Every Image reports the same singleton kind instance.
			/// </summary>
			PluginAPI.Model.UI.IBuiltinWidgetKind PluginAPI.Model.UI.IBuiltinWidget.Kind => AbstractTopLevelWidgetKind<Kind>.Instance;
		}

	}
}
