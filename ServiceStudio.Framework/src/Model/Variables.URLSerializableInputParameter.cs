/*
 * Adds five audit properties to a URL-serializable input parameter: who created it, who last
 * modified it and when, and who last merged it and when. It carries them through binary
 * serialization, XML attribute load and save, and model merging. Every override calls its base
 * first and then handles the five properties in the same fixed order. The class also supplies its
 * scope entry and scope cache, and statically cached property descriptor lists. When its
 * compilation interface hash is invalidated, it also invalidates the synthetic input parameters
 * that point to this instance.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using BridaNia.Model;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        #region URLSerializableInputParameter

        public sealed partial class URLSerializableInputParameter : AbstractURLSerializableInputParameter
        {
            /// <summary>
            /// The five properties this class declares itself, built once on first read and shared
            /// by every instance.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Descriptors declared on base classes, placed ahead of the specific ones in the
            /// combined list; built once inside the lock in PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// The combined list: the inherited descriptors, then the specific ones, then passed
            /// through CustomizePropertiesOrder; built once and returned to every caller.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            #region Serialization

            /// <summary>
            /// A field is written only when the writer's ShouldSerialize agrees for its metadata,
            /// so the written layout depends on the writer's decisions as well as on this order.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(CreatedByPropertyMetadata))
                    writer.Write(_createdBy);
                if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
                    writer.Write(_lastModifiedBy);
                if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
                    writer.Write(_lastModifiedDate);
                if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
                    writer.Write(_lastMergedBy);
                if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
                    writer.Write(_lastMergedDate);
            }

            #endregion

            #region Property serialization

            /// <summary>
            /// Reads all five values without condition and assigns the backing fields directly
            /// instead of going through the Set methods that merging uses.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _createdBy = loader.GetString(CreatedByPropertyMetadata);
                _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
                _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
                _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
                _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            }

            /// <summary>
            /// Each attribute is added only when ShouldSave agrees for this object and that
            /// property.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, CreatedByPropertyMetadata))
                    saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
                if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
                    saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
                if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
                    saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
                if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
                    saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
                if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
                    saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            }

            #endregion

            /// <summary>
            /// After a merge, raises a property update for each of the five properties that wasSet
            /// reports, once the base has handled its own.
            /// </summary>
            protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(CreatedByPropertyMetadata))
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                if (wasSet(LastModifiedByPropertyMetadata))
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                if (wasSet(LastModifiedDatePropertyMetadata))
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                if (wasSet(LastMergedByPropertyMetadata))
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                if (wasSet(LastMergedDatePropertyMetadata))
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }

            /// <summary>
            /// Copies each audit property from the matched foreign object with SetReason.Merge. A
            /// property that Match says to skip is added to skippedProperties instead, so the
            /// caller knows it was not merged.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // The foreign object must be of this same class; any other type makes this cast
                // throw.
                URLSerializableInputParameter f = (URLSerializableInputParameter)Match.ForeignObject;
                if (Match.SkipProperty(CreatedByPropertyMetadata))
                    skippedProperties.Add(CreatedByPropertyMetadata);
                else
                    SetCreatedBy(f.CreatedBy, SetReason.Merge);
                if (Match.SkipProperty(LastModifiedByPropertyMetadata))
                    skippedProperties.Add(LastModifiedByPropertyMetadata);
                else
                    SetLastModifiedBy(f.LastModifiedBy, SetReason.Merge);
                if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
                    skippedProperties.Add(LastModifiedDatePropertyMetadata);
                else
                    SetLastModifiedDate(f.LastModifiedDate, SetReason.Merge);
                if (Match.SkipProperty(LastMergedByPropertyMetadata))
                    skippedProperties.Add(LastMergedByPropertyMetadata);
                else
                    SetLastMergedBy(f.LastMergedBy, SetReason.Merge);
                if (Match.SkipProperty(LastMergedDatePropertyMetadata))
                    skippedProperties.Add(LastMergedDatePropertyMetadata);
                else
                    SetLastMergedDate(f.LastMergedDate, SetReason.Merge);
            }

            #region ISSVariable implementation

            /// <summary>
            /// Returns the Type property declared on the base class.
            /// </summary>
            public sealed override AbstractType VariableType
            {
                get { return Type; }
            }

            /// <summary>
            /// Points at the base class's Type metadata, so changes to the variable type are
            /// tracked under that property.
            /// </summary>
            public sealed override PropertyMetadata VariableTypePropertyMetadata
            {
                get { return ServiceStudio.Model.Variables.AbstractURLSerializableInputParameter.TypePropertyMetadata; }
            }

            /// <summary>
            /// This parameter is never excluded from scope, whatever the context or the property
            /// being edited.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return false;
            }
            
            #endregion

            #region Provide scopes

            /// <summary>
            /// Builds a new scope entry on every call, wrapping this parameter under the given
            /// parent and context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new URLSerializableInputParameterScopeEntry(parent, context, this);
            }

            /// <summary>
            /// The cache for top-level scope entries is built for this specific instance.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new URLSerializableInputParameterScopeCache(this);
            }

            #endregion

            #region ISSPropertyContainer implementation

            /// <summary>
            /// Built on first read. The list order here is the order in which these properties join
            /// the combined PropertyCollection.
            /// </summary>
            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            CreatedByPropertyDescriptor, 
                            LastModifiedByPropertyDescriptor, 
                            LastModifiedDatePropertyDescriptor, 
                            LastMergedByPropertyDescriptor, 
                            LastMergedDatePropertyDescriptor
                        };
                    }
                    return specificProperties;
                }
            }

            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locks on the class's Type object so that concurrent first reads build the
                    // shared static lists only once.
                    lock (typeof(URLSerializableInputParameter))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>
                            {
                                ServiceStudio.Model.AbstractVariable.NamePropertyDescriptor,
                                ServiceStudio.Model.Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor,
                                ServiceStudio.Model.Variables.AbstractURLSerializableInputParameter.DescriptionPropertyDescriptor,
                                ServiceStudio.Model.Variables.AbstractURLSerializableInputParameter.TypePropertyDescriptor,
                                ServiceStudio.Model.Variables.AbstractInputParameter.IsMandatoryPropertyDescriptor
                            };
                        }
                        // Example: Name, DefaultValue, Description, Type and IsMandatory followed
                        // by CreatedBy, LastModifiedBy, LastModifiedDate, LastMergedBy and
                        // LastMergedDate give ten entries before CustomizePropertiesOrder may
                        // rearrange them.
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            // Reading SpecificPropertyCollection here builds that list too if it
                            // does not exist yet, while the lock is still held.
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
            #endregion

            #region Referers maintenance overrides

            /// <summary>
            /// The base invalidation runs first; the extra step below then reaches only synthetic
            /// parameters tied to this instance.
            /// </summary>
            protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
            {
                base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
                // Hack: Only target the referrers with the same concrete input parameter. Otherwise, it would target all the other input parameters.
                ReferersOfType<SyntheticInputParameter>().Where(e => e.ConcreteInputParameter == this).Apply(o => o.InvalidateHashes(Hashes.HashType.CompilationInterface));
            }

            #endregion
        }
        #endregion
    }
}
