/*
 * Declares the playback side of event recording. Run takes an XML script, a top-level presenter
 * and an EventPlaybackType. The interface also exposes run flags, the current script element, and
 * handlers that supply file paths and find options during playback.
 */
using System.Xml.Linq;
using ServiceStudio.Presenter;

namespace ServiceStudio.Framework.Recorder
{
    public enum EventPlaybackType
    {
        DebuggerTest,
        General,
        // chosen: the tree holds no value for this
        Collect,
        CoreTypes,
        ExtendedTypes
    }

    public interface IEventPlaybacker
    {
        void RegisterEventOccurrence(string eventData);
        void Run(XDocument script, IBaseTopLevelPresenter aggregator, EventPlaybackType type);
        bool IsRunning { get; set; }
        bool AbortOnMissingElement { get; set; }
        bool OverrideExceptionMessage { get; set; }
        EventPlaybackType Type { get; }

        void AbortRun();
        string HandleOpenFile(string basePath);
        /// <summary>
        /// Returns a string and, as C# requires of out parameters, must assign all three flags.
        /// </summary>
        string HandleFindTextInfo(out bool matchCase, out bool matchWholeWord, out bool localScopeSelected);
        string ReplacementText { get; }
        XElement CurrentElement { get; }
    }
}
