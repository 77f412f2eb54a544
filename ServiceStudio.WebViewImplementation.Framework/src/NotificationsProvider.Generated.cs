/*
 * Payload shapes for notifications shown in the web view. A notification carries text, an icon,
 * flags, a duration and a list of actions, and each action has an id, a label and a visibility
 * flag.
 */
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;
using WebViewControl;
using Newtonsoft.Json;
using Avalonia;

namespace ServiceStudio.WebViewImplementation.Framework
{
    public struct ViewNotificationAction
    {
        public string id { get; set; }
        public string label { get; set; }
        public bool isVisible { get; set; }
    }
    
    public struct ViewNotification
    {
        public string id { get; set; }
        public string title { get; set; }
        public string message { get; set; }
        public double timestamp { get; set; }
        public bool isNew { get; set; }
        public bool isDisabled { get; set; }
        public string icon { get; set; }
        public ViewNotificationAction[] actions { get; set; }
        public ViewNotificationDuration duration { get; set; }
    }
}
