/*
 * Merges a process from its matched foreign copy, places it in scope, and settles its state after
 * an import or merge. During a merge, MergeRegularProperties copies each property unless it is
 * skipped, and maps the event provider and folder references to local objects. When the event
 * provider has no live local counterpart, the foreign value is kept in PreviousEventProviderValue.
 * Later, InnerRefreshState uses that value to find the provider again, or else registers a named
 * reference for it. The property descriptor lists are built once and cached in static fields that
 * all instances share.
 */
using System;
using System.Collections.Generic;
using BridaNia.MetaModel;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.ProcessNodes;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
	public static partial class Flows
	{
		public sealed partial class Process : AbstractFlowWithScope, ServiceStudio.Model.API.V1.ITriggerOwner, BridaNia.Model.Processes.IProcess,
			IInputParametersProvider, IObjectWithWritableName, IObjectWithDescription, ServiceStudio.Model.Interfaces.IProcess, IReferedInScope,
			IEventConsumer, IObjectWithCustomizableIcon, IObjectWithExtendedActions, IObjectWithEntities, IObjectWithModelFolder {
			/// <summary>
			/// Shared by every Process and filled on the first read of SpecificPropertyCollection.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			/// <summary>
			/// Never filled in this class, so propertyCollection begins empty before the specific
			/// descriptors are added.
			/// </summary>
			private static List<IPropertyDescriptor> inheritedProperties;
			/// <summary>
			/// Holds the inherited descriptors followed by the specific ones, in the order
			/// CustomizePropertiesOrder gives them, and is built once under the type lock.
			/// </summary>
			private static List<IPropertyDescriptor> propertyCollection;

			/// <summary>
			/// The base properties are merged first. Each property of this process then takes the
			/// foreign match's value unless SkipProperty keeps the local one, and each skipped
			/// metadata goes into skippedProperties so the caller can see what was left out.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
				base.MergeRegularProperties(skippedProperties);
				var match = (Process)Match.ForeignObject;

				if (MergeExtensions.SkipProperty(Match, PreviousEventProviderValuePropertyMetadata)) {
					skippedProperties.Add(PreviousEventProviderValuePropertyMetadata);
				} else {
					// This is copied before EventProvider so that the event provider step below
					// can overwrite it when the foreign provider cannot be mapped.
					SetPreviousEventProviderValue(match.PreviousEventProviderValue, SetReason.Merge);
				}
				if (MergeExtensions.SkipProperty(Match, NamePropertyMetadata)) {
					skippedProperties.Add(NamePropertyMetadata);
				} else {
					SetName(match.Name, SetReason.Merge);
				}
				if (MergeExtensions.SkipProperty(Match, DescriptionPropertyMetadata)) {
					skippedProperties.Add(DescriptionPropertyMetadata);
				} else {
					SetDescription(match.Description, SetReason.Merge);
				}
				if (MergeExtensions.SkipProperty(Match, LabelPropertyMetadata)) {
					skippedProperties.Add(LabelPropertyMetadata);
				} else {
					SetLabel(match.Label, SetReason.Merge);
				}
				if (MergeExtensions.SkipProperty(Match, EventTriggerPropertyMetadata)) {
					skippedProperties.Add(EventTriggerPropertyMetadata);
				} else {
					SetEventTrigger(match.EventTrigger, SetReason.Merge);
				}
				if (MergeExtensions.SkipProperty(Match, EventProviderPropertyMetadata)) {
					skippedProperties.Add(EventProviderPropertyMetadata);
				} else {
					// A foreign entity reference must be turned into its local counterpart. A
					// counterpart that is a zombie counts as missing.
					var foreign = match.EventProvider;
					var local = foreign == null ? null : (AbstractEntity)MatchTree.ForeignToLocal(foreign);
					if (local != null && local.IsZombie) local = null;
					// For example, if the foreign provider maps to a local zombie, local becomes
					// null while foreign is not null. The provider is then set to null, and the
					// foreign value is kept so that InnerRefreshState can try to resolve it later.
					if (local == null && foreign != null) PreviousEventProviderValue = new PreviousValue(this, foreign);
					SetEventProvider(local, SetReason.Merge);
				}
				if (MergeExtensions.SkipProperty(Match, ExposeEntityPropertyMetadata)) {
					skippedProperties.Add(ExposeEntityPropertyMetadata);
				} else {
					SetExposeEntity(match.ExposeEntity, SetReason.Merge);
				}
				if (MergeExtensions.SkipProperty(Match, ImagePropertyMetadata)) {
					skippedProperties.Add(ImagePropertyMetadata);
				} else {
					SetImage(match.Image, SetReason.Merge);
				}
				if (MergeExtensions.SkipProperty(Match, CreatedByPropertyMetadata)) {
					skippedProperties.Add(CreatedByPropertyMetadata);
				} else {
					SetCreatedBy(match.CreatedBy, SetReason.Merge);
				}
				if (MergeExtensions.SkipProperty(Match, LastModifiedByPropertyMetadata)) {
					skippedProperties.Add(LastModifiedByPropertyMetadata);
				} else {
					SetLastModifiedBy(match.LastModifiedBy, SetReason.Merge);
				}
				if (MergeExtensions.SkipProperty(Match, LastModifiedDatePropertyMetadata)) {
					skippedProperties.Add(LastModifiedDatePropertyMetadata);
				} else {
					SetLastModifiedDate(match.LastModifiedDate, SetReason.Merge);
				}
				if (MergeExtensions.SkipProperty(Match, LastMergedByPropertyMetadata)) {
					skippedProperties.Add(LastMergedByPropertyMetadata);
				} else {
					SetLastMergedBy(match.LastMergedBy, SetReason.Merge);
				}
				if (MergeExtensions.SkipProperty(Match, LastMergedDatePropertyMetadata)) {
					skippedProperties.Add(LastMergedDatePropertyMetadata);
				} else {
					SetLastMergedDate(match.LastMergedDate, SetReason.Merge);
				}
				if (MergeExtensions.SkipProperty(Match, PublicPropertyMetadata)) {
					skippedProperties.Add(PublicPropertyMetadata);
				} else {
					SetPublic(match.Public, SetReason.Merge);
				}
				// The folder is handled last, so this early return skips only the folder.
				if (MergeExtensions.SkipProperty(Match, FolderPropertyMetadata)) {
					skippedProperties.Add(FolderPropertyMetadata);
					return;
				}
				var foreignFolder = match.Folder;
				// This is the same foreign-to-local mapping as for the event provider, but no
				// previous value is kept for the folder.
				var localFolder = foreignFolder == null ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(foreignFolder);
				if (localFolder != null && localFolder.IsZombie) localFolder = null;
				SetFolder(localFolder, SetReason.Merge);
			}

			/// <summary>
			/// Merges the InboxDetail expression. Object references inside it are turned into local
			/// objects through MatchTree.ForeignToLocal.
			/// </summary>
			internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeExpressionsAndSQLExpressions(skippedProperties);
				var match = (Process)Match.ForeignObject;

				// Unlike the regular properties, this skip check is also given the foreign
				// expression value.
				if (MergeExtensions.SkipProperty(Match, InboxDetailPropertyMetadata, match?.InboxDetail)) {
					skippedProperties.Add(InboxDetailPropertyMetadata);
					return;
				}
				AbstractExpression.SetExpression(this, InboxDetailPropertyDescriptor, match.InboxDetail, delegate (AbstractObject obj) {
					return MatchTree.ForeignToLocal(obj);
				});
				// The new local expression takes over the foreign expression's Match record, and
				// that record is pointed back at it, so the two stay linked.
				if (match.InboxDetail != null) {
					InboxDetail.Match = match.InboxDetail.Match;
					InboxDetail.Match.LocalObject = InboxDetail;
				}
			}

			internal override void ApplyToTextResources(VisitTextResource action) {
				base.ApplyToTextResources(action);

				// Label is reported as one string resource. InboxDetail instead passes the action
				// to its own text resources.
				if (AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Label", Label))
					action("Label", TextResourceType.Property, Label);

				if (InboxDetail != null)
					if (AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "InboxDetail", InboxDetail))
						InboxDetail.ApplyToTextResources(action);
			}

			/// <summary>
			/// A process is never excluded from scope, whatever the context or property being
			/// edited.
			/// </summary>
			protected sealed override bool InnerExcludeFromScope(AbstractObject context
				, PropertyDescriptor propertyInEdition
				)
			{
				return false;
			}

			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
				return new ProcessScopeEntry(parent, context, this);
			}

			protected override ScopeCache CreateTopLevelScopeEntriesCache() {
				return new ProcessScopeCache(this);
			}

			/// <summary>
			/// Keeps Label following Name for edits but not for merges. On a rename, a Label that
			/// still equals oldName.ToLabel() or is empty is replaced with newName.ToLabel(). A
			/// Label the user has customised is left alone.
			/// </summary>
			protected override void InnerOnBeforeNameChange(string oldName, string newName, SetReason reason) {
				base.InnerOnBeforeNameChange(oldName, newName, reason);

				if (reason != SetReason.Merge) {

					if (oldName.IsEmpty()) {	// creating process
						if (Label.IsEmpty())
							Label = newName.ToLabel();
					} else {		// changing process name
						if (Label.IsEmpty() ||
							Label == oldName.ToLabel())
							Label = newName.ToLabel();
					}
				}
			}

			/// <summary>
			/// The order matters: the entity exposure flag comes first, then event synchronisation,
			/// then resolving the stored provider, and coercion runs last.
			/// </summary>
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);

				if (wasSet(EventProviderPropertyMetadata))
				{
					// An Entity that was just set as provider, allows event triggers and does not
					// yet expose process events gets its exposure switched on.
					if (this.EventProvider is Entity sourceEntity && sourceEntity.AllowEventTriggers && sourceEntity.ExposeProcessEvents == false)
					{
						sourceEntity.ExposeProcessEvents = true;
					}
				}

				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject ||
					wasSet(EventProviderPropertyMetadata) || wasSet(EventTriggerPropertyMetadata))
				{
					OnSynchronizeEvent();
				}

				if(reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject){
					// If the current provider is valid, the stored value is dropped. Otherwise the
					// provider is looked up by the stored value. If that finds nothing, the value
					// stays and a named reference is registered with the owning eSpace. If it
					// finds a provider, the value is cleared.
					if (PreviousEventProviderValue != null && !IsZombie) {
						if (EventProvider != null) {
							if (EventProviderPropertyDescriptor.IsValid(this, EventProvider)) {
								PreviousEventProviderValue = null;
							} else {
								EventProvider = (AbstractEntity)EventProviderPropertyDescriptor.GetValueByPreviousValue(this, PreviousEventProviderValue);
								if (EventProvider == null) {
									OwnerESpace.RegisterNamedReference(this, PreviousEventProviderValue);
								} else {
									PreviousEventProviderValue = null;
								}
							}
						} else {
							// With no provider at all, the same lookup-or-register step runs
							// directly.
							EventProvider = (AbstractEntity)EventProviderPropertyDescriptor.GetValueByPreviousValue(this, PreviousEventProviderValue);
							if (EventProvider == null) {
								OwnerESpace.RegisterNamedReference(this, PreviousEventProviderValue);
							} else {
								PreviousEventProviderValue = null;
							}
						}
					}
				}

				if(reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject){
					// Runs only for imports and merges, after the previous-value resolution above.
					EventProviderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
					FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}
			}

			#region IObjectWithWritableName implementation
			/// <summary>
			/// A process must always have a name.
			/// </summary>
			bool IObjectWithWritableName.NameIsOptional => false;

			PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;
			#endregion

			#region IObjectWithModelFolder implementation
			IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata => FolderPropertyMetadata;
			#endregion

			public override AbstractObject CustomViewParent => Folder;

			public override string GetDisplayNameUsedInReference(AbstractObject referer) {
				// For example, folder "Approvals" and base name "Order" give "Approvals\Order".
				// With no folder, the null prefix adds nothing.
				var parentFolderName = Folder != null ? Folder.DisplayName + "\\" : null;
				return  parentFolderName + base.GetDisplayNameUsedInReference(referer);
			}

			#region IObjectWithDescription implementation

			PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata => DescriptionPropertyMetadata;
			string IObjectWithDescription.CompleteDescription => Description;
			#endregion

			/// <summary>
			/// Process actions are visited before the children the base class reports.
			/// </summary>
			protected override void ForEachNameDependentChildren(Action<AbstractObject> action) {
				if (!ProcessActions.IsEmpty())
				{
					foreach (var obj in ProcessActions)
						action(obj);
				}

				base.ForEachNameDependentChildren(action);
			}

			protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					// The descriptors are created once and shared. The order listed here comes
					// before the reordering done in PropertyCollection.
					if (specificProperties == null)
					{
						specificProperties = new List<PropertyDescriptors.IPropertyDescriptor>
						{
							NamePropertyDescriptor,			DescriptionPropertyDescriptor,			PublicPropertyDescriptor,
							LabelPropertyDescriptor,			InboxDetailPropertyDescriptor,			EventTriggerPropertyDescriptor,
							EventProviderPropertyDescriptor,			ExposeEntityPropertyDescriptor,			ImagePropertyDescriptor,
							CreatedByPropertyDescriptor,			LastModifiedByPropertyDescriptor,			LastModifiedDatePropertyDescriptor,
							LastMergedByPropertyDescriptor,			LastMergedDatePropertyDescriptor,			FolderPropertyDescriptor,

							new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.InputParameters, "InputParameters"),

							new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.OutputParameters, "OutputParameters"),

							new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ProcessCallbacks, "ProcessCallbacks"),

							new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ProcessActions, "ProcessActions"),

							new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ProcessEntities, "ProcessEntities"),
						};
					}
					return specificProperties;
				}
			}

			protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// Locking on the type object makes concurrent first reads build the shared
					// list only once.
					lock (typeof(Process))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>();
						}
						if (propertyCollection == null)
						{
							propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}

			protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata) {
				base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

				// A change of event provider invalidates the verification caches of the direct
				// ProcessInput children only.
				if (metadata == EventProviderPropertyMetadata) {
					this.GetDirectChildrenOfType<Variables.ProcessInput>().Apply(o => o.InvalidateSelfVerifyCache());

					return;
				}
				if (metadata == NamePropertyMetadata) {
					// A rename invalidates hashes of direct children. Action signatures and
					// process activities lose their compilation-interface hashes, while content
					// nodes, web screens and web blocks lose compilation and debugger hashes.
					this.GetDirectChildrenOfType<AbstractActionSignature>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
					this.GetDirectChildrenOfType<Nodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
					this.GetDirectChildrenOfType<Nodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
					this.GetDirectChildrenOfType<NRNodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
					this.GetDirectChildrenOfType<NRNodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
					this.GetDirectChildrenOfType<NRNodes.WebScreen>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
					this.GetDirectChildrenOfType<NRNodes.WebBlock>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
					this.GetDirectChildrenOfType<AbstractProcessActivity>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));

					return;
				}
			}
		}
	}
}
