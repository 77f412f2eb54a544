/*
 * Reads, writes and merges a Pointer node's properties, and gives the node its scope entries and
 * its property descriptor lists. Loading and saving visit the seven expression properties in one
 * fixed order, Target through PropertyValue. Merging copies values from the foreign Pointer held
 * in Match.ForeignObject in two passes: MergeRegularProperties handles Location, ShowAt and
 * HideAt, and MergeExpressionsAndSQLExpressions handles the expressions and remaps their
 * references to local objects. Each pass adds the properties the match says to skip to a shared
 * set. CallEventsForMergedProperties then raises an update for every property its predicate
 * reports as set. The descriptor lists are static, so every Pointer instance shares them.
 */
using BridaNia.MetaModel;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using System;
using System.Collections.Generic;
using System.Reflection;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
	public static partial class ScriptNodes
	{
		public sealed partial class Pointer : AbstractPointer
		{
			/// <summary>
			/// Built on the first read of SpecificPropertyCollection and kept for the life of the
			/// process; it holds ten descriptors.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			/// <summary>
			/// Holds only the Label descriptor; it is created under the type lock inside
			/// PropertyCollection.
			/// </summary>
			private static List<IPropertyDescriptor> inheritedProperties;
			/// <summary>
			/// Inherited descriptors followed by specific ones, reordered once by
			/// CustomizePropertiesOrder and then reused.
			/// </summary>
			private static List<IPropertyDescriptor> propertyCollection;
			/// <summary>
			/// Location, ShowAt and HideAt are not read here; only the seven expression properties
			/// are loaded as child elements.
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				// Base children load first, so inherited state exists before this node's
				// expressions are attached.
				base.InnerLoadChildren(loader);

				// For each property, the loader first decides whether the expression is stored as
				// an element; only then is the child read into that descriptor's collection index.
				if (loader.LoadExpressionOrSQLExpressionAsElement(TargetPropertyMetadata))
				{
					loader.LoadChildren(this, TargetPropertyDescriptor.CollectionIndex);
				}
				if (loader.LoadExpressionOrSQLExpressionAsElement(TextPositionPropertyMetadata))
				{
					loader.LoadChildren(this, TextPositionPropertyDescriptor.CollectionIndex);
				}
				if (loader.LoadExpressionOrSQLExpressionAsElement(FolderNamePropertyMetadata))
				{
					loader.LoadChildren(this, FolderNamePropertyDescriptor.CollectionIndex);
				}
				if (loader.LoadExpressionOrSQLExpressionAsElement(TargetXPropertyMetadata))
				{
					loader.LoadChildren(this, TargetXPropertyDescriptor.CollectionIndex);
				}
				if (loader.LoadExpressionOrSQLExpressionAsElement(TargetYPropertyMetadata))
				{
					loader.LoadChildren(this, TargetYPropertyDescriptor.CollectionIndex);
				}
				if (loader.LoadExpressionOrSQLExpressionAsElement(CustomObjectKindNamePropertyMetadata))
				{
					loader.LoadChildren(this, CustomObjectKindNamePropertyDescriptor.CollectionIndex);
				}
				if (loader.LoadExpressionOrSQLExpressionAsElement(PropertyValuePropertyMetadata))
				{
					loader.LoadChildren(this, PropertyValuePropertyDescriptor.CollectionIndex);
				}
			}


			/// <summary>
			/// Mirrors InnerLoadChildren in the same order; a property is written only when it is
			/// stored as an element and ShouldSave agrees, so an omitted value produces no element.
			/// </summary>
			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);

				if (saver.SaveExpressionOrSQLExpressionAsElement(TargetPropertyMetadata) &&
					saver.ShouldSave(this, TargetPropertyMetadata))
				{
					saver.SaveChild(TargetPropertyMetadata, TargetPropertyDescriptor.CollectionIndex, Target);
				}

				if (saver.SaveExpressionOrSQLExpressionAsElement(TextPositionPropertyMetadata) &&
					saver.ShouldSave(this, TextPositionPropertyMetadata))
				{
					saver.SaveChild(TextPositionPropertyMetadata, TextPositionPropertyDescriptor.CollectionIndex, TextPosition);
				}

				if (saver.SaveExpressionOrSQLExpressionAsElement(FolderNamePropertyMetadata) &&
					saver.ShouldSave(this, FolderNamePropertyMetadata))
				{
					saver.SaveChild(FolderNamePropertyMetadata, FolderNamePropertyDescriptor.CollectionIndex, FolderName);
				}

				if (saver.SaveExpressionOrSQLExpressionAsElement(TargetXPropertyMetadata) &&
					saver.ShouldSave(this, TargetXPropertyMetadata))
				{
					saver.SaveChild(TargetXPropertyMetadata, TargetXPropertyDescriptor.CollectionIndex, TargetX);
				}

				if (saver.SaveExpressionOrSQLExpressionAsElement(TargetYPropertyMetadata) &&
					saver.ShouldSave(this, TargetYPropertyMetadata))
				{
					saver.SaveChild(TargetYPropertyMetadata, TargetYPropertyDescriptor.CollectionIndex, TargetY);
				}

				if (saver.SaveExpressionOrSQLExpressionAsElement(CustomObjectKindNamePropertyMetadata) &&
					saver.ShouldSave(this, CustomObjectKindNamePropertyMetadata))
				{
					saver.SaveChild(CustomObjectKindNamePropertyMetadata, CustomObjectKindNamePropertyDescriptor.CollectionIndex, CustomObjectKindName);
				}

				if (saver.SaveExpressionOrSQLExpressionAsElement(PropertyValuePropertyMetadata) &&
					saver.ShouldSave(this, PropertyValuePropertyMetadata))
				{
					saver.SaveChild(PropertyValuePropertyMetadata, PropertyValuePropertyDescriptor.CollectionIndex, PropertyValue);
				}
			}


			/// <summary>
			/// Ten properties are checked here, the seven expressions plus Location, ShowAt and
			/// HideAt, so every property either merge pass can set gets its update event.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				// Base events are raised first, so listeners see inherited properties updated
				// before this node's own ones.
				base.CallEventsForMergedProperties(wasSet);

				if (wasSet(TargetPropertyMetadata))
				{
					OnPropertyUpdate(TargetPropertyMetadata);
				}

				if (wasSet(LocationPropertyMetadata))
				{
					OnPropertyUpdate(LocationPropertyMetadata);
				}

				if (wasSet(TextPositionPropertyMetadata))
				{
					OnPropertyUpdate(TextPositionPropertyMetadata);
				}

				if (wasSet(FolderNamePropertyMetadata))
				{
					OnPropertyUpdate(FolderNamePropertyMetadata);
				}

				if (wasSet(TargetXPropertyMetadata))
				{
					OnPropertyUpdate(TargetXPropertyMetadata);
				}

				if (wasSet(TargetYPropertyMetadata))
				{
					OnPropertyUpdate(TargetYPropertyMetadata);
				}

				if (wasSet(CustomObjectKindNamePropertyMetadata))
				{
					OnPropertyUpdate(CustomObjectKindNamePropertyMetadata);
				}

				if (wasSet(PropertyValuePropertyMetadata))
				{
					OnPropertyUpdate(PropertyValuePropertyMetadata);
				}

				if (wasSet(ShowAtPropertyMetadata))
				{
					OnPropertyUpdate(ShowAtPropertyMetadata);
				}

				if (wasSet(HideAtPropertyMetadata))
				{
					OnPropertyUpdate(HideAtPropertyMetadata);
				}
			}


			/// <summary>
			/// Values are applied with SetReason.Merge; a skipped property keeps its local value,
			/// and its metadata goes into the set for the caller.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);

				// The cast assumes the matched foreign object is a Pointer; any other type throws
				// InvalidCastException.
				Pointer myClone = (Pointer)Match.ForeignObject;

				if (Match.SkipProperty(LocationPropertyMetadata))
				{
					skippedProperties.Add(LocationPropertyMetadata);
				}
				else
				{
					SetLocation(myClone.Location, SetReason.Merge);
				}

				if (Match.SkipProperty(ShowAtPropertyMetadata))
				{
					skippedProperties.Add(ShowAtPropertyMetadata);
				}
				else
				{
					SetShowAt(myClone.ShowAt, SetReason.Merge);
				}

				if (Match.SkipProperty(HideAtPropertyMetadata))
				{
					skippedProperties.Add(HideAtPropertyMetadata);
				}
				else
				{
					SetHideAt(myClone.HideAt, SetReason.Merge);
				}
			}


			/// <summary>
			/// Each expression is handled by the same steps: a skip check that also sees the
			/// foreign value, a copy that remaps references, and then moving the match onto the
			/// local expression.
			/// </summary>
			internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeExpressionsAndSQLExpressions(skippedProperties);

				Pointer myClone = (Pointer)Match.ForeignObject;
				if (Match.SkipProperty(TargetPropertyMetadata, myClone?.Target))
				{
					skippedProperties.Add(TargetPropertyMetadata);
				}
				else
				{
					// The lambda lets SetExpression translate every object the foreign expression
					// refers to into its local counterpart through MatchTree.
					AbstractExpression.SetExpression(this, TargetPropertyDescriptor, myClone.Target, (obj) => MatchTree.ForeignToLocal(obj));

					// When the foreign value is null, the local property is set from null and no
					// match is moved.
					if (myClone.Target != null)
					{
						// The local expression takes over the foreign expression's Match, and the
						// match is pointed back at it so that the match tree refers to the local
						// copy.
						Target.Match =  myClone.Target.Match;
						Target.Match.LocalObject = Target;
					}
				}

				if (Match.SkipProperty(TextPositionPropertyMetadata, myClone?.TextPosition))
				{
					skippedProperties.Add(TextPositionPropertyMetadata);
				}
				else
				{
					AbstractExpression.SetExpression(this, TextPositionPropertyDescriptor, myClone.TextPosition, (obj) => MatchTree.ForeignToLocal(obj));

					if (myClone.TextPosition != null)
					{
						TextPosition.Match =  myClone.TextPosition.Match;
						TextPosition.Match.LocalObject = TextPosition;
					}
				}

				if (Match.SkipProperty(FolderNamePropertyMetadata, myClone?.FolderName))
				{
					skippedProperties.Add(FolderNamePropertyMetadata);
				}
				else
				{
					AbstractExpression.SetExpression(this, FolderNamePropertyDescriptor, myClone.FolderName, (obj) => MatchTree.ForeignToLocal(obj));

					if (myClone.FolderName != null)
					{
						FolderName.Match =  myClone.FolderName.Match;
						FolderName.Match.LocalObject = FolderName;
					}
				}

				if (Match.SkipProperty(TargetXPropertyMetadata, myClone?.TargetX))
				{
					skippedProperties.Add(TargetXPropertyMetadata);
				}
				else
				{
					AbstractExpression.SetExpression(this, TargetXPropertyDescriptor, myClone.TargetX, (obj) => MatchTree.ForeignToLocal(obj));

					if (myClone.TargetX != null)
					{
						TargetX.Match =  myClone.TargetX.Match;
						TargetX.Match.LocalObject = TargetX;
					}
				}

				if (Match.SkipProperty(TargetYPropertyMetadata, myClone?.TargetY))
				{
					skippedProperties.Add(TargetYPropertyMetadata);
				}
				else
				{
					AbstractExpression.SetExpression(this, TargetYPropertyDescriptor, myClone.TargetY, (obj) => MatchTree.ForeignToLocal(obj));

					if (myClone.TargetY != null)
					{
						TargetY.Match =  myClone.TargetY.Match;
						TargetY.Match.LocalObject = TargetY;
					}
				}

				if (Match.SkipProperty(CustomObjectKindNamePropertyMetadata, myClone?.CustomObjectKindName))
				{
					skippedProperties.Add(CustomObjectKindNamePropertyMetadata);
				}
				else
				{
					AbstractExpression.SetExpression(this, CustomObjectKindNamePropertyDescriptor, myClone.CustomObjectKindName, (obj) => MatchTree.ForeignToLocal(obj));

					if (myClone.CustomObjectKindName != null)
					{
						CustomObjectKindName.Match =  myClone.CustomObjectKindName.Match;
						CustomObjectKindName.Match.LocalObject = CustomObjectKindName;
					}
				}

				if (Match.SkipProperty(PropertyValuePropertyMetadata, myClone?.PropertyValue))
				{
					skippedProperties.Add(PropertyValuePropertyMetadata);
				}
				else
				{
					AbstractExpression.SetExpression(this, PropertyValuePropertyDescriptor, myClone.PropertyValue, (obj) => MatchTree.ForeignToLocal(obj));

					if (myClone.PropertyValue != null)
					{
						PropertyValue.Match =  myClone.PropertyValue.Match;
						PropertyValue.Match.LocalObject = PropertyValue;
					}
				}
			}


			/// <summary>
			/// Each non-null expression is visited only when HasTranslationResources confirms that
			/// the named property carries translatable text.
			/// </summary>
			internal override void ApplyToTextResources(VisitTextResource action)
			{
				base.ApplyToTextResources(action);

				// The literal property names passed here have to match the real property names for
				// the translation check to find them.
				if (Target != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Target", Target))
				{
					Target.ApplyToTextResources(action);
				}

				if (TextPosition != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "TextPosition", TextPosition))
				{
					TextPosition.ApplyToTextResources(action);
				}

				if (FolderName != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "FolderName", FolderName))
				{
					FolderName.ApplyToTextResources(action);
				}

				if (TargetX != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "TargetX", TargetX))
				{
					TargetX.ApplyToTextResources(action);
				}

				if (TargetY != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "TargetY", TargetY))
				{
					TargetY.ApplyToTextResources(action);
				}

				if (CustomObjectKindName != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "CustomObjectKindName", CustomObjectKindName))
				{
					CustomObjectKindName.ApplyToTextResources(action);
				}

				if (PropertyValue != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "PropertyValue", PropertyValue))
				{
					PropertyValue.ApplyToTextResources(action);
				}
			}

