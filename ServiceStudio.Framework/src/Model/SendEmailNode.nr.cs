using ServiceStudio.Merge;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

namespace ServiceStudio.Model
{
	public static partial class NRNodes
	{
		/// <summary>
		/// A node that sends an email when reached.
		/// </summary>
		public sealed partial class SendEmail : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IWatchable, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithCalculatedName, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IObjectWithTypeConversions
		{
			private bool settingNameCacheProperties;
			private bool settingName; // set while the name is being set
			private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
			private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
			private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
			#region Refresh State

			/// <summary>
			/// Uses ArgumentUtils.SynchronizeArguments to initialize the necessary arguments.
			/// </summary>
			/// <param name="reason">The reason for calling the method.</param>
			/// <param name="wasSet">Used to verify if a property or list was set or changed.</param>
			/// <param name="additionalDataGetter">An optional additional data getter function.</param>
			protected override void InnerRefreshState(ServiceStudio.Model.RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
			{
				// An imported node may carry a stale name, so it is recalculated from its current
				// screen and custom name before anything else reads it.
				if (reason == ServiceStudio.Model.RefreshReason.ImportedObject)
				{
					this.RefreshName();
				}
				if (wasSet(CustomNamePropertyMetadata) ||
					wasSet(CustomNameIsSuffixPropertyMetadata))
				{
					// The flag is saved and restored rather than cleared, so a refresh nested
					// inside another name-cache update leaves the outer caller's state intact.
					bool previousSettingNameCacheProperties = settingNameCacheProperties;

					settingNameCacheProperties = true;
					this.RefreshName();
					settingNameCacheProperties = previousSettingNameCacheProperties;
				}
				if (wasSet(EmailScreenPropertyMetadata))
				{
					if (this.EmailScreen != null)
					{
						// With no custom name, or one that still matches the default, the node
						// takes the screen's base name outright; otherwise the custom part is kept
						// and the name is recomputed around it.
						if (!CustomNameIsSuffix && (BridaNia.RuntimeCommon.StringUtils.IsEmpty(CustomName) || IsDefaultName(CustomName)))
						{
							this.SetName(EmailScreen.GetBaseNameForCalculatedName(this));
						}
						else
						{
							this.RefreshName();
						}
					}
					else if (!this.settingName)
					{
						this.settingName = true;
						try
						{
							this.CustomNameIsSuffix = false;
							this.CustomName = this.Name;
						}
						finally
						{
							this.settingName = false;
						}
					}
				}

				if (wasSet(NamePropertyMetadata))
				{
					this.RefreshNameCacheProperties();
				}

				// Name state is settled before the base refresh, and arguments are synchronized
				// only after it, so both steps see the final name.
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);

				if (wasSet(EmailScreenPropertyMetadata))
				{
					// Input arguments follow the parameters of the chosen screen, so they are
					// rebuilt only when the screen reference changed.
					ArgumentUtils.SynchronizeArguments<ServiceStudio.Model.Interfaces.IInputParameter>(this);
				}

				// After import or merge the screen reference may point at an object that no longer
				// fits; the previous value, held by name, is used to rebind it.
				if (reason == ServiceStudio.Model.RefreshReason.ImportedObject || reason == ServiceStudio.Model.RefreshReason.MergedObject)
				{
					if (PreviousEmailScreenValue != null && !IsZombie)
					{
						if (EmailScreen != null)
						{
							// A screen that is still valid makes the stored previous value
							// unnecessary, so it is dropped.
							if (EmailScreenPropertyDescriptor.IsValid(this, EmailScreen))
							{
								PreviousEmailScreenValue = null;
							}
							else
							{
								EmailScreen = EmailScreenPropertyDescriptor.GetValueByPreviousValue(this, PreviousEmailScreenValue);
								if (EmailScreen == null)
								{
									// When no match is found by the previous value, the reference
									// stays registered by name so it can be resolved later, for
									// example once the screen is added.
									OwnerESpace.RegisterNamedReference(this, PreviousEmailScreenValue);
								}
								else
								{
									PreviousEmailScreenValue = null;
								}
							}
						}
						else
						{
							EmailScreen = EmailScreenPropertyDescriptor.GetValueByPreviousValue(this, PreviousEmailScreenValue);
							if (EmailScreen == null)
							{
								OwnerESpace.RegisterNamedReference(this, PreviousEmailScreenValue);
							}
							else
							{
								PreviousEmailScreenValue = null;
							}
						}
					}
				}

				if (reason == ServiceStudio.Model.RefreshReason.ImportedObject || reason == ServiceStudio.Model.RefreshReason.MergedObject)
				{
					// Runs after the rebinding above, so coercion only applies to what is still
					// unresolved and the previous value is kept for later.
					EmailScreenPropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}
			}
			#endregion
			#region Calculated properties

			bool ServiceStudio.Model.Interfaces.IObjectWithWritableName.NameIsOptional
			{
				get
				{
					return false;
				}
			}

			ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor ServiceStudio.Model.Interfaces.IObjectWithWritableName.NamePropertyDescriptor
			{
				get
				{
					return NamePropertyDescriptor;
				}
			}

			#endregion
			#region PropertyCollections

