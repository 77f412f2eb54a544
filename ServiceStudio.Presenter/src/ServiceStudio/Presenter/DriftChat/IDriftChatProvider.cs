/*
 * Declares a chat provider contract that is initialized and ended against an aggregator window,
 * shown in a chosen display mode, and keeps the last message definition.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.View.DriftChats.DisplayModes;

namespace ServiceStudio.Presenter.DriftChat
{
    public interface IDriftChatProvider
    {
        public MessageDefinition LastMessageDefinition { get; set; }
        public DisplayMode CurrentDisplayMode { get; }
        public void Init(IAggregatorWindow aggregatorWindow);
        public void End(IAggregatorWindow aggregatorWindow);
        public void Display(DisplayMode displayMode, string telemetrySource = null);
    }
}
