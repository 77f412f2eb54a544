using BridaNia.ObjectKeys;
using ObjectKeys = BridaNia.ObjectKeys;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class TutorialWidgets { }
}
