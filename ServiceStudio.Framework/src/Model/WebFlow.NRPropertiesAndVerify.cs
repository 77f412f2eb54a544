/*
 * Fills in part of a web flow: the property grid list, theme reconciliation after import or merge,
 * cache invalidation when the theme, name or screens change, plugin API accessors and verification
 * of error handling. After an import or merge, a stored previous theme value is resolved to a
 * theme when possible or otherwise registered as a named reference, and the theme is then coerced.
 * A theme change clears style, verify and grid layout caches on direct web content nodes; screen
 * changes refresh verify caches of the flow and of system client actions. Verification warns about
 * email themes above a CSS threshold and about missing or misplaced handlers for all exceptions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using NRFlows = ServiceStudio.Model.NRFlows;
using PluginAPI = ServiceStudio.PluginAPI;

namespace ServiceStudio.Model
{

	public static partial class NRFlows
	{
		public sealed partial class WebFlow : Flows.AbstractScreenFlow, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.UI.IUIFlow, BridaNia.Model.UI.IUIFlowSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.IUIFlow, BridaNia.Model.UI.IUIFlowSignature>, BridaNia.Model.IShareable, BridaNia.Model.UI.Mobile.IMobileFlow, BridaNia.Model.UI.Mobile.IMobileFlowSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.Mobile.IMobileFlow, BridaNia.Model.UI.Mobile.IMobileFlowSignature>, ServiceStudio.Model.Interfaces.IPassiveTopLevelReferenceableElement, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IWebFlow, ServiceStudio.Model.Interfaces.IScreenFlow, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController, ServiceStudio.Model.Interfaces.IObjectWithJsController, ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.PluginAPI.Model.UI.IWebFlow
		{
			// Lazily built, per-instance descriptor lists: flow-specific entries, inherited
			// entries, and their ordered union.
			private List<IPropertyDescriptor> specificProperties;
			private List<IPropertyDescriptor> inheritedProperties;
			private List<IPropertyDescriptor> propertyCollection;
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
			{
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);

				// On import or merge, a kept previous theme value is reconciled: a valid current
				// theme clears it; otherwise a theme is looked up from it, which clears it on
				// success or registers it with the owner eSpace as a named reference on failure.
				// Zombie flows are skipped.
				if (reason == RefreshReason.ImportedObject ||
					reason == RefreshReason.MergedObject)
				{
					if (this.PreviousThemeValue != null && !IsZombie)
					{
						if (this.Theme != null)
						{
							if (ThemePropertyDescriptor.IsValid(this, this.Theme))
							{
								this.PreviousThemeValue = null;
							}
							else
							{
								this.Theme = ThemePropertyDescriptor.GetValueByPreviousValue(this, this.PreviousThemeValue);
								if (this.Theme == null)
									this.OwnerESpace.RegisterNamedReference(this, this.PreviousThemeValue);
								else
									this.PreviousThemeValue = null;
							}
						}
						else
						{
							this.Theme = ThemePropertyDescriptor.GetValueByPreviousValue(this, this.PreviousThemeValue);
							if (this.Theme == null)
								this.OwnerESpace.RegisterNamedReference(this, this.PreviousThemeValue);
							else
								this.PreviousThemeValue = null;
						}
					}
				}

				if (reason == RefreshReason.ImportedObject ||
					reason == RefreshReason.MergedObject)
				{
					// Coercion runs after the reconciliation above, for the same two refresh
					// reasons.
					ThemePropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}
			}

			protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if (this.specificProperties == null)
					{
						// Theme plus a wrapper that shows the ExceptionHandlers collection under
						// the name FlowExceptionHandler.
						this.specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
						{
							ThemePropertyDescriptor,
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.ExceptionHandlers, "FlowExceptionHandler")
						};
					}
					return this.specificProperties;
				}
			}

			protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// Locks on the type, so lazy construction is serialized across all web flow
					// instances, although each instance keeps its own lists.
					lock (typeof(WebFlow))
					{
						if (this.inheritedProperties == null)
						{
							this.inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>()
							{
								Flows.AbstractScreenFlow.NamePropertyDescriptor,
								Flows.AbstractScreenFlow.DescriptionPropertyDescriptor,
							};
						}
						if (this.propertyCollection == null)
						{
							this.propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
							this.propertyCollection.AddRange(this.inheritedProperties);
							this.propertyCollection.AddRange(this.SpecificPropertyCollection);
							// Order is name, description, then the specific entries, before
							// CustomizePropertiesOrder rearranges the list in place.
							CustomizePropertiesOrder(this.propertyCollection);
						}
						return this.propertyCollection;
					}
				}
			}

			public override Icon Icon => this.AbstractObjectKind.GetIconForObject(this, false);

			// True when any direct top-level referenceable child is public; false when there are
			// none.
			public bool Public => this.GetDirectChildrenOfType<Interfaces.ITopLevelReferenceableElement>().Any(elem => elem.Public);

			ServiceStudio.Model.Interfaces.ITheme ServiceStudio.Model.Interfaces.IWebFlow.Theme
			{
				get => this.Theme;
				// The cast throws InvalidCastException for an ITheme that is not an AbstractTheme.
				set => this.Theme = (NewRuntime.AbstractTheme)value;
			}

			// Empty: a web flow creates no standard nodes.
			public override void CreateStandardNodes()
			{
			}

			internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
			{
				base.RefreshState(reason, wasSet, additionalDataGetter);

				if (wasSet(ThemePropertyMetadata))
				{
					OnThemeChanged();
				}

				if (wasSet(Flows.AbstractScreenFlow.NamePropertyMetadata))
				{
					// A name change rebuilds the widgets toolbar cache.
					OwnerESpace.WidgetsToolbarCache.RebuildObjectsForToolbar();
				}
			}

			internal void OnThemeChanged()
			{
				// Records a ThemeGrid cache invalidation whose callback runs OnThemeChanged again.
				Operations.CreateInvalidateCache<WebFlow>(this, Operations.CacheType.ThemeGrid, (obj) => obj.OnThemeChanged());
				// For each direct web content node: clear applicable style sheet cache, invalidate
				// verify caches recursively and reset grid layout of grid child widgets.
				this.GetDirectChildrenOfType<NRNodes.AbstractWebContentNode>().Apply(contentNode =>
				{
					contentNode.InvalidateApplicableStyleSheetCache();
					contentNode.RecursiveInvalidateVerifyCache();
					contentNode.AllWidgets.OfType<Interfaces.IGridChildWidget>().Apply(w => w.InvalidateGridLayout());
				});
			}

			protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
			{
				base.OnAfterCollectionUpdate(collection, reason);
				if (collection == NodesShownInESpaceTreeCollectionMetadata)
				{
					// Only a change between zero and one web screens matters (the first screen
					// created, the last one deleted), because the error handling checks in
					// InnerVerify run only when a web screen exists.
					if (reason == UpdateReason.ChildCreated && NodesShownInESpaceTree.OfType<NRNodes.WebScreen>().IsSingle() ||
						reason == UpdateReason.ChildDeleted && NodesShownInESpaceTree.OfType<NRNodes.WebScreen>().IsEmpty())
					{
						InvalidateSelfVerifyCache();
					}
					// System client action verify caches are cleared on every change to this
					// collection, not only on the boundary cases.
					InvalidateCacheForClientSystemEvents();
				}
			}

			protected override void OnAfterDelete()
			{
				base.OnAfterDelete();
				InvalidateCacheForClientSystemEvents();
			}

			private void InvalidateCacheForClientSystemEvents()
			{
				// Only new runtime eSpaces have system client actions to refresh.
				if (this.OwnerESpace.IsNewRuntime)
				{
					this.OwnerESpace.SystemClientActions.Apply(sysEvent =>
					{
						sysEvent.InvalidateSelfVerifyCache();
					});
				}
			}

			protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
			{
				base.InnerOnPropertyUpdate(metadata);
			}

			IEnumerable<PluginAPI.Model.UI.IExternalURL> PluginAPI.Model.UI.IWebFlow.ExternalURLS => Nodes.OfType<PluginAPI.Model.UI.IExternalURL>();

			IEnumerable<PluginAPI.Model.UI.IWebScreen> PluginAPI.Model.UI.IWebFlow.WebScreens => Nodes.OfType<PluginAPI.Model.UI.IWebScreen>();

			PluginAPI.Model.UI.IWebScreen PluginAPI.Model.UI.IWebFlow.CreateWebScreen()
			{
				// The new screen starts with an empty name, with this flow as its parent.
				return new NRNodes.WebScreen(this, string.Empty);
			}

			internal override void InnerVerify(Action<Verify.VerifyMessage> addMessage)
			{
				base.InnerVerify(addMessage);

				// Email screens get a warning when the flow theme exceeds the CSS size limit for
				// emails.
				if (NodesShownInESpaceTree.OfType<NRNodes.EmailScreen>().Any() &&
					NRNodes.EmailScreen.FlowThemeExceedsCssThreshold(this))
				{
					addMessage(new ServiceStudio.Verify.VerifyMessage(this, ServiceStudio.Verify.VerifyMessageId.FlowThemeTooBigForEmails, this.SafeDisplayName(), NRNodes.EmailScreen.MaxCssThresholdForMessage));
				}

				// Checked in order, at most one message: no flow or global handler; neither
				// handles all exceptions; or the flow handler handles all while a different global
				// handler exists. Example: a flow handler with HandlesAllErrors and a separate
				// global handler gives AllExceptionsInNonGlobalFlow.
				if (NodesShownInESpaceTree.OfType<NRNodes.WebScreen>().Any())
				{
					if (this.FlowExceptionHandler == null && this.OwnerESpace.GlobalErrorHandler == null)
					{
						addMessage(new ServiceStudio.Verify.VerifyMessage(this, ServiceStudio.Verify.VerifyMessageId.NoErrorHandlingInFlow, this.Name));
					}
					else if (!HasAllExceptionsHandler(this.FlowExceptionHandler) && !HasAllExceptionsHandler(this.OwnerESpace.GlobalErrorHandler))
					{
						addMessage(new ServiceStudio.Verify.VerifyMessage(this, ServiceStudio.Verify.VerifyMessageId.NoErrorHandlingForAllExceptions, this.Name));
					}
					else if (this.FlowExceptionHandler != this.OwnerESpace.GlobalErrorHandler && HasAllExceptionsHandler(this.FlowExceptionHandler) && this.OwnerESpace.GlobalErrorHandler != null)
					{
						addMessage(new ServiceStudio.Verify.VerifyMessage(this, ServiceStudio.Verify.VerifyMessageId.AllExceptionsInNonGlobalFlow, this.Name));
					}
				}
			}

			private bool HasAllExceptionsHandler(Interfaces.IExceptionHandler onExceptionFlow)
			{
				// A null handler counts as not handling all errors.
				return onExceptionFlow != null && onExceptionFlow.HandlesAllErrors;
			}

		}
	}
}
