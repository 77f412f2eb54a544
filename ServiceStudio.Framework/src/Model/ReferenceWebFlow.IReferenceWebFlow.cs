using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;


namespace ServiceStudio.Model
{
    public partial class ReferenceWebFlow : IReferenceWebFlow
    {
    }
}
