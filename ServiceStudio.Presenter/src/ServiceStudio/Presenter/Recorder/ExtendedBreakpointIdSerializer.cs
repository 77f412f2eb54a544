/*
 * Records a debugger breakpoint identifier as its compound key string, and restores it by
 * searching the breakpoints the debugger manager reports for the presenter's aggregator for the
 * one with that key.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Model;
using ServiceStudio.Presenter.Debugger;
using System;
using System.Linq;

namespace ServiceStudio.Presenter.Recorder
{
    public class ExtendedBreakpointIdSerializer : AutoRegistryRecordableSerializer<ExtendedBreakpointIdSerializer, ExtendedBreakpointId>
    {
        protected override string Encode(ExtendedBreakpointId recordable) =>
            recordable.CompoundKeyString;

        /// <summary>
        /// Single throws unless exactly one breakpoint carries the recorded key, so a removed or
        /// duplicated breakpoint fails playback.
        /// </summary>
        protected override ExtendedBreakpointId Decode(AbstractObject owner, IPresenter forPresenter, string recorded) =>
            DebuggerManager.GetBreakpoints(forPresenter.Aggregator()).Single(_ => _.CompoundKeyString == recorded);
    }
}
