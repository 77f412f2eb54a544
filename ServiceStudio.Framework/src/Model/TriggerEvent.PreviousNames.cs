/*
 * Exposes a trigger event's former name to code that reads IObjectThatTriggersEvent, as a sequence
 * of zero or one names taken from the event value it held before.
 */
namespace ServiceStudio.Model
{
    using C5;
    using BridaNia.Model;
    using BridaNia.Model.Logic.Nodes;
    using BridaNia.MetaModel;
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.MetaModel.ModelFeatures;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.Import;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using static ServiceStudio.ModelFeatures.ModelFeatures;

    public static partial class NRNodes
    {
        public sealed partial class TriggerEvent : AbstractNode, ITriggerNode, IObjectThatTriggersEvent
        {

            IEnumerable<string> IObjectThatTriggersEvent.PreviousNames
            {
                get
                {
                    // With no previous event value, the iterator ends empty, so callers get no
                    // entries instead of a failed member access on null.
                    if (PreviousEventValue == null)
                        yield break;

                    yield return PreviousEventValue.PreviousName;
                }
            }
        }
    }
}
