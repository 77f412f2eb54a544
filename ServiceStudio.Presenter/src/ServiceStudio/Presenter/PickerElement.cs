/*
 * Builds tree nodes for a picker. Each node records display data, a value and its parent, and adds
 * itself to that parent's child list when constructed, so a tree is formed just by creating nodes
 * from the top down. Equality follows the value when one is set; otherwise it uses the display
 * name plus the parent, which lets separately created folder nodes match. The extension helpers
 * either produce flat lists of top-level application nodes or attach integration provider and
 * tenant connector nodes under a node that is already selected.
 */
using System;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using System.Collections.Generic;

namespace ServiceStudio.Presenter
{
    public class PickerElement : IPickerElement, ICommandTarget
    {
        /// <summary>
        /// Filled only through AddChild and exposed through Children in insertion order.
        /// </summary>
        private readonly IList<IPickerElement> children;

        public PickerElement(string displayName, object value, IPickerElement parent, bool isPickable, bool isFolder, bool isReadOnly = false, Icon? icon = null, string toolTip = null, bool isCheckable = false)
        {
            this.DisplayName = displayName;
            this.IsFolder = isFolder;
            // A missing icon becomes Icon.Empty, so Icon always holds a value.
            this.Icon = icon ?? Icon.Empty;
            this.IsReadOnly = isReadOnly;
            this.IsPickable = isPickable;
            this.Value = value;
            this.ToolTip = toolTip;
            this.Parent = parent;
            this.children = new List<IPickerElement>();
            this.IsCheckable = isCheckable;

            // Runs last so the parent receives a fully initialised node; a null parent makes this
            // node a root.
            parent?.AddChild(this);
        }

        /// <summary>
        /// Shorthand for a folder node: no value, not pickable and not read-only.
        /// </summary>
        public PickerElement(string displayName, IPickerElement parent) : this(displayName, null, parent, false, true)
        {
        }
        public string DisplayName { get; private set; }
        public Icon Icon { get; private set; }
        public bool IsPickable { get; private set; }
        public bool IsFolder { get; private set; }
        public bool IsReadOnly { get; private set; }
        public object Value { get; private set; }
        public string ToolTip { get; private set; }
        public IPickerElement Parent { get; private set; }
        public IEnumerable<IPickerElement> Children { get { return children; } }
        /// <summary>
        /// Always null for these nodes.
        /// </summary>
        public ESpace OwnerESpace => null;
        public bool IsCheckable { get; }

        public void AddChild(IPickerElement child)
        {
            children.Add(child);
        }


        public override bool Equals(object obj)

        {
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj is PickerElement other)
            {
                // A node with a value never equals a node without one.
                if ((this.Value == null) != (other.Value == null))
                {
                    return false;
                }
                else if (this.Value == null)
                {
                    // Value-less nodes such as folders compare by name and by parent, and the
                    // parent comparison recurses up the tree; two folders with the same name under
                    // equal parents are equal even when they are different instances.
                    return (this.DisplayName == other.DisplayName)
                        && object.Equals(this.Parent, other.Parent);
                }
                else
                {
                    // With a value present, only the value decides; name and parent are ignored.
                    return this.Value.Equals(other.Value);
                }
            }

            return false;
        }

        /// <summary>
        /// Mirrors the branches of Equals so that equal nodes produce equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            if (Value == null)
            {
                // XOR of the name hash and the parent hash matches the name-plus-parent rule in
                // Equals.
                return DisplayName.GetHashCode()
                    ^ ObjectUtils.SafeGetHashCode(Parent);
            }
            else
            {
                return Value.GetHashCode();
            }
        }
    }
}

internal static class PickerElementExtensions
{
    internal static IEnumerable<IPickerElement> ToApplicationPickerElements(this IEnumerable<ServiceStudio.ServerCommunications.API.ApplicationInfo> applications, Func<ServiceStudio.ServerCommunications.API.ApplicationInfo, string> getModelReferenceMessage)
    {
        var pickerElementList = new List<IPickerElement>();
        foreach (var app in applications)
        {
            // Each application becomes a pickable top-level node whose value is the application
            // itself. It is read-only when it is a system application or the segmentation helper
            // marks it read-only, and its tooltip comes from the caller's callback.
            pickerElementList.Add(new PickerElement(app.Name, app, null, true, false, BridaNia.RuntimeCommon.Constants.IsSystemApplication(app.Key) || SegmentationHelper.IsReadOnlyApplication(app.Key), new ServiceStudio.Model.Icon(app.Icon, ServiceStudio.Model.ModelExtensions.ToIcon(BridaNia.RuntimeCommon.Constants.ApplicationIcon)), getModelReferenceMessage(app)));
        }
        return pickerElementList;
    }
    internal static IEnumerable<IPickerElement> ToApplicationOrModulePickerElements(this IEnumerable<ServiceStudio.View.ApplicationOrModuleListEntry> applications, Func<ServiceStudio.View.ApplicationOrModuleListEntry, string> getModelReferenceMessage)
    {
        var pickerElementList = new List<IPickerElement>();
        foreach (var app in applications)
        {
            // Same as above, except that the entry supplies its own icon.
            pickerElementList.Add(new PickerElement(app.Name, app, null, true, false, BridaNia.RuntimeCommon.Constants.IsSystemApplication(app.Key) || SegmentationHelper.IsReadOnlyApplication(app.Key), app.Icon, getModelReferenceMessage(app)));
        }
        return pickerElementList;
    }
    internal static void AddIntegrationProviderElements(this IEnumerable<ServiceStudio.Presenter.IntegrationBuilder.IntegrationProvider> applications, IPickerElement selectedApp, string getModelReferenceMessage)
    {
        foreach (var app in applications)
        {
            // A null or empty icon string yields an empty byte array; otherwise the text is
            // base64-decoded.
            var appIcon = BridaNia.RuntimeCommon.CollectionsExtensions.IsNullOrEmpty(app.Icon) ? new byte[] { } : System.Convert.FromBase64String(app.Icon);
            // The constructor attaches the node to selectedApp, so the local is not needed
            // afterwards. The value is the provider name, so equality among these nodes goes by
            // name, and the string parameter becomes every node's tooltip.
            var pickerElement = new PickerElement(app.Name, app.Name, selectedApp, true, false, false, new ServiceStudio.Model.Icon(appIcon, ServiceStudio.Model.ModelExtensions.ToIcon(BridaNia.RuntimeCommon.Constants.IntegrationIcon)), getModelReferenceMessage);
        }
    }
    internal static void AddTenantConnectorElements(this IEnumerable<ServiceStudio.Presenter.IntegrationBuilder.TenantConnector> applications, IPickerElement selectedApp, string getModelReferenceMessage)
    {
        foreach (var app in applications)
        {
            // Tenant connectors take their image from the provider icon, decoded the same way.
            var appIcon = BridaNia.RuntimeCommon.CollectionsExtensions.IsNullOrEmpty(app.ProviderIcon) ? new byte[] { } : System.Convert.FromBase64String(app.ProviderIcon);
            var pickerElement = new PickerElement(app.Name, app.Name, selectedApp, true, false, false, new ServiceStudio.Model.Icon(appIcon, ServiceStudio.Model.ModelExtensions.ToIcon(BridaNia.RuntimeCommon.Constants.IntegrationIcon)), getModelReferenceMessage);
        }
    }
}
