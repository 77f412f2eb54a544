/*
 * Walks a recorded script's top-level elements in order and passes each command element to
 * PlayCommand. PlayCommand finds the command by its type name and the target by its recorded path,
 * then runs it. currentElement is the state every member shares. Run sets it to the element being
 * played, and the answer handlers and RegisterEventOccurrence read from it or write into it while
 * that command runs. They therefore only see data between Run's assignment and its finally.
 * AbortRun stops the loop by clearing IsRunning.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Replays a script that the EventRecorder wrote: each recorded command element ("Command.&lt;Name&gt;" with the
    /// command's full type name) runs again through the command's RecorderExecute on the target that its path names
    /// in the aggregator's active module (the aggregator itself when the element names no target). While a command
    /// runs, the file, find and replace answers it asks for are read from the elements recorded inside it.
    /// </summary>
    internal sealed class EventPlaybacker : IEventPlaybacker
    {
        private XElement currentElement;

        public bool IsRunning { get; set; }
        public bool AbortOnMissingElement { get; set; } = true;
        public bool OverrideExceptionMessage { get; set; }
        public EventPlaybackType Type { get; private set; }
        public XElement CurrentElement => currentElement;

        public string ReplacementText => currentElement?.Element(EventRecorder.Elements.ReplacementText)?.Attribute(EventRecorder.Attributes.TextToReplace)?.Value;

        public void Run(XDocument script, IBaseTopLevelPresenter aggregator, EventPlaybackType type)
        {
            Type = type;
            IsRunning = true;
            try
            {
                // The children are copied first, so the loop walks the elements that were present
                // when playback started.
                foreach (var element in script.Root.Elements().ToList())
                {
                    // Checked before each element, so after AbortRun the running command finishes
                    // and the loop stops before the next one.
                    if (!IsRunning)
                    {
                        break;
                    }
                    // Set for every element, including those skipped below, so the handlers read
                    // the recorded answers nested in this element.
                    currentElement = element;
                    if (element.Name.LocalName.StartsWith(EventRecorder.Elements.Command + ".") || element.Name.LocalName.StartsWith(EventRecorder.Elements.CustomCommand + "."))
                    {
                        PlayCommand(element, aggregator);
                    }
                }
            }
            finally
            {
                // Runs also when a command throws, so a failed playback leaves no stale element
                // and reports that it is not running.
                currentElement = null;
                IsRunning = false;
            }
        }

        private void PlayCommand(XElement element, IBaseTopLevelPresenter aggregator)
        {
            var name = element.Attribute(EventRecorder.Attributes.Name)?.Value;
            // Takes the first auto-registered command whose full type name equals the recorded
            // name. A missing name attribute gives null, which matches none.
            var command = Command.GetAllAutoRegisterCommands().FirstOrDefault(c => c.GetType().FullName == name);
            ICommandTarget target = aggregator;
            var path = element.Attribute(EventRecorder.Attributes.Target)?.Value;
            // When the aggregator is not an aggregator presenter or has no active module, the
            // recorded path is ignored and the aggregator stays the target.
            if (path != null && (aggregator as IBaseAggregatorPresenter)?.ActiveESpace is ESpace eSpace)
            {
                // An unresolved path, or an object that is not a command target, leaves target
                // null, which the check below treats as missing.
                target = AutoRegistryRecordableSerializer.TryGetObject(eSpace, path) as ICommandTarget;
            }
            if (command == null || target == null)
            {
                if (AbortOnMissingElement)
                {
                    // When both the command and the target are missing, the message names the
                    // command.
                    throw new InvalidOperationException("Playback: " + (command == null ? "command '" + name + "'" : "target '" + path + "'") + " not found");
                }
                return;
            }
            // The parameterized info is passed as null when the element recorded none.
            command.RecorderExecute(target, aggregator as IPresenter, element.Attribute(EventRecorder.Attributes.ParameterizedInfo)?.Value);
        }

        public void RegisterEventOccurrence(string eventData)
        {
            // Does nothing outside a run, since currentElement is null then.
            currentElement?.Add(new XElement(EventRecorder.Elements.Receive, new XAttribute(EventRecorder.Attributes.Value, eventData)));
        }

        public void AbortRun()
        {
            IsRunning = false;
        }

        public string HandleOpenFile(string basePath)
        {
            var file = currentElement?.Element(EventRecorder.Elements.OpenFile)?.Attribute(EventRecorder.Attributes.Target)?.Value;
            // A null basePath combines as empty, so the recorded name comes back unchanged. A
            // rooted recorded path also comes back as it is.
            return file == null ? null : System.IO.Path.Combine(basePath ?? string.Empty, file);
        }

        public string HandleFindTextInfo(out bool matchCase, out bool matchWholeWord, out bool localScopeSelected)
        {
            var info = currentElement?.Element(EventRecorder.Elements.TextToFindInfo);
            // Each flag is true only when its attribute reads exactly "True". A missing element or
            // attribute gives false for the flags and null for the text.
            matchCase = info?.Attribute(EventRecorder.Attributes.MatchCase)?.Value == bool.TrueString;
            matchWholeWord = info?.Attribute(EventRecorder.Attributes.MatchWholeWord)?.Value == bool.TrueString;
            localScopeSelected = info?.Attribute(EventRecorder.Attributes.LocalScopeSelected)?.Value == bool.TrueString;
            return info?.Attribute(EventRecorder.Attributes.TextToFind)?.Value;
        }
    }
}
