/*
 * Defines the kind metadata for a synthetic input parameter and its scope cache. The metadata
 * covers the tag and display names, the factories that build an instance from an ObjectKey, the
 * rule limiting which parent kinds may hold it, and its five editable properties. Loading and
 * merging construct instances the same way. The scope cache contributes only what its base adds.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.UserSettings;
using ServiceStudio.Commands;
using BridaNia.Internal.Db;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using BridaNia.ObjectKeys;
using ServiceStudio.Telemetry;
using BridaNia.RuntimeCommon;
using BridaNia.Telemetry;
using System.Windows;
using BridaNia.Model;

namespace ServiceStudio.Model
{
  public static partial class Variables
  {

    /// <summary>
    /// Represents a Synthetic Input Parameter.
    /// </summary>
    public sealed partial class SyntheticInputParameter
    : AbstractInputParameter
    , ISyntheticObject
    {

      public sealed partial class Kind : AbstractInputParameterKind<Kind>
      {
        /// <summary>
        /// This fixed tag differs from DocName; the two are separate values and are not derived
        /// from one another.
        /// </summary>
        public override string TagName
        {
            get
            {
                return "Variables.SyntheticInputParameter";
            }
        }

        /// <summary>
        /// The user-facing name is the generic "Input Parameter", so this kind is shown like an
        /// ordinary input parameter.
        /// </summary>
        public override string DisplayName
        {
          get
          {
            return "Input Parameter";
          }
        }

        /// <summary>
        /// Loading an existing object and merging one (below) both build a plain
        /// SyntheticInputParameter from the key, with no extra setup.
        /// </summary>
        protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
        {
          return new SyntheticInputParameter(key);
        }

        protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
        {
          return new SyntheticInputParameter(key);
        }

        /// <summary>
        /// Both conditions must hold: the base rule and a parent that is a process action kind or
        /// an activity element action kind. A parent that passes the base check but is of any other
        /// kind is rejected.
        /// </summary>
        public override bool IsAllowedInKind(AbstractObjectKind parentKind)
        {
          return BaseIsAllowedInKind(parentKind)
            && (parentKind is AbstractProcessActionKind
            || parentKind is AbstractActivityElementActionKind);
        }

        /// <summary>
        /// This kind stores no text resources.
        /// </summary>
        public override bool StoresTextResources { get { return false; } }

        public override string DocName { get { return "SyntheticInputParameter"; } }

        public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.SyntheticInputParameter; } }

        /// <summary>
        /// Yields five descriptor/metadata pairs lazily, in this order, on each enumeration.
        /// </summary>
        public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties { get {
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsMandatoryPropertyDescriptor, IsMandatoryPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LambdaParameterTypePropertyDescriptor, LambdaParameterTypePropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ConcreteInputParameterPropertyDescriptor, ConcreteInputParameterPropertyMetadata);
        } }

        /// <summary>
        /// Empty rather than null, so callers can enumerate it safely.
        /// </summary>
        public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }

        public override IEnumerable<CollectionMetadata> Children { get {
          yield return MetadataCollectionMetadata;
        } }
      }

      private class SyntheticInputParameterScopeCache : AbstractInputParameterScopeCache
      {
        /// <summary>
        /// The cast holds for caches built through the constructor below, which accepts only a
        /// SiteProperty-free SyntheticInputParameter owner.
        /// </summary>
        private SyntheticInputParameter Owner { get { return (SyntheticInputParameter)owner; } }

        public SyntheticInputParameterScopeCache(SyntheticInputParameter owner) : base(owner) {}

        /// <summary>
        /// Adds only the entries from AbstractInputParameterScopeCache; this override contributes
        /// none of its own.
        /// </summary>
        protected override void AddEntries()
        {
          base.AddEntries();
        }
      }
    }
  }
}
