/*
 * Describes a web block instance to the property system and the editor: which properties it lists
 * and in what order, when the parent edit record property is shown, which icon it takes, whether
 * drops may set its default property, and which data source replace-data operations use. The
 * descriptor lists are static, so they are built once per type and shared by every instance, and
 * the full list is built under a lock on the type from the inherited part followed by the specific
 * part. A change of the source web block also invalidates the cached self-verification of the
 * instance's OnNotify children. The data source offered for replacement is the writable source
 * used most often by the instance.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Plugins;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using SkiaSharp;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.HtmlModel;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Expressions;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class WebBlockInstance : WebWidgets.AbstractWebBlockInstance, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebBlockInstanceWidget, BridaNia.Model.UI.Web.Widgets.IWebBlockInstanceWidgetSignature, ServiceStudio.Model.Interfaces.IWidgetThatCanSubmit, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecordAndValidation, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IWebBlockInstance, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractWebBlockInstance, ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget, ServiceStudio.Model.Interfaces.IPlaceholdersConsumer, ServiceStudio.Model.Interfaces.IServerPlaceholdersConsumer, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithCalculatedName, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IWebBlockInstance, ServiceStudio.PluginAPI.Model.UI.IWidgetWithPlaceholders, ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor
        {
			// Static, so every WebBlockInstance shares this one list once it is built.
			private static List<IPropertyDescriptor> specificProperties;
			// Static list of inherited descriptors, built the first time PropertyCollection is
			// read.
			private static List<IPropertyDescriptor> inheritedProperties;
			// Static combined list; once built it is returned as is, so later changes to the two
			// source lists do not reach it.
			private static List<IPropertyDescriptor> propertyCollection;
            #region Properties and fields
                        
			// Builds the specific list on first read and returns the same list object afterwards,
			// so all instances share it and see any change made to it.
			protected override List<IPropertyDescriptor> SpecificPropertyCollection {
				get { 
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            ParentEditRecordPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.OnNotify, "OnNotify"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomEventHandlers, "CustomEventHandlers"),
                        };
                    }
					return specificProperties;
				}
			}
          
			protected override List<IPropertyDescriptor> PropertyCollection {
				get {
					// Locking on the type object makes concurrent first reads build the inherited
					// and combined lists only once.
					lock (typeof(global::ServiceStudio.Model.WebWidgets.WebBlockInstance))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>
                            {
                                AbstractWebBlockInstance.NamePropertyDescriptor,
                                AbstractWebBlockInstance.SourceWebBlockPropertyDescriptor,
                                new ChildrenWrapperPropertyDescriptor(CollectionIndex.Arguments, "Arguments"),
                            };
                        }
                        // Before reordering, the order is Name, SourceWebBlock, Arguments,
                        // ParentEditRecord, OnNotify, CustomEventHandlers; the list is handed to
                        // CustomizePropertiesOrder before it is cached, and it is never rebuilt
                        // afterwards.
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
					    return propertyCollection;
					}
				}
			}
			
			// Base invalidation runs first; only a change of the source web block metadata also
			// touches the OnNotify children, so their self-verify results are worked out again
			// against the new source block.
			protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

                if (metadata == AbstractWebBlockInstance.SourceWebBlockPropertyMetadata)
                {
                    this.GetDirectChildrenOfType<WebWidgetEvents.OnNotify>().Apply(o => o.InvalidateSelfVerifyCache());
                    return;
                }
            }

            internal override string GetPropertyGroupOverride(PropertyDescriptor prop)
            {
				return base.GetPropertyGroupOverride(prop);
            }

			// True only when an OnNotify handler exists and it has a destination; either one
			// missing means the instance cannot submit.
			bool IWidgetThatCanSubmit.CanSubmit {get { return OnNotify != null && OnNotify.Destination != null; } }
			
			// The parent edit record property is visible only when a source web block is set and
			// that block has validation behavior; every other property falls back to the base
			// rule.
			internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
			{
				if (prop == ParentEditRecordPropertyDescriptor)
				{
					return (SourceWebBlock != null && SourceWebBlock.HasValidationBehavior);
				}
				return base.PropertyIsUserVisible(prop);
			}

			// Visibility of the parent edit record property, read through the same rule as
			// PropertyIsUserVisible.
			public bool ParentEditRecordPropertyIsUserVisible
			{
				get { return PropertyIsUserVisible(ParentEditRecordPropertyDescriptor); }
			}

			// An instance with a source web block shows that block's icon; without one, the base
			// widget icon is shown.
			public override Icon Icon
			{
				get
				{
					if (SourceWebBlock != null)
					{
						return SourceWebBlock.AsAbstractObject.Icon;
					}

					return base.Icon;
				}
			}

			// Drops may set the default property only while no source web block is chosen; once
			// one is set, a drop cannot replace it this way.
			public override bool AllowsDropsToSetDefaultProperty()
			{
				return SourceWebBlock == null;
			}
			#endregion
            #region Internal operations
			IBuiltinWidgetKind IBuiltinWidget.Kind
			{
				get
				{
					return WebWidgets.WebBlockInstance.Kind.Instance;
				}
			}

			// Custom tells the replace-data process that this widget handles its own widget types
			// after a replacement.
			AfterReplaceWidgets IWidgetWithReplaceableDataDescriptor.WidgetTypesToProcess
			{
				get { return AfterReplaceWidgets.Custom; }
			}

			// No widget context is given for after-replace processing.
			ServiceStudio.PluginAPI.Model.UI.IWidget IWidgetWithReplaceableDataDescriptor.ContextForAfterReplaceData
			{
				get { return null; }
			}

			// Worked out again on each read, so it follows the instance's current data sources.
			IWidgetDataSource IWidgetWithReplaceableDataDescriptor.DataSource
			{
				get { return GetMostUsedDataSource(); }
			}

			#endregion           
            #region Private operations
            
            private IEnumerable<AbstractMetadata> GetMetadata()
            {
                return Metadata;
            }

            private IEnumerable<WebWidgets.PlaceholderArgument> GetPlaceholderArguments()
            {
                return PlaceholderArguments;
            }

            // MustBeSet is called on the current OnNotify before the property is set to null.
            private void ClearOnNotify()
            {
                OnNotify.MustBeSet();
                OnNotify = null;
            }

            // DebuggerHidden makes the debugger step over this method when stepping through code.
            [global::System.Diagnostics.DebuggerHidden]
            private IEnumerable<global::ServiceStudio.Model.AbstractObject> GetBaseReferedObjects()
            {
                return base.ReferedObjects;
            }

		    #endregion

			// The placeholders exposed through the plugin API are the instance's placeholder
			// arguments.
			IEnumerable<ServiceStudio.PluginAPI.Model.UI.IWidgetWithChildren> ServiceStudio.PluginAPI.Model.UI.IWidgetWithPlaceholders.Placeholders {
                get {
                    return PlaceholderArguments;
                }
            }

            #region Private operations 
            
            // Groups the instance's data sources after dropping read-only ones and picks the most
            // frequent; for sources A, B, A and read-only C, the filtered list A, B, A gives
            // groups A:2 and B:1, so A is returned. On a tie the group seen first wins, since
            // GroupBy keeps first-appearance order and OrderByDescending is stable; with no
            // writable source the result is null.
            private IWidgetDataSource GetMostUsedDataSource()
            {
                return GetDataSources(this)
                    .Where(source => !source.ReadOnly)
                    .GroupBy(src => src)
                    .Select(n => new {widgetDataSource = n.Key, count = n.Count()})
                    .OrderByDescending(n => n.count)
                    .Select(group => group.widgetDataSource)
                    .FirstOrDefault();
            }
            #endregion
        }
    }
} // End of namespace ServiceStudio.Model
