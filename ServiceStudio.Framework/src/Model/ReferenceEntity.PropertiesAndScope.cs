/*
 * Keeps a referenced entity's own properties in sync with the rest of the model. It copies
 * property values from a matched foreign copy during a merge and wraps the entity for name scopes.
 * After an import or merge it re-checks the properties that point at other objects. It also builds
 * the property lists used for display and clears the caches and hashes of objects that depend on
 * the Identifier, Label or Name. The lazily built descriptor lists are per-instance state shared
 * by every caller of the two collection properties.
 */
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Data;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Types;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IDataSource = ServiceStudio.Model.Interfaces.IDataSource;

namespace ServiceStudio.Model
{
  public sealed partial class ReferenceEntity : AbstractEntity, ITypeSignature, global::BridaNia.Model.IObjectSignature, IRecordTypeSignature, IEntitySignature, IDataSource, IServerEntitySignature, IClientEntitySignature, IStaticEntitySignature, ITopLevelReferenceElement, IUserVisibleReferenceElement, IReferenceElement, IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, ISignatureVisibleReferenceElement, IObjectWithWritableOriginalName, IObjectWithOriginalName, IReadOnlyObjectWithMutableName, IObjectWithWritableName, IObjectWithDescription, IObjectWithChangeTracking, IObjectWithModelFolder, IReferer
  {
    /// <summary>
    /// Built on first read of SpecificPropertyCollection and then reused; its order is the order
    /// the entity's own properties are appended to PropertyCollection.
    /// </summary>
    private List<IPropertyDescriptor> specificProperties;
    /// <summary>
    /// Descriptors defined on base classes; filled once under the type-wide lock in
    /// PropertyCollection and placed before the specific ones.
    /// </summary>
    private List<IPropertyDescriptor> inheritedProperties;
    /// <summary>
    /// Combined and reordered list returned by PropertyCollection; once built, the same list
    /// instance is handed to every caller.
    /// </summary>
    private List<IPropertyDescriptor> propertyCollection;
    /// <summary>
    /// Copies each property from the matched foreign entity, unless Match.SkipProperty says to keep
    /// the local value, in which case the property's metadata is added to skippedProperties for the
    /// caller. Plain values are copied as they are. The properties that point at objects
    /// (Identifier, Label, OrderBy, IsActive, Folder) are translated through MatchTree into their
    /// local counterparts first. Every write uses SetReason.Merge, and the base class merges its
    /// own properties before any of these.
    /// </summary>
    internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
    {
      base.MergeRegularProperties(skippedProperties);
      // The cast assumes the match always pairs this entity with another ReferenceEntity; any
      // other foreign type throws here.
      ReferenceEntity foreignObject = (ReferenceEntity) this.Match.ForeignObject;
      if (this.Match.SkipProperty((PropertyMetadata) ReferenceEntity.NamePropertyMetadata))
        skippedProperties.Add((PropertyMetadata) ReferenceEntity.NamePropertyMetadata);
      else
        this.SetName(foreignObject.Name, SetReason.Merge);
      // Declared outside the branches but only assigned and read inside the else branch.
      ReferenceEntityAttribute foreignIdentifier;
      if (this.Match.SkipProperty((PropertyMetadata) ReferenceEntity.IdentifierPropertyMetadata))
      {
        skippedProperties.Add((PropertyMetadata) ReferenceEntity.IdentifierPropertyMetadata);
      }
      else
      {
        foreignIdentifier = foreignObject.Identifier;
        // The foreign attribute belongs to the other model, so it is mapped to the matching local
        // attribute. A null foreign Identifier stays null without a lookup.
        ReferenceEntityAttribute local = foreignIdentifier == null ? (ReferenceEntityAttribute) null : (ReferenceEntityAttribute) this.MatchTree.ForeignToLocal((AbstractObject) foreignIdentifier);
        // A local counterpart that is a zombie counts as no counterpart. For example, if the
        // foreign Identifier maps to a local attribute with IsZombie true, SetIdentifier receives
        // null and the Identifier is cleared.
        if (local != null && local.IsZombie)
          local = (ReferenceEntityAttribute) null;
        this.SetIdentifier(local, SetReason.Merge);
      }
      ReferenceEntityAttribute foreignLabel;
      if (this.Match.SkipProperty((PropertyMetadata) ReferenceEntity.LabelPropertyMetadata))
      {
        skippedProperties.Add((PropertyMetadata) ReferenceEntity.LabelPropertyMetadata);
      }
      else
      {
        foreignLabel = foreignObject.Label;
        // Same mapping as for the Identifier: foreign Label to local attribute, with null or
        // zombie results clearing the Label.
        ReferenceEntityAttribute local = foreignLabel == null ? (ReferenceEntityAttribute) null : (ReferenceEntityAttribute) this.MatchTree.ForeignToLocal((AbstractObject) foreignLabel);
        if (local != null && local.IsZombie)
          local = (ReferenceEntityAttribute) null;
        this.SetLabel(local, SetReason.Merge);
      }
      ReferenceEntityAttribute foreignOrderBy;
      if (this.Match.SkipProperty((PropertyMetadata) ReferenceEntity.OrderByPropertyMetadata))
      {
        skippedProperties.Add((PropertyMetadata) ReferenceEntity.OrderByPropertyMetadata);
      }
      else
      {
        foreignOrderBy = foreignObject.OrderBy;
        // OrderBy follows the same foreign-to-local translation, so it ends as a local non-zombie
        // attribute or null.
        ReferenceEntityAttribute local = foreignOrderBy == null ? (ReferenceEntityAttribute) null : (ReferenceEntityAttribute) this.MatchTree.ForeignToLocal((AbstractObject) foreignOrderBy);
        if (local != null && local.IsZombie)
          local = (ReferenceEntityAttribute) null;
        this.SetOrderBy(local, SetReason.Merge);
      }
      ReferenceEntityAttribute foreignIsActive;
      if (this.Match.SkipProperty((PropertyMetadata) ReferenceEntity.IsActivePropertyMetadata))
      {
        skippedProperties.Add((PropertyMetadata) ReferenceEntity.IsActivePropertyMetadata);
      }
      else
      {
        foreignIsActive = foreignObject.IsActive;
        // IsActive is also an attribute reference and is mapped and zombie-filtered like the
        // Identifier.
        ReferenceEntityAttribute local = foreignIsActive == null ? (ReferenceEntityAttribute) null : (ReferenceEntityAttribute) this.MatchTree.ForeignToLocal((AbstractObject) foreignIsActive);
        if (local != null && local.IsZombie)
          local = (ReferenceEntityAttribute) null;
        this.SetIsActive(local, SetReason.Merge);
      }
      // From here to the Folder branch the properties are values rather than object references, so
      // the foreign value is copied without any MatchTree lookup.
      if (this.Match.SkipProperty((PropertyMetadata) ReferenceEntity.HiddenPropertyMetadata))
        skippedProperties.Add((PropertyMetadata) ReferenceEntity.HiddenPropertyMetadata);
      else
        this.SetHidden(foreignObject.Hidden, SetReason.Merge);
      if (this.Match.SkipProperty((PropertyMetadata) ReferenceEntity.OriginalShowTenantIdentifierPropertyMetadata))
        skippedProperties.Add((PropertyMetadata) ReferenceEntity.OriginalShowTenantIdentifierPropertyMetadata);
      else
        this.SetOriginalShowTenantIdentifier(foreignObject.OriginalShowTenantIdentifier, SetReason.Merge);
      if (this.Match.SkipProperty((PropertyMetadata) ReferenceEntity.LogicalDatabasePropertyMetadata))
        skippedProperties.Add((PropertyMetadata) ReferenceEntity.LogicalDatabasePropertyMetadata);
      else
        this.SetLogicalDatabase(foreignObject.LogicalDatabase, SetReason.Merge);
      if (this.Match.SkipProperty((PropertyMetadata) ReferenceEntity.SupportsNullsPropertyMetadata))
        skippedProperties.Add((PropertyMetadata) ReferenceEntity.SupportsNullsPropertyMetadata);
      else
        this.SetSupportsNulls(foreignObject.SupportsNulls, SetReason.Merge);
      if (this.Match.SkipProperty((PropertyMetadata) ReferenceEntity.SourceCodeExcludedPropertyMetadata))
        skippedProperties.Add((PropertyMetadata) ReferenceEntity.SourceCodeExcludedPropertyMetadata);
      else
        this.SetSourceCodeExcluded(foreignObject.SourceCodeExcluded, SetReason.Merge);
      if (this.Match.SkipProperty((PropertyMetadata) ReferenceEntity.CreatedByPropertyMetadata))
        skippedProperties.Add((PropertyMetadata) ReferenceEntity.CreatedByPropertyMetadata);
      else
        this.SetCreatedBy(foreignObject.CreatedBy, SetReason.Merge);
      if (this.Match.SkipProperty((PropertyMetadata) ReferenceEntity.LastModifiedByPropertyMetadata))
        skippedProperties.Add((PropertyMetadata) ReferenceEntity.LastModifiedByPropertyMetadata);
      else
        this.SetLastModifiedBy(foreignObject.LastModifiedBy, SetReason.Merge);
      if (this.Match.SkipProperty((PropertyMetadata) ReferenceEntity.LastModifiedDatePropertyMetadata))
        skippedProperties.Add((PropertyMetadata) ReferenceEntity.LastModifiedDatePropertyMetadata);
      else
        this.SetLastModifiedDate(foreignObject.LastModifiedDate, SetReason.Merge);
      if (this.Match.SkipProperty((PropertyMetadata) ReferenceEntity.LastMergedByPropertyMetadata))
        skippedProperties.Add((PropertyMetadata) ReferenceEntity.LastMergedByPropertyMetadata);
      else
        this.SetLastMergedBy(foreignObject.LastMergedBy, SetReason.Merge);
      if (this.Match.SkipProperty((PropertyMetadata) ReferenceEntity.LastMergedDatePropertyMetadata))
        skippedProperties.Add((PropertyMetadata) ReferenceEntity.LastMergedDatePropertyMetadata);
      else
        this.SetLastMergedDate(foreignObject.LastMergedDate, SetReason.Merge);
      // A merged OriginalKey is later detected by InnerRefreshState, which then invalidates the
      // unique id.
      if (this.Match.SkipProperty((PropertyMetadata) ReferenceEntity.OriginalKeyPropertyMetadata))
        skippedProperties.Add((PropertyMetadata) ReferenceEntity.OriginalKeyPropertyMetadata);
      else
        this.SetOriginalKey(foreignObject.OriginalKey, SetReason.Merge);
      if (this.Match.SkipProperty((PropertyMetadata) ReferenceEntity.OriginalNamePropertyMetadata))
        skippedProperties.Add((PropertyMetadata) ReferenceEntity.OriginalNamePropertyMetadata);
      else
        this.SetOriginalName(foreignObject.OriginalName, SetReason.Merge);
      if (this.Match.SkipProperty((PropertyMetadata) ReferenceEntity.FullSignatureHashPropertyMetadata))
        skippedProperties.Add((PropertyMetadata) ReferenceEntity.FullSignatureHashPropertyMetadata);
      else
        this.SetFullSignatureHash(foreignObject.FullSignatureHash, SetReason.Merge);
      if (this.Match.SkipProperty((PropertyMetadata) ReferenceEntity.CompatibilitySignatureHashPropertyMetadata))
        skippedProperties.Add((PropertyMetadata) ReferenceEntity.CompatibilitySignatureHashPropertyMetadata);
      else
        this.SetCompatibilitySignatureHash(foreignObject.CompatibilitySignatureHash, SetReason.Merge);
      // The folder is mapped like the attributes; a foreign folder with no live local match leaves
      // the entity with no folder.
      if (this.Match.SkipProperty((PropertyMetadata) ReferenceEntity.FolderPropertyMetadata))
      {
        skippedProperties.Add((PropertyMetadata) ReferenceEntity.FolderPropertyMetadata);
      }
      else
      {
        AbstractModelFolder foreignFolder = foreignObject.Folder;
        AbstractModelFolder local = foreignFolder == null ? (AbstractModelFolder) null : (AbstractModelFolder) this.MatchTree.ForeignToLocal((AbstractObject) foreignFolder);
        if (local != null && local.IsZombie)
          local = (AbstractModelFolder) null;
        this.SetFolder(local, SetReason.Merge);
      }
    }

