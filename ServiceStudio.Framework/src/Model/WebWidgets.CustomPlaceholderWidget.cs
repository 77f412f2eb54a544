/*
 * Adds user-interface and plug-in API behavior to the placeholder widget, mostly by deferring to
 * the parent CustomWidget and its CustomWidgetDescriptor. Visibility, display name, icon, allowed
 * child kinds and drop handling all come from the parent. The placeholder's Name is its
 * TemplateName, which also keys the descriptor lookup and the merge identity, and the placeholder
 * emits no HTML tag or CSS of its own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Concurrency;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Plugins.UI;
using ServiceStudio.Hashes;
using ServiceStudio.Model.API;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.WeakReferences;
using AbstractObject = ServiceStudio.Model.AbstractObject;
using AbstractObjectKind = ServiceStudio.Model.AbstractObjectKind;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class CustomPlaceholderWidget : IWebCustomPlaceholderWidget, IWidgetThatCanHandleDrop,
            PluginAPI.Model.UI.IObjectWithWidgets, PluginAPI.Model.UI.IPlaceholderWidget
        {
            #region Properties

            public sealed override bool IsUserVisible
            {
                // Hidden when IsSingle() is true for the parent's placeholders, matching how
                // CustomWidget lifts a single placeholder's children into its own.
                get { return !Parent.ChildPlaceholders.IsSingle(); }
            }

            PluginAPI.Model.UI.ICustomWidget global::ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget.Parent => (PluginAPI.Model.UI.ICustomWidget)GetParent();

            public override string Name
            {
                get { return TemplateName; }
            }

            public override string DisplayName
            {
                get { return Parent.CustomWidgetDescriptor.GetPlaceholderDisplayName(Name); }
            }

            public PluginAPI.Descriptors.Placeholder PlaceholderDescriptor
            {
                get
                {
                    // Single throws InvalidOperationException if no placeholder, or more than one,
                    // has a Name equal to TemplateName.
                    return Parent.CustomWidgetDescriptor.Placeholders
                        .Single(p => ((BridaNia.Model.Plugins.UI.Placeholder)p).Name == TemplateName);
                }
            }

            public bool IsIteratorPlaceholder
            {
                get { return false; }
            }

            RecordListProperty IWebCustomPlaceholderWidget.IteratedListProperty
            {
                // Always throws, in line with IsIteratorPlaceholder being false.
                get { throw new InvalidOperationException("Not an iterator placeholder"); }
            }

            IEnumerable<AbstractWidget> IWebCustomPlaceholderWidget.ChildWidgets
            {
                get { return ChildWidgets; }
            }

            #endregion Properties

            #region IWidget implementation

            /// <summary>
            /// Left empty: this placeholder adds no CSS properties of its own.
            /// </summary>
            public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }

            public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }

            public string HtmlTag { get { return ""; } }
            public string[] CssClasses { get { return new string[] { }; } }

            public override bool AllowsChildKind(AbstractWidgetKind kind)
            {
                // The parent decides which kinds this placeholder accepts, passing the placeholder
                // itself so the answer can differ per placeholder.
                return Parent.AllowsChildKind(kind, (PluginAPI.Model.UI.IWidget)this);
            }

            protected override Icon InnerGetIcon()
            {
                var descriptor = Parent.CustomWidgetDescriptor;
                // Falls back to the base icon when there is no descriptor or the descriptor has no
                // icon name for this placeholder.
                if (descriptor != null)
                {
                    var iconName = descriptor.GetPlaceholderIcon(Name);
                    if (iconName != null)
                    {
                        return iconName.ToIcon();
                    }
                }
                return base.InnerGetIcon();
            }

            protected override MergeId InnerGetMergeId()
            {
                // The merge identity is keyed by TemplateName, so placeholders with equal template
                // names are matched during a merge.
                return new MergeId(this, TemplateName);
            }

            #endregion

            #region IObjectWithWidgets implementation

            PluginAPI.Model.UI.ICustomWidget PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget(CustomObjectDescriptor customObjectDescriptor)
            {
                // Passes null as the third argument to PluginExtensions.CreateWidget.
                return PluginExtensions.CreateWidget(this, customObjectDescriptor, null);
            }

            WidgetType PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget<WidgetType>()
            {
                return LegacyWidgetFactory.CreateWidget<WidgetType>(this);
            }

            PluginAPI.Model.UI.IWidget PluginAPI.Model.UI.IObjectWithWidgets.GetChildAtIndex(int index)
            {
                // Indexes ChildWidgets directly without any range check of its own.
                return ChildWidgets[index];
            }

            IEnumerable<PluginAPI.Model.UI.IWidget> PluginAPI.Model.UI.IObjectWithWidgets.Widgets
            {
                get { return ChildWidgets; }
            }

            #endregion

            #region Drop

            DropResult IWidgetThatCanHandleDrop.TryHandleDrop(DropParameters dropParameters, ServiceStudio.Model.AbstractWidget realDropTarget, out DropHandleType handleType)
            {
                // A drop onto the placeholder is forwarded to the parent with
                // DropRelativePosition.Inside.
                return Parent.TryHandleDrop(dropParameters, realDropTarget, DropRelativePosition.Inside, out handleType);
            }

            DropResult IWidgetThatCanHandleDrop.TryHandleDropBeforeOrAfter(DropParameters dropParameters, ServiceStudio.Model.AbstractWidget realDropTarget, bool after, out DropHandleType handleType)
            {
                // A true after maps to After and false maps to Before, with the parent doing the
                // handling.
                return Parent.TryHandleDrop(dropParameters, realDropTarget, after ? DropRelativePosition.After : DropRelativePosition.Before, out handleType);
            }

            #endregion
        }
    }
}
