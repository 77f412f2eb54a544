/*
 * Describes the Site Property variable kind and how it appears in scope. The static constructor
 * loads the kind's icon once. Properties lists the editable descriptors with their metadata,
 * RuntimeProperties is empty, and Children exposes only the metadata collection. The scope cache
 * adds nothing beyond its base entries. The scope entry decides whether a site property can be
 * edited from a given context.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.Scope;
using System.Windows;

namespace ServiceStudio.Model
{
  public static partial class Variables
  {
    /// <summary>
    /// Represents a Site Property variable.
    /// </summary>
    public sealed partial class SiteProperty
    : AbstractGlobalVariable
    , global::BridaNia.Model.Data.ISiteProperty
    {
      public sealed partial class Kind : AbstractGlobalVariableKind<Kind>
        {
          /// <summary>
          /// A static constructor runs once, before the Kind type is first used, so every
          /// SiteProperty kind shares the one icon loaded into _icon.
          /// </summary>
          static Kind()
          {
            _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/SiteProperty.ico");
          }

          /// <summary>
          /// Each enumeration is an iterator, so it yields the thirteen descriptor/metadata pairs
          /// lazily and in this fixed order; callers receive them in the order of the yields.
          /// </summary>
          public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties { get {
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsReadOnlySitePropertyPropertyDescriptor, IsReadOnlySitePropertyPropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsSecretPropertyDescriptor, IsSecretPropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsMultitenantPropertyDescriptor, IsMultitenantPropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
          } }

          /// <summary>
          /// Returns an empty sequence rather than null, so callers can enumerate it without a null
          /// check.
          /// </summary>
          public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }

          /// <summary>
          /// A site property declares a single child collection, its metadata.
          /// </summary>
          public override IEnumerable<CollectionMetadata> Children { get {
            yield return MetadataCollectionMetadata;
          } }
        }

        private class SitePropertyScopeCache : AbstractGlobalVariableScopeCache
        {
          /// <summary>
          /// The cast holds because the only constructor takes a SiteProperty and passes it to the
          /// base.
          /// </summary>
          private SiteProperty Owner { get { return (SiteProperty)owner; } }

          public SitePropertyScopeCache(SiteProperty owner) : base(owner) { }

          /// <summary>
          /// Only the base entries are added; there is nothing specific to site properties.
          /// </summary>
          protected override void AddEntries()
          {
            base.AddEntries();
          }
        }

        private class SitePropertyScopeEntry : AbstractGlobalVariableScopeEntry
        {
          private SiteProperty Owner { get { return (SiteProperty)OwnerObject; } }
          public SitePropertyScopeEntry(ScopeEntry parent, AbstractObject context, SiteProperty owner):base(parent, context, owner) {}

          /// <summary>
          /// The || chain short-circuits, so OwnerESpace is consulted only when the property is not
          /// read-only and the context is outside a DataScreenActionFlow. For example, an editable
          /// property used inside a data action returns true at the second test.
          /// </summary>
          public override bool IsReadOnly { get {
            return Owner.IsReadOnly // Read-only property
              || Context.IsInside<global::ServiceStudio.Model.NRFlows.DataScreenActionFlow>() // Cannot edit from data actions
              || Owner.OwnerESpace.IsLibraryEspace; // Cannot edit from library espace
          } }
        }
    }
  }
}
