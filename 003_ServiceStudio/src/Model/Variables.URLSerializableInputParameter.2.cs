namespace ServiceStudio.Model;

using System.Windows.Forms;
using C5;
using BridaNia.Extensions.FormExtensions;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.ExtensibilityWrappers.Commands;
using ServiceStudio.ExtensibilityWrappers.DragDrop;
using ServiceStudio.Forms;
using ServiceStudio.Help;
using ServiceStudio.Import;
using ServiceStudio.MetaModel;
using ServiceStudio.Model.Callbacks;
using ServiceStudio.Model.Definitions.Plugins;
using ServiceStudio.Model.Implementation;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.ModelFeaturesManagement;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.PropertyDescriptors.PropertyGridNaming;
using ServiceStudio.Model.Values;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Style;
using ServiceStudio.Tooling.HelpSystem;
using ServiceStudio.Undo;
using ServiceStudio.UnitLoading;
using ServiceStudio.WeakReferences;
using ServiceStudio.WindowPositioning;
using ServiceStudio.WindowPositioning.AssemblyCoordinates;
using Urls = ServiceStudio.Urls.Urls;

public static partial class Variables
{
    /// <summary>
    /// Represents a URL serializable input parameter.
    /// </summary>
    public sealed class URLSerializableInputParameter : AbstractURLSerializableInputParameter
    {
    }
}
