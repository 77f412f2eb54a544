/*
 * Records a custom-object drag kind by its display name. On playback it searches the tool entries
 * of the single tools presenter under the aggregator for the one custom-object entry with that
 * name. Single throws when there is not exactly one tools presenter or one matching entry.
 */
using System;
using System.Linq;
using ServiceStudio.Framework.Recorder;
using BridaNia.RuntimeCommon.ObfuscationProperties;

namespace ServiceStudio.Presenter.Recorder
{
    [DoNotObfuscate]
    class CustomObjectKind : AutoRegistryRecordableSerializer<CustomObjectKind, CustomObjectDraggableKind >
    {
        protected override string Encode(CustomObjectDraggableKind recordable)
        {
            return recordable.DisplayName;
        }

        protected override CustomObjectDraggableKind Decode(ServiceStudio.Model.AbstractObject owner, IPresenter forPresenter, string recorded)
        {
            return (CustomObjectDraggableKind )forPresenter.Aggregator.ChildPresenters.OfType<IToolsPresenter>().Single().GetToolEntries().Single(entry => entry.ToolEntryKind == View.ToolEntry.ToolEntryKindEnum.CustomObject && entry.Name == recorded).DraggableObject;
        }
    }
}
