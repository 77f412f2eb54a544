/*
 * Records a dragged screen data element as the path of its leaf's model object. Playback resolves
 * that path to the model object. It then asks the aggregator's tree presenters for that object's
 * draggable node and rebuilds the dragged element from it.
 */
using ObfuscationProperties = BridaNia.RuntimeCommon.ObfuscationProperties;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using System;
using System.Linq;

namespace ServiceStudio.Presenter.Recorder
{
    [ObfuscationProperties.DoNotObfuscate]
    class ScreenDataElement : AutoRegistryRecordableSerializer<ScreenDataElement, DraggedScreenDataElement>
    {
        protected override string Encode(DraggedScreenDataElement recordable) =>
            AutoRegistryRecordableSerializer.GetPathWithParent(recordable.Leaf.AsAbstractObject);

        protected override DraggedScreenDataElement Decode(AbstractObject owner, IPresenter forPresenter, string recorded)
        {
            var model = AutoRegistryRecordableSerializer.GetObject(owner, recorded);
            // Tree presenters that return no node are filtered out by the null-conditional and
            // OfType; Single then requires exactly one presenter to supply a draggable node.
            return new DraggedScreenDataElement((forPresenter.Aggregator
                .ChildPresenters
                .OfType<IESpaceTreePresenter>()
                .Select(_ => _.GetNode(model, true)?.AsDraggableObject).OfType<IDraggableObject>()
                .Single() as ITreeElementWithTypeHierarchyRoot)
                .ToEnumerable());
        }
    }
}