    /// <summary>
    /// Wraps this entity in its own scope entry type, placed under parent and tied to the given
    /// context object.
    /// </summary>
    public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
    {
      return (ScopeEntry) new ReferenceEntity.ReferenceEntityScopeEntry(parent, context, this);
    }

    /// <summary>
    /// Each call returns a new scope cache bound to this entity; the base class decides when to
    /// call it.
    /// </summary>
    protected override ScopeCache CreateTopLevelScopeEntriesCache()
    {
      return (ScopeCache) new ReferenceEntity.ReferenceEntityScopeCache(this);
    }

    /// <summary>
    /// Runs the entity-specific refresh around the base refresh. Import data is applied first, then
    /// the base refresh runs, then reference properties are coerced and the view is refreshed. The
    /// wasSet callback reports which properties changed in the operation being refreshed.
    /// </summary>
    protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
    {
      // A changed OriginalKey invalidates the unique id before the rest of the refresh runs.
      if (wasSet(ReferenceEntity.OriginalKeyPropertyMetadata))
        this.InvalidateUniqueId();
      // Import-only work runs before base.InnerRefreshState, so the base refresh sees the state
      // after import.
      if (reason == RefreshReason.ImportedObject)
        this.RefreshStateAfterImport(additionalDataGetter);
      base.InnerRefreshState(reason, wasSet, additionalDataGetter);
      // After an import or merge, the five object-valued properties are coerced again through
      // their descriptors. These are the same five that MergeRegularProperties maps through
      // MatchTree.
      if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
      {
        ReferenceEntity.IdentifierPropertyDescriptor.CoerceValueAndKeepPrevious(this);
        ReferenceEntity.LabelPropertyDescriptor.CoerceValueAndKeepPrevious(this);
        ReferenceEntity.OrderByPropertyDescriptor.CoerceValueAndKeepPrevious(this);
        ReferenceEntity.IsActivePropertyDescriptor.CoerceValueAndKeepPrevious(this);
        ReferenceEntity.FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
      }
      // Only a change to Hidden forces the view to refresh; every other refresh ends here.
      if (!wasSet(ReferenceEntity.HiddenPropertyMetadata))
        return;
      this.ForceViewRefresh(true);
    }

