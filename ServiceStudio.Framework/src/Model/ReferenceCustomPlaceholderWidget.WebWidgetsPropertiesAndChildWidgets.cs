/*
 * Models a placeholder slot inside a custom widget, identified by its template name, which is used
 * to find the matching placeholder in the parent custom widget's descriptor. During a merge the
 * foreign template name is copied in unless the merge skips it. After a merge or a state refresh,
 * a set template name raises a property update or bumps the preview generations. Property
 * descriptors are built lazily into static lists shared by every instance. The child-widget and
 * iterator interface members throw InvalidOperationException, and the HTML and CSS members return
 * nothing or empty values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Scope;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        [Serializable]
        public sealed partial class ReferenceCustomPlaceholderWidget : AbstractReferenceServerWebWidget,
            ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets,
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ICustomPlaceholderWidget,
            ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget,
            ServiceStudio.Model.Interfaces.IWebCustomPlaceholderWidget
        {
            /// <summary>
            /// Static, so one list per type, built on first access and shared by all instances.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Runs the base merge events first, then raises the TemplateName update only when the
            /// wasSet predicate reports that the merge changed it.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(TemplateNamePropertyMetadata))
                {
                    OnPropertyUpdate(TemplateNamePropertyMetadata);
                }
            }

            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // Cast before the skip check, so a matched foreign object of another type throws
                // InvalidCastException even when the template name would be skipped.
                var foreign = (ReferenceCustomPlaceholderWidget)Match.ForeignObject;

                // A skipped template name is recorded so the caller knows it was not merged, and
                // the early return leaves the local value untouched.
                if (Match.SkipProperty(TemplateNamePropertyMetadata))
                {
                    skippedProperties.Add(TemplateNamePropertyMetadata);
                    return;
                }

                // Passes SetReason.Merge so the setter can tell merge writes apart from user
                // edits.
                SetTemplateName(foreign.TemplateName, SetReason.Merge);
            }

            public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new ReferenceCustomPlaceholderWidgetScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ReferenceCustomPlaceholderWidgetScopeCache(this);
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // A changed template name changes which placeholder this widget maps to, so its
                // own preview and those of its referers are regenerated.
                if (wasSet(TemplateNamePropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Lazy build without the type lock; PropertyCollection calls this while
                    // holding the lock.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            new ChildrenWrapperPropertyDescriptor((CollectionIndex.Children), "ChildWidgets"),
                        };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locks on the Type object, so all instances share one lock while the static
                    // lists are first built.
                    lock (typeof(ReferenceCustomPlaceholderWidget))
                    {
                        if (inheritedProperties == null)
                        {
                            // Left empty here, so the combined collection holds only the specific
                            // descriptors, in this case the single ChildWidgets wrapper, after
                            // CustomizePropertiesOrder.
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // The ordering is applied once and then cached with the list, so later
                            // callers get the same order without recomputing it.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// The placeholder adds no CSS properties of its own or inherited ones; both methods
            /// leave the dictionary as passed.
            /// </summary>
            public void GetCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary)
            {
                return;
            }

            public void GetInheritedCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary)
            {
                return;
            }

            /// <summary>
            /// The placeholder renders no tag and no classes: an empty string and an empty array,
            /// never null.
            /// </summary>
            public string HtmlTag
            {
                get { return string.Empty; }
            }

            public string[] CssClasses
            {
                get { return Array.Empty<string>(); }
            }

            /// <summary>
            /// These widget-collection members throw when reached through the interfaces, so
            /// callers must not enumerate or create children through them.
            /// </summary>
            ServiceStudio.PluginAPI.Model.UI.ICustomWidget ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget(ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor) => throw new InvalidOperationException();
            WidgetType ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget<WidgetType>() => throw new InvalidOperationException();
            IEnumerable<ServiceStudio.PluginAPI.Model.UI.IWidget> ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.Widgets => throw new InvalidOperationException();
            IEnumerable<AbstractWidget> ServiceStudio.Model.Interfaces.IWebCustomPlaceholderWidget.ChildWidgets => throw new InvalidOperationException();
            /// <summary>
            /// Single throws unless exactly one placeholder in the parent's descriptor has this
            /// template name; for example, a name "Content" that matches no entry or matches two
            /// entries raises InvalidOperationException.
            /// </summary>
            public ServiceStudio.PluginAPI.Descriptors.Placeholder PlaceholderDescriptor => Parent.CustomWidgetDescriptor.Placeholders.Single(p => p.Name == TemplateName);
            public bool IsIteratorPlaceholder => false;
            /// <summary>
            /// The iterator accessor always throws, which matches IsIteratorPlaceholder returning
            /// false.
            /// </summary>
            ServiceStudio.PluginAPI.Descriptors.Properties.RecordListProperty ServiceStudio.Model.Interfaces.IWebCustomPlaceholderWidget.IteratedListProperty => throw new InvalidOperationException("Not an iterator placeholder");
            ServiceStudio.PluginAPI.Model.UI.IWidget ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.GetChildAtIndex(int index) => throw new InvalidOperationException();
            /// <summary>
            /// Casts the result of GetParent, so this throws InvalidCastException if the parent
            /// does not implement ICustomWidget.
            /// </summary>
            ServiceStudio.PluginAPI.Model.UI.ICustomWidget ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget.Parent => (ServiceStudio.PluginAPI.Model.UI.ICustomWidget)GetParent();
        }
    }
}
