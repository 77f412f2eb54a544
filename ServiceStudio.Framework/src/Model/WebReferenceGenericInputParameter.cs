/*
 * Extends a web-reference input parameter with the service's original name, namespace, description
 * and default value, its occurrence bounds, a nillable flag, a default-value behavior, a test
 * value and metadata, and connects these to the model's save, load, merge, refresh, scope and
 * verification steps. Saving is split between attributes and child elements: TestValue and
 * OriginalDefaultValue go to attributes or to children depending on
 * SaveExpressionOrSQLExpressionAsElement, and loading reads them back under the same test. Merging
 * runs as regular properties, then expressions, and each property either takes the foreign
 * object's value with SetReason.Merge or is added to the skipped set.
 * CallEventsForMergedProperties then raises update events for what was set. Property descriptor
 * lists are static and built lazily, so every instance shares them.
 */
using BridaNia.Internal.Db;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using ServiceStudio.ModelFeatures;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
	public static partial class Variables
	{
		public sealed partial class WebReferenceGenericInputParameter : AbstractGenericInputParameter, IObjectWithDescription
		{
			/// <summary>
			/// Cached list of this type's own descriptors, filled on first read of
			/// SpecificPropertyCollection and shared by all instances.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			/// <summary>
			/// Inherited descriptors followed by specific ones, after CustomizePropertiesOrder;
			/// built once under the type lock in PropertyCollection.
			/// </summary>
			private static List<IPropertyDescriptor> propertyCollection;
			/// <summary>
			/// Base attributes are written first, then each own field only when the serializer's
			/// ShouldSave accepts it for this object.
			/// </summary>
			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				if(saver.ShouldSave(this, OriginalDescriptionPropertyMetadata))
				{
					saver.AddAttribute(OriginalDescriptionPropertyMetadata, _originalDescription);
				}
				if(saver.ShouldSave(this, OriginalNamePropertyMetadata))
				{
					saver.AddAttribute(OriginalNamePropertyMetadata, _originalName);
				}
				if(saver.ShouldSave(this, DefaultValueBehaviorPropertyMetadata))
				{
					saver.AddAttribute(DefaultValueBehaviorPropertyMetadata, _defaultValueBehavior);
				}
				if(saver.ShouldSave(this, MinOccursPropertyMetadata))
				{
					saver.AddAttribute(MinOccursPropertyMetadata, _minOccurs);
				}
				if(saver.ShouldSave(this, MaxOccursPropertyMetadata))
				{
					saver.AddAttribute(MaxOccursPropertyMetadata, _maxOccurs);
				}
				if(saver.ShouldSave(this, NillablePropertyMetadata))
				{
					saver.AddAttribute(NillablePropertyMetadata, _nillable);
				}
				if(saver.ShouldSave(this, OriginalNameSpacePropertyMetadata))
				{
					saver.AddAttribute(OriginalNameSpacePropertyMetadata, _originalNameSpace);
				}
				// Written as an attribute only when expressions are not saved as elements;
				// SaveChildren checks the opposite condition, so the value is not written both
				// ways for the same serializer.
				if(!saver.SaveExpressionOrSQLExpressionAsElement(TestValuePropertyMetadata) && saver.ShouldSave(this, TestValuePropertyMetadata))
				{
					saver.AddAttribute(TestValuePropertyMetadata, _testValue);
				}
				if(!saver.SaveExpressionOrSQLExpressionAsElement(OriginalDefaultValuePropertyMetadata) && saver.ShouldSave(this, OriginalDefaultValuePropertyMetadata))
				{
					saver.AddAttribute(OriginalDefaultValuePropertyMetadata, _originalDefaultValue);
				}
			}
			/// <summary>
			/// Reads back what SaveChildren writes: the two expressions only when the loader treats
			/// them as elements, then the TestAttributeValues and Metadata collections when
			/// ShouldLoad allows.
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				if(loader.LoadExpressionOrSQLExpressionAsElement(TestValuePropertyMetadata))
				{
					loader.LoadChildren(this, TestValuePropertyDescriptor.CollectionIndex);
				}
				if(loader.LoadExpressionOrSQLExpressionAsElement(OriginalDefaultValuePropertyMetadata))
				{
					loader.LoadChildren(this, OriginalDefaultValuePropertyDescriptor.CollectionIndex);
				}
				if(loader.ShouldLoad(TestAttributeValuesCollectionMetadata))
				{
					loader.LoadChildren(this, CollectionIndex.TestAttributeValues);
				}
				if(loader.ShouldLoad(MetadataCollectionMetadata))
				{
					loader.LoadChildren(this, CollectionIndex.Metadata);
				}
			}
			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				if(saver.SaveExpressionOrSQLExpressionAsElement(TestValuePropertyMetadata) && saver.ShouldSave(this, TestValuePropertyMetadata))
				{
					saver.SaveChild(TestValuePropertyMetadata, TestValuePropertyDescriptor.CollectionIndex, TestValue);
				}
				if(saver.SaveExpressionOrSQLExpressionAsElement(OriginalDefaultValuePropertyMetadata) && saver.ShouldSave(this, OriginalDefaultValuePropertyMetadata))
				{
					saver.SaveChild(OriginalDefaultValuePropertyMetadata, OriginalDefaultValuePropertyDescriptor.CollectionIndex, OriginalDefaultValue);
				}
				if(saver.ShouldSave(this, TestAttributeValuesCollectionMetadata))
				{
					// Children are sorted by Key so the saved order does not depend on the
					// collection's current order, and the count is passed along with the sorted
					// sequence.
					saver.SaveChildren(this, TestAttributeValuesCollectionMetadata, from o in TestAttributeValues
										 orderby o.Key
										 select o, TestAttributeValues.Count);
				}
				if(saver.ShouldSave(this, MetadataCollectionMetadata))
				{
					saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
				}
			}
			/// <summary>
			/// Runs after a merge; wasSet reports which properties the merge changed, and only
			/// those get an OnPropertyUpdate call, after the base class has raised its own.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				if(wasSet(OriginalDescriptionPropertyMetadata))
				{
					OnPropertyUpdate(OriginalDescriptionPropertyMetadata);
				}
				if(wasSet(TestValuePropertyMetadata))
				{
					OnPropertyUpdate(TestValuePropertyMetadata);
				}
				if(wasSet(OriginalNamePropertyMetadata))
				{
					OnPropertyUpdate(OriginalNamePropertyMetadata);
				}
				if(wasSet(DefaultValueBehaviorPropertyMetadata))
				{
					OnPropertyUpdate(DefaultValueBehaviorPropertyMetadata);
				}
				if(wasSet(OriginalDefaultValuePropertyMetadata))
				{
					OnPropertyUpdate(OriginalDefaultValuePropertyMetadata);
				}
				if(wasSet(MinOccursPropertyMetadata))
				{
					OnPropertyUpdate(MinOccursPropertyMetadata);
				}
				if(wasSet(MaxOccursPropertyMetadata))
				{
					OnPropertyUpdate(MaxOccursPropertyMetadata);
				}
				if(wasSet(NillablePropertyMetadata))
				{
					OnPropertyUpdate(NillablePropertyMetadata);
				}
				if(wasSet(OriginalNameSpacePropertyMetadata))
				{
					OnPropertyUpdate(OriginalNameSpacePropertyMetadata);
				}
			}
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);
				// The cast requires the matched foreign object to be of this same type; anything
				// else throws InvalidCastException.
				WebReferenceGenericInputParameter foreignWebReferenceInputParameter = (WebReferenceGenericInputParameter)Match.ForeignObject;
				// A property the match says to skip keeps its local value and is collected in
				// skippedProperties; otherwise the foreign value is applied through the setter
				// with SetReason.Merge.
				if(Match.SkipProperty(OriginalDescriptionPropertyMetadata))
				{
					skippedProperties.Add(OriginalDescriptionPropertyMetadata);
				}
				else
				{
					SetOriginalDescription(foreignWebReferenceInputParameter.OriginalDescription, SetReason.Merge);
				}
				if(Match.SkipProperty(OriginalNamePropertyMetadata))
				{
					skippedProperties.Add(OriginalNamePropertyMetadata);
				}
				else
				{
					SetOriginalName(foreignWebReferenceInputParameter.OriginalName, SetReason.Merge);
				}
				if(Match.SkipProperty(DefaultValueBehaviorPropertyMetadata))
				{
					skippedProperties.Add(DefaultValueBehaviorPropertyMetadata);
				}
				else
				{
					SetDefaultValueBehavior(foreignWebReferenceInputParameter.DefaultValueBehavior, SetReason.Merge);
				}
				if(Match.SkipProperty(MinOccursPropertyMetadata))
				{
					skippedProperties.Add(MinOccursPropertyMetadata);
				}
				else
				{
					SetMinOccurs(foreignWebReferenceInputParameter.MinOccurs, SetReason.Merge);
				}
				if(Match.SkipProperty(MaxOccursPropertyMetadata))
				{
					skippedProperties.Add(MaxOccursPropertyMetadata);
				}
				else
				{
					SetMaxOccurs(foreignWebReferenceInputParameter.MaxOccurs, SetReason.Merge);
				}
				if(Match.SkipProperty(NillablePropertyMetadata))
				{
					skippedProperties.Add(NillablePropertyMetadata);
				}
				else
				{
					SetNillable(foreignWebReferenceInputParameter.Nillable, SetReason.Merge);
				}
				if(Match.SkipProperty(OriginalNameSpacePropertyMetadata))
				{
					skippedProperties.Add(OriginalNameSpacePropertyMetadata);
				}
				else
				{
					SetOriginalNameSpace(foreignWebReferenceInputParameter.OriginalNameSpace, SetReason.Merge);
				}
			}
			internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeExpressionsAndSQLExpressions(skippedProperties);
				WebReferenceGenericInputParameter foreignWebReferenceInputParameter = (WebReferenceGenericInputParameter)Match.ForeignObject;
				// Unlike the regular properties, the foreign expression itself is passed to
				// SkipProperty so the decision can depend on it.
				if(Match.SkipProperty(TestValuePropertyMetadata, foreignWebReferenceInputParameter?.TestValue))
				{
					skippedProperties.Add(TestValuePropertyMetadata);
				}
				else
				{
					// Copies the foreign expression into this object, mapping every foreign object
					// it refers to onto its local counterpart through MatchTree.ForeignToLocal.
					ServiceStudio.Expressions.AbstractExpression.SetExpression(this, TestValuePropertyDescriptor, foreignWebReferenceInputParameter.TestValue, obj => MatchTree.ForeignToLocal(obj));
					if(foreignWebReferenceInputParameter.TestValue != null)
					{
						// The new local expression takes over the foreign expression's Match, and
						// that match is pointed back at it, so later merge work on the expression
						// finds the local copy; with a null foreign value there is nothing to
						// link.
						TestValue.Match = foreignWebReferenceInputParameter.TestValue.Match;
						TestValue.Match.LocalObject = TestValue;
					}
				}
				if(Match.SkipProperty(OriginalDefaultValuePropertyMetadata, foreignWebReferenceInputParameter?.OriginalDefaultValue))
				{
					skippedProperties.Add(OriginalDefaultValuePropertyMetadata);
				}
				else
				{
					ServiceStudio.Expressions.AbstractExpression.SetExpression(this, OriginalDefaultValuePropertyDescriptor, foreignWebReferenceInputParameter.OriginalDefaultValue, obj => MatchTree.ForeignToLocal(obj));
					if(foreignWebReferenceInputParameter.OriginalDefaultValue != null)
					{
						OriginalDefaultValue.Match = foreignWebReferenceInputParameter.OriginalDefaultValue.Match;
						OriginalDefaultValue.Match.LocalObject = OriginalDefaultValue;
					}
				}
			}
			/// <summary>
			/// Only OriginalDefaultValue contributes text resources here, and only when it exists
			/// and HasTranslationResources reports that it has some.
			/// </summary>
			internal override void ApplyToTextResources(VisitTextResource action)
			{
				base.ApplyToTextResources(action);
				if(OriginalDefaultValue != null)
				{
					if(AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, nameof(OriginalDefaultValue), OriginalDefaultValue))
					{
						OriginalDefaultValue.ApplyToTextResources(action);
					}
				}
			}
			/// <summary>
			/// The variable's type is the parameter's Type, and VariableTypePropertyMetadata below
			/// points at the same property.
			/// </summary>
			public sealed override AbstractType VariableType
			{
				get
				{
					return this.Type;
				}
			}
			public sealed override PropertyMetadata VariableTypePropertyMetadata
			{
				get
				{
					return AbstractGenericInputParameter.TypePropertyMetadata;
				}
			}
			/// <summary>
			/// Never excluded from scope, whatever the context or the property being edited.
			/// </summary>
			protected sealed override bool InnerExcludeFromScope(AbstractObject context, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyInEdition)
			{
				return false;
			}
			public sealed override Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context)
			{
				return new WebReferenceGenericInputParameterScopeEntry(parent, context, this);
			}
			protected override Scope.ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new WebReferenceGenericInputParameterScopeCache(this);
			}
			/// <summary>
			/// When Type changed and the parent is testable, test attribute values are refreshed
			/// before the base refresh runs, so the base refresh sees the updated values.
			/// </summary>
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				if(wasSet(AbstractGenericInputParameter.TypePropertyMetadata) && GetParent() is ITestableObject)
				{
					this.RefreshTestAttributeValues();
				}
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
			}
			PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
			{
				get
				{
					return GetDescriptionPropertyMetadata();
				}
			}
			/// <summary>
			/// Joins both descriptions: with OriginalDescription "A" and Description "B" the result
			/// is "A", a newline, then "B". If either is empty the other is returned alone, and if
			/// both are empty Description is returned.
			/// </summary>
			string IObjectWithDescription.CompleteDescription
			{
				get
				{
					if(StringUtils.IsEmpty(OriginalDescription))
						return Description;
					if(StringUtils.IsEmpty(Description))
						return OriginalDescription;
					return OriginalDescription + Environment.NewLine + Description;
				}
			}
			/// <summary>
			/// The order of this list is the order in which the properties are listed, before
			/// CustomizePropertiesOrder adjusts it.
			/// </summary>
			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					// No lock of its own; when reached through PropertyCollection it runs under
					// that getter's type lock.
					if(specificProperties == null)
					{
						specificProperties = new List<IPropertyDescriptor>
						{
							TestValuePropertyDescriptor,
							OriginalNamePropertyDescriptor,
							AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor,
							DefaultValueBehaviorPropertyDescriptor,
							OriginalDescriptionPropertyDescriptor,
							OriginalDefaultValuePropertyDescriptor,
							MinOccursPropertyDescriptor,
							MaxOccursPropertyDescriptor,
							NillablePropertyDescriptor,
							OriginalNameSpacePropertyDescriptor,
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.TestAttributeValues, "TestAttributeValues"),
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"),
						};
					}
					return specificProperties;
				}
			}
			protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// Locking on the type object serializes the one-time construction of the
					// shared static lists across threads.
					lock(typeof(WebReferenceGenericInputParameter))
					{
						if(inheritedProperties == null)
						{
							inheritedProperties = new List<IPropertyDescriptor>
							{
								NamePropertyDescriptor,
								DescriptionPropertyDescriptor,
								AbstractGenericInputParameter.TypePropertyDescriptor,
								AbstractInputParameter.IsMandatoryPropertyDescriptor,
							};
						}
						// Built only once, so a change to either source list after the first call
						// is not reflected.
						if(propertyCollection == null)
						{
							propertyCollection = new List<IPropertyDescriptor>();
							//order is important: first add properties in inherited collection
							propertyCollection.AddRange(inheritedProperties);
							//after, add properties in specific collection
							propertyCollection.AddRange(SpecificPropertyCollection);
							// Places OriginalNameSpace ahead of OriginalName in the final list.
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}
			/// <summary>
			/// Any SyntheticInputParameter referring to this object through ConcreteInputParameter
			/// depends on its compilation interface, so its hash of that kind is invalidated too.
			/// </summary>
			protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
			{
				base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
				this.ReferersOfType<SyntheticInputParameter>().Where(e => e.ConcreteInputParameter == this).Apply(o =>
				{
					o.InvalidateHashes(HashType.CompilationInterface);
				});
			}
			protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
			{
				base.InnerAddModelFeaturesUsages(addUsage);
				// Reports the ElementsMetadata feature when at least one Metadata child has a kind
				// whose model feature is missing or different from ElementsMetadata; the null
				// descriptor means the usage is not tied to a property.
				if(Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
				{
					addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
				}
			}
			/// <summary>
			/// Moves DefaultValue into the "Advanced" group; all other properties keep the base
			/// grouping.
			/// </summary>
			internal override string GetPropertyGroupOverride(PropertyDescriptor prop)
			{
				if(prop == AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor)
				{
					return "Advanced";
				}
				return base.GetPropertyGroupOverride(prop);
			}
			/// <summary>
			/// DefaultValue is always read-only for record and record-list types. Otherwise
			/// DefaultValue and DefaultValueBehavior are editable only when MinOccurs is "0" or
			/// Nillable is true: MinOccurs "1" with Nillable false gives read-only, and MinOccurs
			/// "0" gives editable. MinOccurs is compared as a string, so only the exact text "0"
			/// counts.
			/// </summary>
			internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
			{
				if(prop == AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor)
				{
					if(Type is IRecordType || Type is IRecordListType)
					{
						return true;
					}
				}

				if(prop == DefaultValueBehaviorPropertyDescriptor || prop == AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor)
				{
					return MinOccurs != "0" && !Nillable;
				}
				return base.PropertyIsReadOnly(prop);
			}
			/// <summary>
			/// Arguments referring to this parameter cache their own verification, so a
			/// DefaultValueBehavior change clears that cache and they verify again against the new
			/// behavior.
			/// </summary>
			internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				base.RefreshState(reason, wasSet, additionalDataGetter);
				if(wasSet(DefaultValueBehaviorPropertyMetadata))
				{
					this.ReferersOfType<Argument>().Apply(arg => arg.InvalidateSelfVerifyCache());
				}
			}
			/// <summary>
			/// The Nillable behavior requires the Nillable flag, and OmitAndSuppressFaultIfNeeded
			/// requires MinOccurs "0"; each message carries the behavior's display name, the
			/// conflicting property's display name and its current value. Other behaviors are not
			/// checked here.
			/// </summary>
			internal override void InnerVerify(Action<VerifyMessage> addMessage)
			{
				base.InnerVerify(addMessage);
				switch(this.DefaultValueBehavior)
				{
					case DefaultValueBehavior.Nillable:
						if(!this.Nillable)
						{
							addMessage(new VerifyMessage(this, DefaultValueBehaviorPropertyDescriptor, VerifyMessageId.InvalidPropertyValue_DefaultValueBehavior, new string[] { DefaultValueBehavior.Nillable.DisplayName(), NillablePropertyDescriptor.GetDisplayName(this), NillablePropertyDescriptor.GetStringRepresentation(this, this.Nillable, false) }));
						}
						break;
					case DefaultValueBehavior.OmitAndSuppressFaultIfNeeded:
						if(this.MinOccurs != "0")
						{
							addMessage(new VerifyMessage(this, DefaultValueBehaviorPropertyDescriptor, VerifyMessageId.InvalidPropertyValue_DefaultValueBehavior, new string[] { DefaultValueBehavior.OmitAndSuppressFaultIfNeeded.DisplayName(), MinOccursPropertyDescriptor.GetDisplayName(this), this.MinOccurs }));
						}
						break;
				}
			}
			protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
			{
				properties.MoveBefore(OriginalNameSpacePropertyDescriptor, OriginalNamePropertyDescriptor);
			}
			#region IObjectWithDefaultValue
			/// <summary>
			/// Explicit interface member that exposes the same Type used for VariableType.
			/// </summary>
			AbstractType IObjectWithDefaultValue.Type
			{
				get
				{
					return Type;
				}
			}
			#endregion
		}
	}
}
