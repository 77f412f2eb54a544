using ServiceStudio.DesignSystem;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Eventing.Entities.Nodes;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.Parser.SyntaxTree;
using ServiceStudio.Expressions.Parser.SyntaxTree.Nodes;
using ServiceStudio.Expressions.Validations;
using ServiceStudio.FindUsages;
using ServiceStudio.Import;
using ServiceStudio.MeAdvice.Commands;
using ServiceStudio.Model.Facts;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Utils;
using ServiceStudio.Model.Interfaces;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.Model.Types;
using BridaNia.Model.Data;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Logic.Aggregates.SuggestionAggregates;
using BridaNia.Exceptions;
using ServiceStudio.Interface.Forms;
using ServiceStudio.Model.Factories;
using ServiceStudio.Model.Helpers;
using Nodes = ServiceStudio.Eventing.Entities.Nodes;

namespace ServiceStudio.Model {
    public sealed partial class ReferenceEntity : AbstractEntity, IReferenceElement, ISignatureVisibleReferenceElement {
    }
}
