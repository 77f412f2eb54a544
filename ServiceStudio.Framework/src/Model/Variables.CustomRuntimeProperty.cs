/*
 * Defines the editing behaviour of a custom runtime property whose value comes from an attached
 * Variable expression. During a merge it copies that expression from the matched foreign object
 * and rebinds the variable's match to the local copy. RefreshState re-derives Type from the
 * Variable before the base refresh runs. The class also supplies its own scope entries and scope
 * cache, and reports an ElementsMetadata feature usage when it has custom metadata. Its property
 * descriptor lists are static, so every instance builds and shares a single copy.
 */
using System.Linq;
using System;
using System.Collections.Generic;
#pragma warning disable 1591
using ServiceStudio.Merge;
using ServiceStudio.Expressions;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        // The ModelFeature = ModelFeatures.ModelFeature.DESIGNER argument (a feature object, not a constant) stands in CustomRuntimeProperty.cs.
        [CodeGenSimpleObject(DiagramsKind = "DIAGRAM", VisionaryDesign = true, PluginAPIVisible = true)]
        [CodeGenImportFlags("ALLOW_BACKPROPAGATION")]
        [CodeGenHasVerificationMessages("4409")]
        [CodeGen(PropertyMetadataGenerationMode = PropertyMetadataGenerationModeAttribute.Mode.Partial)]
        [CodeGenRuntimeProperty(Storage = StorageAttribute.StorageMode.CUSTOM)]
        public sealed partial class CustomRuntimeProperty : AbstractCustomRuntimeProperty
        {
            private static List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> specificProperties;
            private static List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            private static List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// The base merge runs first. The foreign counterpart comes from Match.ForeignObject.
            /// If the match says to skip Variable, the metadata is recorded in skippedProperties so
            /// the caller knows it was left alone. Otherwise the foreign expression is copied, and
            /// ForeignToLocal turns its references into the matching local objects.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                var otherProperty = (CustomRuntimeProperty)this.Match.ForeignObject;
                if (Match.SkipProperty(VariablePropertyMetadata, otherProperty?.Variable))
                {
                    skippedProperties.Add(VariablePropertyMetadata);
                }
                else
                {
                    AbstractExpression.SetExpression(this, VariablePropertyDescriptor, otherProperty.Variable, ForeignToLocal);
                    if (otherProperty.Variable != null)
                    {
                        // The local Variable takes over the foreign variable's Match, and
                        // LocalObject is pointed back at it, so the match now pairs the new local
                        // expression with the foreign one.
                        Variable.Match = otherProperty.Variable.Match;
                        Variable.Match.LocalObject = Variable;
                    }
                }
            }

            internal override void ApplyToTextResources(global::BridaNia.Model.Implementation.VisitTextResource action)
            {
                base.ApplyToTextResources(action);
                // The walk descends into the expression only when a Variable exists and this kind
                // declares translation resources for its "Variable" property.
                if (Variable != null && this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Variable", Variable))
                {
                    Variable.ApplyToTextResources(action);
                }
            }

            // ReSharper disable once MemberCanBeMadeStatic.Local
            private AbstractObject ForeignToLocal(AbstractObject obj)
            {
                // Serves as the conversion delegate that SetExpression uses to replace
                // foreign-tree objects with their local counterparts through MatchTree.
                return MatchTree.ForeignToLocal(obj);
            }
            #region AbstractCustomRuntimeProperty
            /// <summary>
            /// The variable's type is this property's own Type, which RefreshState keeps in step
            /// with the Variable.
            /// </summary>
            [CodeGenMethod(MetadataVisibilityWorkaround = true)]
            public sealed override AbstractType VariableType => Type;
            
            /// <summary>
            /// Points type-related metadata at the inherited Type property, so edits and checks on
            /// the variable type are tracked against Type.
            /// </summary>
            [CodeGenMethod(MetadataVisibilityWorkaround = true)]
            public sealed override PropertyMetadata VariableTypePropertyMetadata => AbstractNonBuiltinRuntimeProperty.TypePropertyMetadata;
            #endregion
            /// <summary>
            /// This property is never excluded from scope, whatever the context or the property
            /// being edited.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyInEdition)
            {
                return false;
            }
            public sealed override global::ServiceStudio.Scope.ScopeEntry AsScopeEntry(global::ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
            {
                return new CustomRuntimePropertyScopeEntry(parent, context, this);
            }


            protected override global::ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new CustomRuntimePropertyScopeCache(this);
            }

            /// <summary>
            /// The list is static, so all instances share it, and it is built on first read.
            /// PropertyCollection reads it while holding its lock.
            /// </summary>
            protected override List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties =
                            new List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                            {
                                VariablePropertyDescriptor,
                                CreatedByPropertyDescriptor,
                                LastModifiedByPropertyDescriptor,
                                LastModifiedDatePropertyDescriptor,
                                LastMergedByPropertyDescriptor,
                                LastMergedDatePropertyDescriptor,
                                new global::ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"),
                            };
                    }

                    return specificProperties;
                }
            }

            /// <summary>
            /// Holding the lock on the type object means concurrent first reads build the shared
            /// lists only once. The three inherited descriptors go first and the seven specific
            /// ones after, so there are 10 entries before CustomizePropertiesOrder reorders them.
            /// The ordered result is then reused by every instance.
            /// </summary>
            protected override List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(CustomRuntimeProperty))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties =
                                new List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                                {
                                    AbstractVariable.NamePropertyDescriptor,
                                    AbstractVariableWithoutStorage.DescriptionPropertyDescriptor,
                                    AbstractNonBuiltinRuntimeProperty.TypePropertyDescriptor,
                                };
                        }

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
            
            /// <summary>
            /// Compile time calls this method to collect model features usages,
            /// this method adds Elements Metadata if we have any non builtin metadata
            /// </summary>
            protected override void InnerAddModelFeaturesUsages(Action<global::BridaNia.MetaModel.ModelFeatures.ModelFeature, global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);
                // Only call addUsage if there is any custom metadata
                if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                {
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }

            /// <summary>
            /// Local variables and widgets are always in this property's scope. Another custom
            /// runtime property is in scope only when the parent scope entry is owned by a widget.
            /// </summary>
            public override bool IncludeInMyScope(global::ServiceStudio.Scope.ScopeEntry parent, AbstractObject obj)
            {
                // Custom Runtime Properties own everything declared below
                if (obj is LocalVariable ||
                    obj is AbstractWidget ||
                    // direct object referral
                    (obj is AbstractCustomRuntimeProperty && parent.OwnerObject is AbstractWidget))
                {
                    return true;
                }

                return false;
            }

            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
            {
                if (Variable != null)
                {
                    // Type becomes the Variable's underlying type when that type is an
                    // AbstractConstantDBType, and null otherwise. This happens before
                    // base.RefreshState so the base refresh sees the updated Type.
                    Type = Variable.Type == null ? null : Variable.Type.Type as AbstractConstantDBType;
                }
                else
                {
                    Type = null;
                }

                base.RefreshState(reason, wasSet, additionalDataGetter);
            }        }
    }
}
