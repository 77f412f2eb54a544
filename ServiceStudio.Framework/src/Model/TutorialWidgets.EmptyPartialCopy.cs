using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
public static partial class TutorialWidgets
{
}
}