    /// <summary>
    /// The name is required, never optional, for this entity.
    /// </summary>
    bool IObjectWithWritableName.NameIsOptional
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Exposes the static Name descriptor so code that works through IObjectWithWritableName edits
    /// the same property shown in the property list.
    /// </summary>
    PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
    {
      get
      {
        return ReferenceEntity.NamePropertyDescriptor;
      }
    }

    /// <summary>
    /// Returns the same static metadata that MergeRegularProperties checks for Folder.
    /// </summary>
    IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata
    {
      get
      {
        return ReferenceEntity.FolderPropertyMetadata;
      }
    }

    /// <summary>
    /// In the custom view the entity sits under its folder; with no folder this is null.
    /// </summary>
    public override AbstractObject CustomViewParent
    {
      get
      {
        return (AbstractObject) this.Folder;
      }
    }

    /// <summary>
    /// Puts the folder's display name and a backslash in front of the base name. For example,
    /// folder "Core" and base name "Customer" give "Core\Customer"; with no folder only "Customer"
    /// is returned.
    /// </summary>
    public override string GetDisplayNameUsedInReference(AbstractObject referer)
    {
      if (this.Folder != null)
        return string.Concat(this.Folder.DisplayName, "\\", base.GetDisplayNameUsedInReference(referer));
      return base.GetDisplayNameUsedInReference(referer);
    }

