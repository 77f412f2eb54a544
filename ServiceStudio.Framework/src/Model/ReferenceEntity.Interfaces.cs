using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.Interfaces;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.Model.Types;
using BridaNia.Model.Data;
using BridaNia.Model.Logic.Aggregates;

namespace ServiceStudio.Model {
    public sealed partial class ReferenceEntity : AbstractEntity, IReferenceElement, ISignatureVisibleReferenceElement {
    }
}
