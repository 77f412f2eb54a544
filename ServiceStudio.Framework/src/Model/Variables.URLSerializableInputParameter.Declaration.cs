namespace ServiceStudio.Model;

using C5;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

public static partial class Variables
{
    /// <summary>
    /// Represents a URL serializable input parameter.
    /// </summary>
    public sealed partial class URLSerializableInputParameter : AbstractURLSerializableInputParameter
    {
    }
}
