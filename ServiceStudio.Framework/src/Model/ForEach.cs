/*
 * Implements the model's For Each loop node. Explicit interface members expose the node's label,
 * maximum iterations, record list, start index and outgoing links to the public model API. The
 * Target and CycleTarget members read and set the node's Sequence and Cycle links. The private
 * setters change a field under the write lock, record an undo step beforehand, and raise a
 * property update.
 */
using System.Collections.Generic;
using System.Linq;

using C5;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Import;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;

using BridaNia.Model.Logic.Nodes;
using ServiceStudio.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Model
{
    #pragma warning disable RCS1168 // Make field read-only.
    public static partial class Nodes
    {
        [ModelFactory(typeof(BridaNia.Model.Logic.Nodes.IForEachNode), true)]
        public sealed partial class ForEach : AbstractNode, BridaNia.Model.Logic.Nodes.IForEachNode, IBreakpointable,
            IObjectWithWritableLabel, IObjectWithProfilerMetrics, PluginAPI.Commands.ICustomCommandTarget
        {
            #region IFlowNode View

            /// <summary>
            /// Builds a new sequence view over Metadata each time this is read, instead of
            /// returning a stored one.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata =>
                new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);

            /// <summary>
            /// A node without text resources gives an empty sequence instead of null.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

            /// <summary>
            /// New metadata is created through ModelFactory with this node as the parent and a null
            /// key.
            /// </summary>
            T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy)
            {
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion IFlowNode View

            #region IActionNode View

            IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.Connectors => Links.OfV1Type<BridaNia.Model.Logic.IActionConnector>();

            IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.IncomingConnectors => InLinks.OfV1Type<BridaNia.Model.Logic.IActionConnector>();
            #endregion IActionNode View

            #region IForEachNode View

            string BridaNia.Model.Logic.Nodes.IForEachNode.Label
            {
                get => Label;
                set => Label = value;
            }

            /// <summary>
            /// The API's MaximumIterations maps to the Maximum expression; its string setter
            /// forwards to SetMaximum.
            /// </summary>
            BridaNia.Model.IExpression BridaNia.Model.Logic.Nodes.IForEachNode.MaximumIterations { get => Maximum; }

            void BridaNia.Model.Logic.Nodes.IForEachNode.SetMaximumIterations(string value) => SetMaximum(value);

            BridaNia.Model.IExpression BridaNia.Model.Logic.Nodes.IForEachNode.RecordList { get => RecordList; }

            void BridaNia.Model.Logic.Nodes.IForEachNode.SetRecordList(string value) => SetRecordList(value);

            BridaNia.Model.IExpression BridaNia.Model.Logic.Nodes.IForEachNode.StartIndex { get => StartIndex; }

            void BridaNia.Model.Logic.Nodes.IForEachNode.SetStartIndex(string value) => SetStartIndex(value);

            BridaNia.Model.Logic.Nodes.IActionNode BridaNia.Model.Logic.Nodes.IForEachNode.Target
            {
                // Target uses the Sequence link and CycleTarget the Cycle link. The factory lambda
                // passed to SetTarget builds the link to the given node and is needed only when
                // SetTarget creates a new link.
                get => (BridaNia.Model.Logic.Nodes.IActionNode)GetTarget<Links.Sequence>();
                set => SetTarget<Links.Sequence>(value, () => new Links.Sequence(this, ((AbstractNode)value)));
            }

            BridaNia.Model.Logic.Nodes.IActionNode BridaNia.Model.Logic.Nodes.IForEachNode.CycleTarget
            {
                get => (BridaNia.Model.Logic.Nodes.IActionNode)GetTarget<Links.Cycle>();
                set => SetTarget<Links.Cycle>(value, () => new Links.Cycle(this, ((AbstractNode)value)));
            }
            #endregion IForEachNode View

            private void SetLabel(string value, SetReason reason)
            {
                // The value is normalized before the comparison, so input that normalizes to the
                // current label changes nothing and records no undo step.
                value = value.FixEmptyStringAndRemoveNewLines();

                if (_label != value)
                {
                    EnterWriteLock();
                    
                    try
                    {
                        // The undo step is recorded before the field changes, under the same write
                        // lock, so undoing it restores the previous label.
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _labelGetter, _labelSetter, LabelPropertyDescriptor.PropertyCSharpType);
                        _label = value;
                        OnPropertyUpdate(LabelPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            private void SetRecordList(AbstractExpression value, SetReason reason)
            {
                // The comparison is by reference, so an equal but separate expression object still
                // counts as a change.
                if (!ReferenceEquals(_recordList, value))
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _recordListGetter, _recordListSetter, RecordListPropertyDescriptor.PropertyCSharpType);
                        _recordList = value;

                        // The undo step is always recorded, but the property update is not raised
                        // when SkipPropertyUpdate returns true for the new value.
                        if (!SkipPropertyUpdate(value)) OnPropertyUpdate(RecordListPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            public sealed override AbstractNodeKind AbstractNodeKind => AbstractNodeKind<ForEach.Kind>.Instance;
        }
    }
    #pragma warning restore RCS1168 // Make field read-only.
}
