/*
 * Manages the two child collections a Placeholder owns: child widgets under collection index 112
 * and extended properties under index 108. Queries by index or by kind are routed to these fields,
 * and any other index or kind is passed to the base class. During load,
 * `InitializeCollectionDuringLoad` swaps each field for a sequence sized for the incoming
 * children. Edits go through the two `IParent` implementations, which change the sequence inside
 * `DoModelChangeAffectingScopeCaches` and then raise the child hooks and collection-update
 * notifications. The property setters register an undo change-field operation before replacing a
 * sequence reference, and `MergeSequencesOrder` aligns both sequences' order with the matched
 * foreign object.
 */
using System.Linq;
using ServiceStudio.Merge;
using BridaNia.RuntimeCommon;
namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class Placeholder : AbstractTopLevelWidget, global::BridaNia.Model.UI.IWidget, global::BridaNia.Model.UI.Web.Widgets.IPlaceholderWidget, global::ServiceStudio.Model.Interfaces.IHtmlElementWidget, global::ServiceStudio.Model.Interfaces.IPlaceholderWidget, global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IPlaceholder, global::ServiceStudio.Model.Interfaces.IServerPlaceholderWidget, global::ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, global::ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, global::ServiceStudio.Model.Interfaces.IWidgetWithAlignment, global::ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>, global::ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>
		{
			/// <summary>
			/// Has no initializer, unlike `_extendedProperties`, so it stays null until load or the
			/// first `AddChild` assigns a sequence; `MergeSequencesOrder` checks `ChildWidgets` for
			/// null for this reason.
			/// </summary>
			private global::ServiceStudio.Model.ISSSequence<AbstractTopLevelWidget> _childWidgets;
			/// <summary>
			/// Starts as an empty sequence and is replaced by a real one sized by
			/// `InitializeCollectionDuringLoad` or created through `Collections.Initialize` in
			/// `AddChild`.
			/// </summary>
			private global::ServiceStudio.Model.ISSSequence<ExtendedProperty> _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
			/// <summary>
			/// Lists the collections that may hold a direct child of the type argument. Matching
			/// uses exact `Type` equality, not assignability, so a base type such as
			/// `AbstractTopLevelWidget` that is not listed falls through to the final branch and
			/// yields nothing. The method is an iterator, so none of the checks run until the
			/// result is first enumerated. For example, `IObjectWithMetadata` yields child widgets
			/// and then extended properties, while `Button` yields only child widgets.
			/// </summary>
			[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Validation would pollute the code and degrade performance and we are sure that this method is well used.")]
			[global::System.Diagnostics.DebuggerNonUserCode]
			public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				// Any widget placed directly in a placeholder lives in the child-widgets sequence.
				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ExtendedProperty))
				{
					// Extended properties live only in their own collection and never among the
					// child widgets.
					yield return ExtendedPropertiesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICompositeWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICustomObject))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IHtmlElementWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIfWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersConsumer))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					// Only this branch yields the inherited metadata collection, and it leaves out
					// child widgets, so an intermediate object is looked for in the metadata and
					// extended-properties collections.
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
				{
					// Both collections can contain such objects, so both are yielded, with child
					// widgets first.
					yield return ChildWidgetsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					// Both widgets and extended properties can carry metadata, so callers must
					// search both collections.
					yield return ChildWidgetsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IPlaceholderWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferableWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceableElement))
				{
					// Both widgets and extended properties can be referenced, so both collections
					// are yielded.
					yield return ChildWidgetsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceParametersConsumer))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IValidationWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidgetWithVariables))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractSingleRecordTable))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractSubmitWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractWebBlockInstance))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Button))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ComboBox))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Container))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.CustomWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.EditRecord))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Image))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.InlineExpression))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Input))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.InputFilename))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Link))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ListBox))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ListRecords))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Placeholder))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ShowRecord))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.TableRecords))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.WebBlockInstance))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else
				{
					// An unlisted type yields no collections; the call only checks the type
					// against the element-selector set and produces nothing here.
					CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}

			/// <summary>
			/// Enumerates all four child collections in a fixed order. The text-resources and
			/// metadata entries come from inherited declarations, while the middle two are the
			/// collections this class stores itself.
			/// </summary>
			public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return TextResourcesCollectionMetadata;
					yield return ChildWidgetsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
				}
			}
			
			/// <summary>
			/// Both conditions must hold for a kind to be accepted: the collection must match the
			/// kind, and `IsAllowedIn(this)` must pass. Index 108 takes only the singleton
			/// `ExtendedProperty` kind. Index 112 takes any `AbstractTopLevelWidgetKind`. Every
			/// other index is answered by the base class, so a widget kind offered for index 108 is
			/// rejected rather than redirected.
			/// </summary>
			public override bool AcceptsKindInCollection(global::BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				if(collectionIndex == (global::BridaNia.Model.Implementation.CollectionIndex) 108)
				{
					return (childKind == AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance) && childKind.IsAllowedIn(this);
				}
				if(collectionIndex == (global::BridaNia.Model.Implementation.CollectionIndex) 112)
				{
					return (childKind is AbstractTopLevelWidgetKind) && childKind.IsAllowedIn(this);
				}
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
			
			/// <remarks>If the collection does not exist, null should be returned</remarks>
			protected override global::ServiceStudio.Model.ISSCollection TryGetChildCollection(global::BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				// Returns the raw fields rather than the properties. For index 112 this can be
				// null before load or the first add, which the remark allows for.
				if(collectionIndex == (global::BridaNia.Model.Implementation.CollectionIndex) 108)
				{
					return _extendedProperties;
				}
				if(collectionIndex == (global::BridaNia.Model.Implementation.CollectionIndex) 112)
				{
					return _childWidgets;
				}
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}
			
			/// <remarks>
			/// If reading the file containing this object as non binary, ensures we preserve the order when reading <paramref name="capacity"/> or more children.
			/// Otherwise the order is arbitrary.
			/// </remarks>
			internal override void InitializeCollectionDuringLoad(global::BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
			{
				// Before load, the field must still be the read-only empty sequence. When the
				// feature flag is on, it may instead be a collection whose index can hold system
				// objects. If it is empty, it is replaced by a sequence with the requested
				// capacity. Otherwise every existing item must come from the system structure, and
				// those items are copied first into a larger sequence. For example, 2 system items
				// with capacity 5 give a sequence of capacity 7 that starts with those 2.
				if(collectionIndex == (global::BridaNia.Model.Implementation.CollectionIndex) 108)
				{
					if(!global::ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
					{
						(_extendedProperties.IsReadOnly).MustBeTrue();
					}
					else
					{
						(_extendedProperties.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
					}
					if(_extendedProperties.IsEmpty())
					{
						_extendedProperties = this.CreateSSSequence<ExtendedProperty>(ExtendedPropertiesCollectionMetadata, capacity);
					}
					else
					{
						(_extendedProperties.All(x => x.FromSystemStructure)).MustBeTrue();
						var sequenceWithContent = _extendedProperties;
						_extendedProperties = this.CreateSSSequence<ExtendedProperty>(ExtendedPropertiesCollectionMetadata,capacity + sequenceWithContent.Count);
						_extendedProperties.AddAll(sequenceWithContent);
					}
					// Returning here keeps the base class from initializing an index this class
					// already handled.
					return;
				}
				// Same procedure as for extended properties, applied to the child-widgets field
				// and its metadata.
				if(collectionIndex == (global::BridaNia.Model.Implementation.CollectionIndex) 112)
				{
					if(!global::ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
					{
						(_childWidgets.IsReadOnly).MustBeTrue();
					}
					else
					{
						(_childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
					}
					// Uses the generic `IsEmpty` overload typed to `AbstractTopLevelWidget`,
					// unlike the call for extended properties.
					if(_childWidgets.IsEmpty<AbstractTopLevelWidget>())
					{
						_childWidgets = this.CreateSSSequence<AbstractTopLevelWidget>(ChildWidgetsCollectionMetadata, capacity);
					}
					else
					{
						(_childWidgets.All(x => x.FromSystemStructure)).MustBeTrue();
						var sequenceWithContent = _childWidgets;
						_childWidgets = this.CreateSSSequence<AbstractTopLevelWidget>(ChildWidgetsCollectionMetadata,capacity + sequenceWithContent.Count);
						// The system-structure widgets are added before any loaded children, so
						// they keep their place at the start of the sequence.
						_childWidgets.AddAll(sequenceWithContent);
					}
					return;
				}
				base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			}
			
			/// <summary>
			/// Checks the public properties for the two indexes this class owns. Other indexes are
			/// left to the base class.
			/// </summary>
			public override bool ChildCollectionIsEmpty(global::BridaNia.Model.Implementation.CollectionIndex collectionIndex)
			{
				if(collectionIndex == (global::BridaNia.Model.Implementation.CollectionIndex) 108)
				{
					return this.ExtendedProperties.IsEmpty();
				}
				if(collectionIndex == (global::BridaNia.Model.Implementation.CollectionIndex) 112)
				{
					return ChildWidgets.IsEmpty();
				}
				return base.ChildCollectionIsEmpty(collectionIndex);
			}
			#region child IParent<AbstractTopLevelWidget> implementation

			/// <summary>
			/// `Collections.Initialize` replaces an empty or missing sequence by assigning through
			/// the `ChildWidgets` setter, so even that swap is recorded for undo. The add runs
			/// inside the scope-cache wrapper, with `isLazyLoading` passed through.
			/// `AndCheckResult` asserts that the add succeeded. `OnAfterChildAdded` runs before the
			/// `ChildCreated` notification is raised.
			/// </summary>
			void global::ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>.AddChild(AbstractTopLevelWidget child, bool isLazyLoading)
			{
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
				{
					ChildWidgets = Collections.Initialize(ChildWidgets, this, ChildWidgetsCollectionMetadata, null);
					ChildWidgets.Add(child).AndCheckResult();
				});
				OnAfterChildAdded(child);
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated); 
            }

			void global::ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>.RemoveChild(AbstractTopLevelWidget child)
			{
				// The index is read before removal because `OnAfterChildRemoved` needs the child's
				// old position, which can no longer be looked up once the child is gone.
				// `AndCheckResult` asserts that the child was found. Unlike in `AddChild`, the
				// collection notification is raised before the per-child hook.
				int indexInParent = ChildWidgets.IndexOf(child).AndCheckResult();
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => ChildWidgets.RemoveAt(indexInParent));
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted); 
				OnAfterChildRemoved(child, indexInParent);

				// there are no cases of auto-reordering
			}

			/// <summary>
			/// Passes on the metadata and owner of the original change, along with
			/// `ignoreChangeTracking`, so listeners on the placeholder learn which nested property
			/// changed and not just that a child did.
			/// </summary>
			void global::ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>.OnChildUpdate(AbstractTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}

			/// <summary>
			/// Ignores the `child` argument: every `AbstractTopLevelWidget` child belongs to the
			/// single child-widgets collection.
			/// </summary>
			ServiceStudio.Model.CollectionMetadata global::ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>.GetChildCollectionMetadata(AbstractTopLevelWidget child)
			{
				return ChildWidgetsCollectionMetadata;
			}

			/// <summary>
			/// Returns the current sequence without initializing it, so callers see the same
			/// instance that the add and remove methods change.
			/// </summary>
			ServiceStudio.Model.ISSCollection<AbstractTopLevelWidget> global::ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>.GetChildCollection(AbstractTopLevelWidget child)
			{
				return ChildWidgets;
			}

			#endregion
			#region child IParent<ExtendedProperty> implementation

			/// <summary>
			/// Same flow as the child-widget `AddChild`: the extended-properties sequence is
			/// initialized through its undo-recording setter if needed, the add is asserted, and
			/// then the hooks run.
			/// </summary>
			void global::ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.AddChild(ExtendedProperty child, bool isLazyLoading)
			{
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
				{
					ExtendedProperties = Collections.Initialize(ExtendedProperties, this, ExtendedPropertiesCollectionMetadata, null);
					ExtendedProperties.Add(child).AndCheckResult();
				});
				OnAfterChildAdded(child);
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated); 
            }

			/// <summary>
			/// The index is looked up before removal so the removal hook can receive the property's
			/// former position.
			/// </summary>
			void global::ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.RemoveChild(ExtendedProperty child)
			{
				int indexInParent = ExtendedProperties.IndexOf(child).AndCheckResult();
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => ExtendedProperties.RemoveAt(indexInParent));
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted); 
				OnAfterChildRemoved(child, indexInParent);

				// there are no cases of auto-reordering
			}

			/// <summary>
			/// Forwards a nested change to the extended-properties listeners with its original
			/// metadata and owner kept intact.
			/// </summary>
			void global::ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.OnChildUpdate(ExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}

			/// <summary>
			/// Every extended property belongs to the one extended-properties collection, whichever
			/// child is passed in.
			/// </summary>
			ServiceStudio.Model.CollectionMetadata global::ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.GetChildCollectionMetadata(ExtendedProperty child)
			{
				return ExtendedPropertiesCollectionMetadata;
			}

			/// <summary>
			/// Returns the live sequence, which before any load or add is the shared empty one from
			/// the field initializer.
			/// </summary>
			ServiceStudio.Model.ISSCollection<ExtendedProperty> global::ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.GetChildCollection(ExtendedProperty child)
			{
				return ExtendedProperties;
			}

			#endregion
			/// <summary>
			/// Uses the same kind rules as `AcceptsKindInCollection` but skips the `IsAllowedIn`
			/// check, so a kind gets a target collection even where it would not be accepted.
			/// </summary>
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
			{
				if(kind is AbstractTopLevelWidgetKind)
				{
					return ChildWidgetsCollectionMetadata;
				}
				if(kind == AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance)
				{
					return ExtendedPropertiesCollectionMetadata;
				}
				return base.GetChildCollectionMetadataForKind(kind);
			}
			#region Unmerged sequences

			/// <summary>
			/// The setter is private, so only this class can swap the sequence instance, for
			/// example through `Collections.Initialize`. Callers otherwise change its contents
			/// through the sequence itself.
			/// </summary>
			public global::ServiceStudio.Model.ISSSequence<AbstractTopLevelWidget> ChildWidgets
			{
				get { return _childWidgets; }
				
				private set
				{
					// Assigning the same instance again records no undo entry. The getter/setter
					// pair is registered before `_childWidgets` is overwritten.
					if(!global::System.Object.ReferenceEquals(_childWidgets, value))
					{
						global::ServiceStudio.Undo.Operations.CreateChangeField(					this,
																						_childWidgetsGetter,
																						_childWidgetsSetter);

						_childWidgets = value;
					}
				}
			}

			#endregion

			#region Unmerged attributes

			/// <summary>
			/// Works like `ChildWidgets`: callers can read it publicly, but only this class can
			/// replace the sequence, and each replacement goes through undo recording.
			/// </summary>
			public global::ServiceStudio.Model.ISSSequence<ExtendedProperty> ExtendedProperties
			{
				get { return _extendedProperties; }
				private set
				{
					// A reference comparison, not a content comparison, so an equal but distinct
					// sequence still creates an undo entry.
					if(!global::System.Object.ReferenceEquals(_extendedProperties, value))
					{
						global::ServiceStudio.Undo.Operations.CreateChangeField(					this,
																						_extendedPropertiesGetter,
																						_extendedPropertiesSetter);
						_extendedProperties = value;
					}
				}
			}

			#endregion
			/// <summary>
			/// Runs the base merge first and then reorders each local sequence to match the matched
			/// object's, assuming the foreign object is a `Placeholder`. A collection is skipped
			/// when the match excludes its index or the local sequence is null. `ChildMoved` is
			/// raised only when `MergeOrderWith` reports a change, so an order that already matches
			/// raises no notification.
			/// </summary>
			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();
				var match=(Placeholder)Match.ForeignObject;

				if(!Match.SkipProperty(((global::BridaNia.Model.Implementation.CollectionIndex) 112)) && ChildWidgets != null && ChildWidgets.MergeOrderWith(match.ChildWidgets))
				{
					OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved);
				}
				if(!Match.SkipProperty(((global::BridaNia.Model.Implementation.CollectionIndex) 108)) && ExtendedProperties != null && ExtendedProperties.MergeOrderWith(match.ExtendedProperties))
				{
					OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved);
				}
			}

			/// <summary>
			/// Returns the enum's zero value, whichever member that is, as the alignment default.
			/// </summary>
			public global::BridaNia.Model.Implementation.Enumerations.Align AlignDefaultValue
			{
				get { return default(global::BridaNia.Model.Implementation.Enumerations.Align); }
			}

			/// <summary>
			/// Returns the zero value of the width-type enum as the default.
			/// </summary>
			public global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidthDefaultValue
			{
				get { return default(global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType); }
			}

			/// <summary>
			/// Returns the zero value of the left-margin-type enum as the default.
			/// </summary>
			public global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeftDefaultValue
			{
				get { return default(global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType); }
			}
		}
	}
}
