/*
 * Implements the ListRecords widget's property list, its refresh and verification steps, its
 * design-mode toggle and several interface views of its members. RefreshState and
 * InnerRefreshState each run their base first, then react to the properties the wasSet callback
 * reports as changed. Depending on which were set, they bump preview generations, clear cached
 * verification on dependent objects, or bring the widget's Type in line with its source list. The
 * property descriptor list is built once and shared by all instances in static fields;
 * PropertyCollection builds it under a type-wide lock. The data-source, record-list and
 * replace-data interfaces all read from SourceRecordList and its descriptor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.Model.HtmlModel;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio;
using ServiceStudio.Model;
using ServiceStudio.Verify.Extensions;
using ServiceStudio.Scope;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.API;
using BridaNia.Model.Implementation.Enumerations;



namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class ListRecords : AbstractTopLevelWidget,
			BridaNia.Model.UI.IWidget,
			BridaNia.Model.IObject,
			BridaNia.Model.IObjectSignature,
			BridaNia.Model.UI.IWidgetSignature,
			BridaNia.Model.UI.Web.Widgets.IWebWidget,
			BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature,
			BridaNia.Model.UI.Web.Widgets.IListRecordsWidget,
			BridaNia.Model.UI.Web.Widgets.IListRecordsWidgetSignature,
			ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent,
			ServiceStudio.Model.Interfaces.ITopLevelWidgetParent,
			ServiceStudio.Model.Interfaces.IObject,
			ServiceStudio.Undo.ITrackableObject,
			ServiceStudio.Serialization.ISSSerializable,
			ServiceStudio.WeakReferences.IObjectWithIdentifier,
			ServiceStudio.Serialization.IXmlSerializable,
			ServiceStudio.Commands.ICommandTarget,
			ServiceStudio.Import.IImportTarget,
			ServiceStudio.CopyPaste.IPasteTarget,
			ServiceStudio.DragDrop.IDropTarget,
			ServiceStudio.DragDrop.IDraggableObject,
			ServiceStudio.PluginAPI.DragDrop.IDraggableType,
			ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
			ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting,
			ServiceStudio.Model.Interfaces.IWidget,
			ServiceStudio.Model.Interfaces.IContentObject,
			ServiceStudio.Model.Interfaces.IHtmlElementWidget,
			ServiceStudio.Model.HtmlModel.IHtmlElement,
			ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties,
			ServiceStudio.Model.Interfaces.IRecordListCompositeWidget,
			ServiceStudio.Model.Interfaces.ICompositeWidget,
			ServiceStudio.Model.Interfaces.IWidgetWithDataSource,
			ServiceStudio.PluginAPI.Model.UI.IWidgetWithDataSource,
			ServiceStudio.PluginAPI.Model.UI.IWidgetWithIterator,
			ServiceStudio.Model.Interfaces.IWidgetWithDesignMode,
			ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IListRecords,
			ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget,
			ServiceStudio.Model.Interfaces.IAbstractServerWebWidget,
			ServiceStudio.Model.Interfaces.IServerWidget,
			ServiceStudio.Model.Interfaces.IAbstractWebWidget,
			ServiceStudio.Model.Interfaces.IObjectWithTypeDependentOnRecordDefinition,
			ServiceStudio.Model.Interfaces.IReferedInScope,
			ServiceStudio.Model.Interfaces.IReferedByName,
			ServiceStudio.Model.Interfaces.IObjectWithWritableName,
			ServiceStudio.Model.Interfaces.IReferer,
			ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget,
			ServiceStudio.PluginAPI.Model.IReferenceableObject,
			ServiceStudio.PluginAPI.Model.IModelObjectWithName,
			ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor
		{
			// Shared by every ListRecords instance and filled on first read of
			// SpecificPropertyCollection.
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			// The cached combined list that PropertyCollection returns; once built it is never
			// rebuilt.
			private static List<IPropertyDescriptor> propertyCollection;
			// Runs the base refresh first, then handles only the properties this widget adds.
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);

				// Only a change to line separator, line count, style or design mode alters the
				// preview; any other property set here leaves the preview generations unchanged.
				if (wasSet(LineSeparatorPropertyMetadata) || wasSet(LineCountPropertyMetadata) || wasSet(StylePropertyMetadata) || wasSet(DesignModePropertyMetadata))
				{
					IncreasePreviewGeneration(ContentObjectChangeType.Self);
					// Referers show this widget in their own previews, so their generations are
					// bumped along with this one.
					IncreaseReferersPreviewGeneration();
				}

				// Type and MasterEntity are coerced again only when the object came in through an
				// import or a merge; ordinary edits skip this step.
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
					MasterEntityPropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}
			}

			#region IObjectWithWritableName

				// Through this interface the name is required, because the answer is always false.
				bool IObjectWithWritableName.NameIsOptional
				{
					get { return false; }
				}

				PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
				{
					get { return NamePropertyDescriptor; }
				}
			#endregion

            #region PropertyCollection
			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					// When reached through PropertyCollection, this runs inside that getter's lock
					// on typeof(ListRecords).
					if (specificProperties == null)
					{
						// The order here is the order before CustomizePropertiesOrder runs; the
						// last two entries expose the ChildWidgets and ExtendedProperties
						// collections as properties.
						specificProperties = new List<IPropertyDescriptor>
						{
							NamePropertyDescriptor,
							SourceRecordListPropertyDescriptor,
							TypePropertyDescriptor,
							MasterEntityPropertyDescriptor,
							EmptyMessagePropertyDescriptor,
							LineSeparatorPropertyDescriptor,
							LineCountPropertyDescriptor,
							StartIndexPropertyDescriptor,
							StylePropertyDescriptor,
							EmptyMessageStylePropertyDescriptor,
							DesignModePropertyDescriptor,
							new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ChildWidgets, "ChildWidgets"),
							new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, "ExtendedProperties")
						};
					}
					return specificProperties;
				}
			}

			protected override List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// Locking on the type object means only one thread at a time can run the first
					// build of the shared lists.
					lock (typeof(ListRecords))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new List<IPropertyDescriptor>();
						}
						if (propertyCollection == null)
						{
							propertyCollection = new List<IPropertyDescriptor>();
							// Inherited descriptors go first and specific ones after, and then the
							// combined list may be reordered.
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							// After this reorder the list is stored and handed out as is, so later
							// changes to either source list do not reach it.
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}

			public override PropertyDescriptor GetStyleProperty()
			{
				return StylePropertyDescriptor;
			}

			// A name change clears the cached verification of each AjaxRefresh node that points to
			// this exact widget, so those nodes are checked again against the new name.
			protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
			{
				base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
				if (ReferenceEquals(metadata, NamePropertyMetadata))
				{
					this.ReferersOfType<Nodes.AjaxRefresh>()
						.Where(e => ReferenceEquals(e.WidgetOrWebBlock, this))
						.Apply(o => o.InvalidateSelfVerifyCache());
				}
			}
            #endregion

			// The base refresh runs first, then two steps follow, each keyed to the properties
			// that were set.
			internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				#region Auto Generated
				base.RefreshState(reason, wasSet, additionalDataGetter);

				if (wasSet(SourceRecordListPropertyMetadata) || wasSet(StartIndexPropertyMetadata) || wasSet(LineCountPropertyMetadata))
				{
					// A change to the source list, start index or line count clears cached
					// verification on the objects this helper returns; it is told whether the
					// source list itself changed.
					ForEachAndMaxRecordsMismatch.GetBoundsCoherenceDependentObjects(this, wasSet(SourceRecordListPropertyMetadata))
						.Apply(o => o.InvalidateSelfVerifyCache());
				}

				if (wasSet(SourceRecordListPropertyMetadata))
				{
					// Only a new source list brings the widget's Type back in line, which keeps
					// ElementType tied to the bound list.
					ScopeUtils.SyncronizeType(this);
				}
				#endregion
			}

			#region Methods

			internal override void InnerVerify(Action<VerifyMessage> addMessage)
			{
				#region Auto Generated
				base.InnerVerify(addMessage);
				// The check for missing widget content runs after the base messages, so its
				// messages come after them.
				MissingWidgetContent.VerifyMissingWidgetContent(this, addMessage);
				
				#endregion
			}

			public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
			{
				return ModelExtensions.InnerGetBasicExtendedPropertiesPredefinedValues(this);
			}

			#endregion

			#region IRecordListCompositeWidget
				PropertyDescriptor IRecordListCompositeWidget.SourceRecordListPropertyDescriptor
				{
					get { return SourceRecordListPropertyDescriptor; }
				}

				PropertyDescriptor IRecordListCompositeWidget.StartIndexPropertyDescriptor
				{
					get { return StartIndexPropertyDescriptor; }
				}
			#endregion

			#region IWidgetWithDataSource
				PropertyDescriptor ServiceStudio.Model.Interfaces.IWidgetWithDataSource.DataSourcePropertyDescriptor
				{
					get { return SourceRecordListPropertyDescriptor; }
				}
			#endregion

			public override bool ShowPermanentHighlight
			{
				get { return true; }
			}

			// Derived from Type: with Type set to a list of some record R, this returns R, and
			// with Type null it returns null. The setter goes the other way: given R it stores
			// OwnerESpace.GetListType(R) in Type, and given null it clears Type.
			public AbstractType ElementType
			{
				get
				{
					if (Type != null)
					{
						return Type.ElementType;
					}
					return null;
				}
				set
				{
					Type = value == null ? null : OwnerESpace.GetListType(value);
				}
			}

			IBuiltinWidgetKind IBuiltinWidget.Kind
			{
				get { return AbstractTopLevelWidgetKind<ListRecords.Kind>.Instance; }
			}

			#region IWidgetWithReplaceableDataDescriptor
				ServiceStudio.PluginAPI.Model.UI.IWidget IWidgetWithReplaceableDataDescriptor.ContextForAfterReplaceData
				{
					// A null context and AfterReplaceWidgets.None together mean no widgets are
					// processed after the data is replaced.
					get { return null; }
				}

				AfterReplaceWidgets IWidgetWithReplaceableDataDescriptor.WidgetTypesToProcess
				{
					get
					{
						return AfterReplaceWidgets.None;
					}
				}

				IWidgetDataSource IWidgetWithReplaceableDataDescriptor.DataSource
				{
					get
					{
						// The data source comes from SourceRecordList; what TryGetDataSource
						// returns when none can be found is decided there.
						return DataSourceOperations.TryGetDataSource(SourceRecordList);
					}
				}
			#endregion

			#region IWidgetWithDesignMode
				DesignMode IListRecords.GetDesignMode()
				{
					return DesignMode;
				}

				// Only these two modes can be chosen, in this order.
				IEnumerable<DesignMode> IWidgetWithDesignMode.ModesAllowed
				{
					get
					{
						yield return DesignMode.Collapsed;
						yield return DesignMode.Expanded;
					}
				}

				// The tooltip names the action a click performs: Collapsed gives "Expand", while
				// Expanded or no mode gives "Collapse". Any other enum value throws
				// InvalidOperationException.
				string IWidgetWithDesignMode.TooltipForMode(DesignMode? mode)
				{
					if (!mode.HasValue)
					{
						return "Collapse";
					}
					switch (mode.Value)
					{
						case DesignMode.Collapsed:
							return "Expand";
						case DesignMode.Expanded:
							return "Collapse";
						default:
							throw new InvalidOperationException("Unknown or invalid design mode: " + mode);
					}
				}
			#endregion
		}
	}
}
