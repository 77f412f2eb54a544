/*
 * Defines the kind of a custom action output parameter, whose behavior is driven by a
 * plugin-supplied CustomObjectDescriptor: creation, default and display names, copy/paste import
 * checks, serialized properties, child collections and tree placement. Naming and display take the
 * descriptor's value first and fall back to the base kind when there is no descriptor or it
 * returns an empty string. Creation resolves the descriptor to an object kind and either builds a
 * CustomActionOutput itself or hands off to that other kind. The scope cache and scope entry
 * subclasses add nothing beyond their base classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Scope;
using ServiceStudio.PluginAPI.Descriptors;

namespace ServiceStudio.Model {

public static partial class Variables
{
    public partial class CustomActionOutput
        : Variables.AbstractSerializableOutputParameter,
          ServiceStudio.PluginAPI.Model.Integration.ICustomActionOutput,
          ServiceStudio.Model.Interfaces.ICustomObject
    {
        public partial class Kind
            : Variables.AbstractSerializableOutputParameterKind<CustomActionOutput.Kind>,
              ICustomObjectKind,
              ServiceStudio.PluginAPI.IDiscoverable
        {
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                // Base additional data is written first, then the custom-object data goes through
                // the same setter, so an import receives both sets for this object.
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ImportExtensions.SetAdditionalData((ServiceStudio.Model.Interfaces.ICustomObject)self, additionalDataSetter, forReference);
            }

            /// <summary>
            /// Resolves the name before choosing who builds the object. An empty name is replaced
            /// by the descriptor's default name with "1" appended, so a default of "Result" gives
            /// "Result1". If the descriptor's default is also empty, the name stays empty.
            /// </summary>
            public virtual AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                if (StringUtils.IsEmpty(name))
                {
                    name = customObjectDescriptor.GetDefaultName();
                    if (!StringUtils.IsEmpty(name))
                    {
                        name = name + "1";
                    }
                }
                ICustomObjectKind customObjectKind = (ICustomObjectKind)CustomObjectExtensions.ToObjectKind(customObjectDescriptor);
                // Reference comparison with this kind's singleton. When the descriptor maps back
                // to this kind, the output is built here. Delegating in that case would call this
                // same method again with no end.
                if ((object)customObjectKind == Variables.AbstractSerializableOutputParameterKind<CustomActionOutput.Kind>.Instance)
                {
                    return new Variables.CustomActionOutput(parent, null, name, customObjectDescriptor);
                }
                // Any other kind named by the descriptor builds the instance itself, with the
                // already resolved name.
                return customObjectKind.CreateInstanceInParent(parent, name, customObjectDescriptor);
            }

            /// <summary>
            /// A root of a copy/paste import needs a descriptor that exists and allows copy/paste.
            /// Only when both hold does the base kind get the final say.
            /// </summary>
            public override bool CanBeRootOfImport(AbstractObject self)
            {
                CustomObjectDescriptor customObjectDescriptor = ((ServiceStudio.PluginAPI.Model.ICustomObject)(ServiceStudio.Model.Interfaces.ICustomObject)self).GetCustomObjectDescriptor();
                if (customObjectDescriptor == null || !customObjectDescriptor.AllowsCopyPaste())
                {
                    return false;
                }
                return base.CanBeRootOfImport(self);
            }

            public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, Func<string, IImportAdditionalData> childAdditionalDataGetter)
            {
                // A base veto ends the check at once, before any custom-object data is read.
                if (!base.AllowImportOf(self, childKind, childAdditionalDataGetter))
                {
                    return false;
                }
                // A child without "CustomObject" additional data passes. A child that has it is
                // accepted only if its descriptor is non-null and its parent is the same
                // descriptor reference as this object's own.
                CustomObjectAdditionalData customObjectAdditionalData = (CustomObjectAdditionalData)(object)childAdditionalDataGetter("CustomObject");
                if (customObjectAdditionalData != null)
                {
                    CustomObjectDescriptor customObjectDescriptor = customObjectAdditionalData.CustomObjectDescriptor;
                    if (customObjectDescriptor == null || (object)customObjectDescriptor.GetParent() != ((ServiceStudio.PluginAPI.Model.ICustomObject)(ServiceStudio.Model.Interfaces.ICustomObject)self).GetCustomObjectDescriptor())
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// This kind is its own AbstractObjectKind, so the interface hands back this instance.
            /// </summary>
            AbstractObjectKind ICustomObjectKind.AsAbstractObjectKind => this;

            /// <summary>
            /// Uses the descriptor's default name when there is one. A null descriptor or an empty
            /// result falls back to the base kind's default.
            /// </summary>
            public override string GetDefaultName(AbstractObject obj)
            {
                string str = null;
                CustomObjectDescriptor customObjectDescriptor = ((ServiceStudio.PluginAPI.Model.ICustomObject)(ServiceStudio.Model.Interfaces.ICustomObject)obj).GetCustomObjectDescriptor();
                if (customObjectDescriptor != null)
                {
                    str = customObjectDescriptor.GetDefaultName();
                }
                if (StringUtils.IsEmpty(str))
                {
                    str = base.GetDefaultName(obj);
                }
                return str;
            }

            /// <summary>
            /// Same fallback as GetDefaultName, except that the descriptor receives the object, so
            /// the display name can depend on the object's own state.
            /// </summary>
            public override string GetDisplayName(AbstractObject obj)
            {
                string str = null;
                ServiceStudio.Model.Interfaces.ICustomObject customObject = (ServiceStudio.Model.Interfaces.ICustomObject)obj;
                CustomObjectDescriptor customObjectDescriptor = ((ServiceStudio.PluginAPI.Model.ICustomObject)customObject).GetCustomObjectDescriptor();
                if (customObjectDescriptor != null)
                {
                    str = customObjectDescriptor.GetDisplayName((ServiceStudio.PluginAPI.Model.ICustomObject)customObject);
                }
                if (StringUtils.IsEmpty(str))
                {
                    str = base.GetDisplayName(obj);
                }
                return str;
            }

            public override string DocName => "OutputParameter";

            public override bool CountReferers => true;

            /// <summary>
            /// Objects of this kind are classed as logic custom action software units.
            /// </summary>
            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.LogicCustomAction;

            /// <summary>
            /// The getter is an iterator, so each enumeration yields the same ten descriptor and
            /// metadata pairs in this order. Name, default value, description and type come from
            /// base variable classes; the custom-object key, the created-by and modified-by entries
            /// and the merged-by entries are declared on CustomActionOutput.
            /// </summary>
            public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.AbstractOutputParameter.DescriptionPropertyDescriptor, Variables.AbstractOutputParameter.DescriptionPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.AbstractSerializableOutputParameter.TypePropertyDescriptor, Variables.AbstractSerializableOutputParameter.TypePropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.CustomActionOutput.CustomObjectImplKeyPropertyDescriptor, Variables.CustomActionOutput.CustomObjectImplKeyPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.CustomActionOutput.CreatedByPropertyDescriptor, Variables.CustomActionOutput.CreatedByPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.CustomActionOutput.LastModifiedByPropertyDescriptor, Variables.CustomActionOutput.LastModifiedByPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.CustomActionOutput.LastModifiedDatePropertyDescriptor, Variables.CustomActionOutput.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.CustomActionOutput.LastMergedByPropertyDescriptor, Variables.CustomActionOutput.LastMergedByPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.CustomActionOutput.LastMergedDatePropertyDescriptor, Variables.CustomActionOutput.LastMergedDatePropertyMetadata);
                }
            }

            /// <summary>
            /// This kind exposes no runtime properties, so callers always get an empty sequence.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            /// <summary>
            /// Two child collections are exposed, custom properties and metadata, in that order.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return Variables.CustomActionOutput.CustomPropertiesCollectionMetadata;
                    yield return Variables.CustomActionOutput.MetadataCollectionMetadata;
                }
            }

#pragma warning disable CS0108
            /// <summary>
            /// CS0108 is suppressed because this property hides an inherited member of the same
            /// name without the new modifier. The getter yields nothing, so no kind conversions are
            /// offered.
            /// </summary>
            public IEnumerable<IKindConversion> ConcreteConversions
            {
                get
                {
                    yield break;
                }
            }
#pragma warning restore CS0108

            /// <summary>
            /// An output has no tab of its own. A null object or one without a parent goes to
            /// ESpaceTreeFolder. Otherwise the question is passed to the parent's kind, so the
            /// output shows in the same tab as the object that contains it.
            /// </summary>
            public override string GetESpaceTreeTabForObject(AbstractObject obj)
            {
                AbstractObject containingObject = obj == null ? null : obj.GetParent();
                if (containingObject == null)
                {
                    return ESpaceTreeFolder;
                }
                return containingObject.AbstractObjectKind.GetESpaceTreeTabForObject(containingObject);
            }
        }

        /// <summary>
        /// Scope cache for a custom action output. AddEntries only runs the base registration, so
        /// its entries match the serializable output parameter's.
        /// </summary>
        private class CustomActionOutputScopeCache : Variables.AbstractSerializableOutputParameter.AbstractSerializableOutputParameterScopeCache
        {
            /// <summary>
            /// Typed view of the base owner field; the cast holds because the constructor only
            /// accepts a CustomActionOutput.
            /// </summary>
            private CustomActionOutput Owner => (CustomActionOutput)owner;

            public CustomActionOutputScopeCache(CustomActionOutput owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Scope entry whose owner is a custom action output; it passes parent, context and owner
        /// to the base entry unchanged.
        /// </summary>
        private class CustomActionOutputScopeEntry : Variables.AbstractSerializableOutputParameter.AbstractSerializableOutputParameterScopeEntry
        {
            /// <summary>
            /// Typed view of OwnerObject, valid because the constructor only takes a
            /// CustomActionOutput as owner.
            /// </summary>
            private CustomActionOutput Owner => (CustomActionOutput)OwnerObject;

            public CustomActionOutputScopeEntry(ScopeEntry parent, AbstractObject context, CustomActionOutput owner)
                : base(parent, context, owner)
            {
            }
        }
    }
}

}
