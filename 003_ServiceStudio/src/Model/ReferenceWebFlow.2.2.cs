using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.TypeSystem;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyConditions;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Serialization;
using ServiceStudio.Model.Validators;
using ServiceStudio.Model.Visitors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.UndoStoredObjects;
using ServiceStudio.WeakReferences;
using ServiceStudio.WidgetManifestSystem;

using DataStructureWithDictionary = ServiceStudio.Common.Pair<ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Model.WeakReferences.WeakReferenceDictionary>;
using CollectionMetadata = ServiceStudio.Undo.CollectionMetadata;
using ServiceAction = ServiceStudio.Model.ServerWeb.ServiceAction;

namespace ServiceStudio.Model
{
    public partial class ReferenceWebFlow : IReferenceWebFlow
    {
    }
}