#region Scope stuff

			/// <summary>
			/// Each call creates a new PointerScopeEntry, placing this node under the given parent
			/// and context.
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new PointerScopeEntry(parent, context, this);
			}


			/// <summary>
			/// Supplies a PointerScopeCache bound to this node for its top-level scope entries.
			/// </summary>
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new PointerScopeCache(this);
			}
#endregion
			/// <summary>
			/// The order is Target, Location, TextPosition, FolderName, TargetX, TargetY,
			/// CustomObjectKindName, PropertyValue, ShowAt, HideAt.
			/// </summary>
			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if (specificProperties == null)
					{
						specificProperties = new List<IPropertyDescriptor>() {
TargetPropertyDescriptor,LocationPropertyDescriptor,TextPositionPropertyDescriptor,FolderNamePropertyDescriptor,TargetXPropertyDescriptor,TargetYPropertyDescriptor,CustomObjectKindNamePropertyDescriptor,PropertyValuePropertyDescriptor,ShowAtPropertyDescriptor,HideAtPropertyDescriptor,};
					}

					return specificProperties;
				}
			}


			/// <summary>
			/// The lock on the Pointer type makes concurrent first reads build the shared lists
			/// only once; later reads still take the lock and then return the cached list.
			/// </summary>
			protected override List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					lock (typeof(Pointer))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new List<IPropertyDescriptor>() {
								LabelPropertyDescriptor,};
						}

						if(propertyCollection == null)
						{
							propertyCollection = new List<IPropertyDescriptor>();

							propertyCollection.AddRange(inheritedProperties);
							// Label comes first, followed by the ten specific descriptors, before
							// CustomizePropertiesOrder is applied.
							propertyCollection.AddRange(SpecificPropertyCollection);

							CustomizePropertiesOrder(propertyCollection);
						}

						return propertyCollection;
					}
				}
			}
		}
	}
}
