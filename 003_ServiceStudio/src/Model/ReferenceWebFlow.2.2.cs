using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

using DataStructureWithDictionary = ServiceStudio.Common.Pair<ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Model.WeakReferences.WeakReferenceDictionary>;

namespace ServiceStudio.Model
{
    public partial class ReferenceWebFlow : IReferenceWebFlow
    {
    }
}