			/// <summary>
			/// Lists the properties of this instance that are specific of this type, including new properties, properties that hide inherited ones and inherited read only properties.
			/// </summary>
			protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if (specificProperties == null)
					{
						specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> { NamePropertyDescriptor, FromPropertyDescriptor, ToPropertyDescriptor, CCPropertyDescriptor, BCCPropertyDescriptor, StoreContentPropertyDescriptor, EmailScreenPropertyDescriptor, new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Arguments, "Arguments"), AttachmentsPropertyDescriptor, new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.AttachmentsTypeConversion, "AttachmentsTypeConversion"), CustomNamePropertyDescriptor, CustomNameIsSuffixPropertyDescriptor, new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Metadata, "Metadata") };
					}
					return specificProperties;
				}
			}

			/// <summary>
			/// Lists the properties of this instance.
			/// </summary>
			protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// The lock on the type guards the lazy build of the shared lists, so
					// concurrent readers never see a half-filled collection.
					lock (typeof(SendEmail))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
						}
						if (propertyCollection == null)
						{
							propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							// Ordering is applied once, when the list is first built; any later
							// change to the order rules needs this cache to be reset.
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}

			#endregion
			#region Calculated Properties

			/// <summary>
			/// Adds all features used by this object and its children to the methods collected in parameter.
			/// Uses the delegate implemented in each particular model object to send the information.
			/// </summary>
			/// <param name="addUsage">The method to serialize this information. Implemented by the visitor class.</param>
			protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> addUsage)
			{
				base.InnerAddModelFeaturesUsages(addUsage);

				// The attachments feature is reported only when the attachments value is actually
				// written to the saved model, so an unused default does not raise the feature
				// requirement.
				if (ServiceStudio.Serialization.BaseXmlSerializer.ValueIsSavedInOml(_attachments))
					addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ReactiveEmailAttachments,AttachmentsPropertyDescriptor);
				if(Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
					addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
			}

			/// <summary>
			/// Always returns true.
			/// Implements IWatchable.IsIndeedWatchable to make the object watchable.
			/// </summary>
			public bool IsIndeedWatchable
			{
				get { return true; }
			}

			/// <summary>
			/// Gets the expected type of the Id (through the Resolve method of ConstantTypeSignature).
			/// </summary>
			/// <param name="context">BE or Timer Action</param>
			/// <returns>The Id type expected by the Send Email node</returns>
			private ServiceStudio.Model.AbstractType GetEmailIdType(AbstractObject context)
			{
				return ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(ServiceStudio.Model.Signatures.ConstantTypeSignature.SignatureType.SentEmailId, this.OwnerESpace);
			}

			#endregion
			#region Type conversions

			/// <summary>
			/// Refreshes the object state and then its type conversions.
			/// </summary>
			/// <param name="reason">The reason for calling the method.</param>
			/// <param name="wasSet">Used to verify if a property or list was set or changed.</param>
			/// <param name="additionalDataGetter">An optional additional data getter function. It may be null</param>
			internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
			{
				base.RefreshState(reason, wasSet, additionalDataGetter);
				// Type conversions depend on the refreshed state, so they are refreshed after the
				// base call and without forcing a rebuild.
				RefreshTypeConversions(false);
			}

			/// <summary>
			/// Refreshes the type conversion of the Attachments property.
			/// </summary>
			/// <param name="force">If true, forces the refresh of the list</param>
			public void RefreshTypeConversions(bool force)
			{
				TypeConversion.Refresh(this, AttachmentsPropertyDescriptor, force);
			}

			/// <summary>
			/// The property descriptor of the Attachments property
			/// </summary>
			public ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor PropertyForMapping
			{
				get { return AttachmentsPropertyDescriptor; }
			}
			#endregion
			#region SpecificCollections

			private IEnumerable<AbstractMetadata> GetMetadataChildren()
			{
				return this.Metadata;
			}
			#endregion
			#region Dispose

			private void DisposeAttachmentsTypeConversion()
			{
				// Disposal expects the conversion to be present; it is cleared here so it is not
				// kept past the node's lifetime.
				DebugExtensions.MustBeSet(AttachmentsTypeConversion);
				this.AttachmentsTypeConversion = null;
			}
			#endregion
			#region Collections Metadata

			/// <summary>
			/// Overrides the existing method to allow the order of the Properties to be customized.
			/// </summary>
			protected override void CustomizePropertiesOrder(List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> properties)
			{
				base.CustomizePropertiesOrder(properties);

				// Attachments and their type-conversion wrapper are moved to the end in this
				// order, so the conversion always directly follows the expression it converts.
				properties.MoveToEnd(AttachmentsPropertyDescriptor);
				// Single throws if the specific list ever holds no wrapper, or more than one, for
				// this collection index.
				properties.MoveToEnd(SpecificPropertyCollection.OfType<ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor>().Single(x => x.CollectionIndex == BridaNia.Model.Implementation.CollectionIndex.AttachmentsTypeConversion));
			}
			#endregion
			#region Dependency tree

			[DebuggerHidden]
			private IEnumerable<AbstractObject> GetBaseReferedObjects()
			{
				return base.ReferedObjects;
			}

			private AbstractObject ForeignToLocalFirst(AbstractObject obj)
			{
				return MatchTree.ForeignToLocal(obj);
			}

			private AbstractObject ForeignToLocalSecond(AbstractObject obj)
			{
				return MatchTree.ForeignToLocal(obj);
			}

			private AbstractObject ForeignToLocalThird(AbstractObject obj)
			{
				return MatchTree.ForeignToLocal(obj);
			}

			private AbstractObject ForeignToLocalFourth(AbstractObject obj)
			{
				return MatchTree.ForeignToLocal(obj);
			}

			private AbstractObject ForeignToLocalFifth(AbstractObject obj)
			{
				return MatchTree.ForeignToLocal(obj);
			}
			#endregion
		}
	}
}