    /// <summary>
    /// Lists the entity's own descriptors, from Name to Folder, then four wrappers that show child
    /// collections (Attributes, EntityIndices, SampleRecord, StaticRecords) as properties.
    /// </summary>
    protected override List<IPropertyDescriptor> SpecificPropertyCollection
    {
      get
      {
        if (this.specificProperties == null)
          this.specificProperties = new List<IPropertyDescriptor>() {
            (IPropertyDescriptor) ReferenceEntity.NamePropertyDescriptor,
            (IPropertyDescriptor) ReferenceEntity.IdentifierPropertyDescriptor,
            (IPropertyDescriptor) ReferenceEntity.LabelPropertyDescriptor,
            (IPropertyDescriptor) ReferenceEntity.OrderByPropertyDescriptor,
            (IPropertyDescriptor) ReferenceEntity.IsActivePropertyDescriptor,
            (IPropertyDescriptor) ReferenceEntity.HiddenPropertyDescriptor,
            (IPropertyDescriptor) ReferenceEntity.OriginalShowTenantIdentifierPropertyDescriptor,
            (IPropertyDescriptor) ReferenceEntity.LogicalDatabasePropertyDescriptor,
            (IPropertyDescriptor) ReferenceEntity.SupportsNullsPropertyDescriptor,
            (IPropertyDescriptor) ReferenceEntity.SourceCodeExcludedPropertyDescriptor,
            (IPropertyDescriptor) ReferenceEntity.CreatedByPropertyDescriptor,
            (IPropertyDescriptor) ReferenceEntity.LastModifiedByPropertyDescriptor,
            (IPropertyDescriptor) ReferenceEntity.LastModifiedDatePropertyDescriptor,
            (IPropertyDescriptor) ReferenceEntity.LastMergedByPropertyDescriptor,
            (IPropertyDescriptor) ReferenceEntity.LastMergedDatePropertyDescriptor,
            (IPropertyDescriptor) ReferenceEntity.OriginalKeyPropertyDescriptor,
            (IPropertyDescriptor) ReferenceEntity.OriginalNamePropertyDescriptor,
            (IPropertyDescriptor) ReferenceEntity.FullSignatureHashPropertyDescriptor,
            (IPropertyDescriptor) ReferenceEntity.CompatibilitySignatureHashPropertyDescriptor,
            (IPropertyDescriptor) ReferenceEntity.FolderPropertyDescriptor,
            (IPropertyDescriptor) new ChildrenWrapperPropertyDescriptor(CollectionIndex.Attributes, nameof (Attributes)),
            (IPropertyDescriptor) new ChildrenWrapperPropertyDescriptor(CollectionIndex.EntityIndices, nameof (EntityIndices)),
            (IPropertyDescriptor) new ChildrenWrapperPropertyDescriptor(CollectionIndex.SampleRecord, "SampleRecord"),
            (IPropertyDescriptor) new ChildrenWrapperPropertyDescriptor(CollectionIndex.StaticRecords, nameof (StaticRecords))
          };
        return this.specificProperties;
      }
    }

