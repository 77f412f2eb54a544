using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Visitors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

using DataStructureWithDictionary = ServiceStudio.Common.Pair<ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Model.WeakReferences.WeakReferenceDictionary>;
using CollectionMetadata = ServiceStudio.Undo.CollectionMetadata;
using ServiceAction = ServiceStudio.Model.ServerWeb.ServiceAction;

namespace ServiceStudio.Model
{
    public partial class ReferenceWebFlow : IReferenceWebFlow
    {
    }
}