    /// <summary>
    /// Builds the inherited and combined lists once per instance, inside a lock on the
    /// ReferenceEntity type that all instances share. Inherited descriptors come first and the
    /// specific ones follow. CustomizePropertiesOrder then reorders the combined list in place.
    /// Later calls return the cached list and skip the reordering.
    /// </summary>
    protected override List<IPropertyDescriptor> PropertyCollection
    {
      get
      {
        lock (typeof (ReferenceEntity))
        {
          if (this.inheritedProperties == null)
            this.inheritedProperties = new List<IPropertyDescriptor>()
            {
              AbstractNamedRecord.DescriptionPropertyDescriptor,
              AbstractEntity.UpdateBehaviorPropertyDescriptor,
              AbstractEntity.ExposeProcessEventsPropertyDescriptor,
              AbstractEntity.IsMultitenantPropertyDescriptor,
              AbstractEntity.ShowTenantIdentifierPropertyDescriptor,
              AbstractEntity.UseTranslationsPropertyDescriptor,
              AbstractEntity.ExposeReadOnlyPropertyDescriptor,
              AbstractEntity.PrettyNamePropertyDescriptor,
              AbstractEntity.PrettyNamePluralPropertyDescriptor,
              AbstractEntity.IsRestrictedInQueriesPropertyDescriptor
            };
          if (this.propertyCollection == null)
          {
            this.propertyCollection = new List<IPropertyDescriptor>();
            this.propertyCollection.AddRange((IEnumerable<IPropertyDescriptor>) this.inheritedProperties);
            // Reading SpecificPropertyCollection here builds that list too if it does not yet
            // exist.
            this.propertyCollection.AddRange((IEnumerable<IPropertyDescriptor>) this.SpecificPropertyCollection);
            this.CustomizePropertiesOrder(this.propertyCollection);
          }
          return this.propertyCollection;
        }
      }
    }

    /// <summary>
    /// After the base invalidation, clears the caches of objects that depend on the property just
    /// changed. Identifier, Label and Name each have their own set of dependents; any other
    /// metadata only gets the base behaviour.
    /// </summary>
    protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
    {
      base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
      if (metadata == ReferenceEntity.IdentifierPropertyMetadata)
      {
        // Attribute checks depend on which attribute is the Identifier, so each direct child
        // attribute drops its cached verification.
        this.GetDirectChildrenOfType<AbstractEntityAttribute>().Apply<AbstractEntityAttribute>((Action<AbstractEntityAttribute>) (o => o.InvalidateSelfVerifyCache()));
        // Only process nodes whose EventProvider is this very entity are invalidated, compared by
        // reference; other referers of the same type are left alone.
        this.ReferersOfType<ProcessNodes.HumanActivity>().Where<ProcessNodes.HumanActivity>((Func<ProcessNodes.HumanActivity, bool>) (e => (object) e.EventProvider == (object) this)).Apply<ProcessNodes.HumanActivity>((Action<ProcessNodes.HumanActivity>) (o => o.InvalidateSelfVerifyCache()));
        this.ReferersOfType<ProcessNodes.WaitActivity>().Where<ProcessNodes.WaitActivity>((Func<ProcessNodes.WaitActivity, bool>) (e => (object) e.EventProvider == (object) this)).Apply<ProcessNodes.WaitActivity>((Action<ProcessNodes.WaitActivity>) (o => o.InvalidateSelfVerifyCache()));
        this.ReferersOfType<ProcessNodes.ConditionalStart>().Where<ProcessNodes.ConditionalStart>((Func<ProcessNodes.ConditionalStart, bool>) (e => (object) e.EventProvider == (object) this)).Apply<ProcessNodes.ConditionalStart>((Action<ProcessNodes.ConditionalStart>) (o => o.InvalidateSelfVerifyCache()));
        ((AbstractObject) this.OwnerESpace).GetAllChildrenOfType<WebWidgets.ComboBox>().Apply<WebWidgets.ComboBox>((Action<WebWidgets.ComboBox>) (o => o.InvalidateSelfVerifyCache()));
      }
      else if (metadata == ReferenceEntity.LabelPropertyMetadata)
      {
        // A Label change affects processes that use this entity as their event provider and every
        // ComboBox in the owning eSpace, found through a full descendant search.
        this.ReferersOfType<Flows.Process>().Where<Flows.Process>((Func<Flows.Process, bool>) (e => (object) e.EventProvider == (object) this)).Apply<Flows.Process>((Action<Flows.Process>) (o => o.InvalidateSelfVerifyCache()));
        ((AbstractObject) this.OwnerESpace).GetAllChildrenOfType<WebWidgets.ComboBox>().Apply<WebWidgets.ComboBox>((Action<WebWidgets.ComboBox>) (o => o.InvalidateSelfVerifyCache()));
      }
      else if (metadata == ReferenceEntity.NamePropertyMetadata)
      {
        // A rename invalidates the hashes of direct children whose generated code or interface
        // includes the entity name.
        this.GetDirectChildrenOfType<AbstractActionSignature>().Apply<AbstractActionSignature>((Action<AbstractActionSignature>) (o => o.InvalidateHashes(HashType.CompilationInterface)));
        // Content nodes are walked twice, once for Compilation and Debugger hashes and once for
        // CompilationInterface, so all three hash types are invalidated on each node.
        this.GetDirectChildrenOfType<Nodes.AbstractContentNode>().Apply<Nodes.AbstractContentNode>((Action<Nodes.AbstractContentNode>) (o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger)));
        this.GetDirectChildrenOfType<Nodes.AbstractContentNode>().Apply<Nodes.AbstractContentNode>((Action<Nodes.AbstractContentNode>) (o => o.InvalidateHashes(HashType.CompilationInterface)));
        this.GetDirectChildrenOfType<NRNodes.AbstractContentNode>().Apply<NRNodes.AbstractContentNode>((Action<NRNodes.AbstractContentNode>) (o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger)));
        this.GetDirectChildrenOfType<NRNodes.AbstractContentNode>().Apply<NRNodes.AbstractContentNode>((Action<NRNodes.AbstractContentNode>) (o => o.InvalidateHashes(HashType.CompilationInterface)));
        this.GetDirectChildrenOfType<NRNodes.WebScreen>().Apply<NRNodes.WebScreen>((Action<NRNodes.WebScreen>) (o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger)));
        this.GetDirectChildrenOfType<NRNodes.WebBlock>().Apply<NRNodes.WebBlock>((Action<NRNodes.WebBlock>) (o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger)));
        this.GetDirectChildrenOfType<ProcessNodes.AbstractProcessActivity>().Apply<ProcessNodes.AbstractProcessActivity>((Action<ProcessNodes.AbstractProcessActivity>) (o => o.InvalidateHashes(HashType.CompilationInterface)));
        // As with an Identifier change, process nodes that use this entity as their event provider
        // must verify again after a rename.
        this.ReferersOfType<ProcessNodes.HumanActivity>().Where<ProcessNodes.HumanActivity>((Func<ProcessNodes.HumanActivity, bool>) (e => (object) e.EventProvider == (object) this)).Apply<ProcessNodes.HumanActivity>((Action<ProcessNodes.HumanActivity>) (o => o.InvalidateSelfVerifyCache()));
        this.ReferersOfType<ProcessNodes.WaitActivity>().Where<ProcessNodes.WaitActivity>((Func<ProcessNodes.WaitActivity, bool>) (e => (object) e.EventProvider == (object) this)).Apply<ProcessNodes.WaitActivity>((Action<ProcessNodes.WaitActivity>) (o => o.InvalidateSelfVerifyCache()));
        this.ReferersOfType<ProcessNodes.ConditionalStart>().Where<ProcessNodes.ConditionalStart>((Func<ProcessNodes.ConditionalStart, bool>) (e => (object) e.EventProvider == (object) this)).Apply<ProcessNodes.ConditionalStart>((Action<ProcessNodes.ConditionalStart>) (o => o.InvalidateSelfVerifyCache()));
      }
    }

    /// <summary>
    /// Convenience constructor for a non-static entity; passes isStaticEntity as false.
    /// </summary>
    public ReferenceEntity(Reference parent, string name, ObjectKey originalKey, string originalName)
      : this(parent, name, originalKey, originalName, false)
    {
    }

    /// <summary>
    /// Passes false for the last flag of the six-argument constructor.
    /// </summary>
    public ReferenceEntity(Reference parent, string name, ObjectKey originalKey, string originalName, bool isStaticEntity)
      : this(parent, name, originalKey, originalName, isStaticEntity, false)
    {
    }

    /// <summary>
    /// Create and change actions are exposed only when the base allows them, the entity is not
    /// exposed read-only, and the parent reference's key is not the platform log extension key.
    /// </summary>
    public override bool ExposeCreateAndChangeActions
    {
      get
      {
        // If either of the first two checks fails, the key comparison is skipped and the result is
        // false.
        if (base.ExposeCreateAndChangeActions && !this.ExposeReadOnly)
          return !this.Parent.ReferenceKey.Equals(BridaNia.RuntimeCommon.Constants.PlatformLogExtensionKey);
        return false;
      }
    }

    /// <summary>
    /// A hidden entity gets no entity actions.
    /// </summary>
    protected override bool NeedsEntityActions
    {
      get
      {
        return !this.Hidden;
      }
    }

    /// <summary>
    /// Compound types are needed only for entities that are not hidden, matching
    /// NeedsEntityActions.
    /// </summary>
    internal override bool NeedsCompoundTypes
    {
      get
      {
        return !this.Hidden;
      }
    }

    /// <summary>
    /// Decided by the parent reference's kind, not by anything stored on the entity.
    /// </summary>
    public override bool IsFromExtension
    {
      get
      {
        return this.Parent.ReferenceKind == ReferenceKind.Extension;
      }
    }

    /// <summary>
    /// ExposeProcessEvents must be on before the base rules are even consulted.
    /// </summary>
    public override bool AllowEventTriggers
    {
      get
      {
        if (this.ExposeProcessEvents)
          return base.AllowEventTriggers;
        return false;
      }
    }

    /// <summary>
    /// Exposes the Attributes collection as the base attribute type; the cast is lazy and runs as
    /// the sequence is enumerated.
    /// </summary>
    public override IEnumerable<AbstractEntityAttribute> EntityAttributes
    {
      get
      {
        return this.Attributes.Cast<AbstractEntityAttribute>();
      }
    }

    /// <summary>
    /// Gives the EntityIndices collection to the base class as base-type indices.
    /// </summary>
    public override IEnumerable<AbstractEntityIndex> GetEntityIndices()
    {
      return this.EntityIndices.Cast<AbstractEntityIndex>();
    }

    /// <summary>
    /// Returns null when no Identifier is set, including after a merge cleared it for lack of a
    /// live local match.
    /// </summary>
    public override AbstractAttribute GetIdentifier()
    {
      return (AbstractAttribute) this.Identifier;
    }

    /// <summary>
    /// Points the base class at this class's own Identifier descriptor.
    /// </summary>
    public override PropertyDescriptor IdentifierAttributePropertyDescriptor
    {
      get
      {
        return ReferenceEntity.IdentifierPropertyDescriptor;
      }
    }

    /// <summary>
    /// SupportsNulls and LogicalDatabase are shown only when the parent reference is an extension
    /// reference. OriginalShowTenantIdentifier is hidden for static entities. All other properties
    /// use the base rule.
    /// </summary>
    internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
    {
      if (prop == ReferenceEntity.SupportsNullsPropertyDescriptor || prop == ReferenceEntity.LogicalDatabasePropertyDescriptor)
        return ((Reference)this.GetParent()).IsExtensionReference;
      if (prop == ReferenceEntity.OriginalShowTenantIdentifierPropertyDescriptor)
        return !this.IsStaticEntity;
      return base.PropertyIsUserVisible(prop);
    }

    /// <summary>
    /// Makes certain properties editable even where the base rule would lock them.
    /// ShowTenantIdentifier is editable while the entity is effectively multitenant. Under an
    /// extension reference, Label, OrderBy, IsActive, PrettyName and PrettyNamePlural are editable.
    /// Every other case falls through to the base rule.
    /// </summary>
    internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
    {
      if (prop == AbstractEntity.ShowTenantIdentifierPropertyDescriptor && this.EffectiveIsMultitenant)
        return false;
      if (this.Parent.ReferenceKind == ReferenceKind.Extension && prop.IsOneOfReferentially<PropertyDescriptor>(new PropertyDescriptor[] { ReferenceEntity.LabelPropertyDescriptor, ReferenceEntity.OrderByPropertyDescriptor, ReferenceEntity.IsActivePropertyDescriptor, AbstractEntity.PrettyNamePropertyDescriptor, AbstractEntity.PrettyNamePluralPropertyDescriptor }))
        return false;
      return base.PropertyIsReadOnly(prop);
    }
  }
}
