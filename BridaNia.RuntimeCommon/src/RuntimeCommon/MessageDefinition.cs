using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;

// No .NET 5+ API here: the OSP tool (net48) compiles this file as well.
namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// Identifies a message: the resource set that holds its text and its entry in that set.
    /// </summary>
    public interface MessageId {
        string IdInResourceBaseName { get; }

        string ResourcesBaseName { get; }
    }

    public enum MessageType {
        Information,
        Info = Information,
        Warning,
        Error,
        Question,
        BinaryQuestion,
        Reminder,
        Action,
        Running,
        Success,
        Help,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use.
        BugReport = 10,
        Fatal = 11,
        Exception = 12,
        Critical = 13,
        // Used by ServiceStudio.ServerCommunications and missing here: the type of the server's process
        // commands (such as "refresh_publish"), which the message conversions parse by name.
        Command = 14,
        // chosen: the tree holds no value for this
        Danger = 15,
        Debug = 16,
        InternalError = 17,
        Message = 18,
        Progress = 19,
        SolutionLocked = 20,
        Trace = 21,
        UserError = 22
    }

    /// <summary>
    /// What every message shown to the user carries.
    /// </summary>
    public interface IMessageObject {
        string Id { get; }

        MessageType Type { get; }

        string Message { get; }

        string Detail { get; }

        string ExtraInfo { get; }

        int HelpRef { get; }

        bool Submitable { get; }
    }

    /// <summary>
    /// A message with its buttons, built directly or read from the resources of a
    /// <see cref="MessageId"/>. A message resource entry has the platform's message layout
    /// "Id|HelpRef|Type|Submitable|Message|Detail|ExtraInfo", optionally followed by "|Buttons" in
    /// the <see cref="ParseButtons"/> syntax; the detail may hold C-style escapes.
    /// </summary>
    public class MessageDefinition : IMessageObject {

        /// <summary>
        /// Ids of the server messages that report the result of a process check.
        /// </summary>
        public const string PositiveCheckProcess = "PositiveCheckProcess";
        public const string NegativeCheckProcess = "NegativeCheckProcess";

        public enum ButtonType {
            _Invalid = -1,
            None = 0,
            OK,
            Ok = OK,
            Cancel,
            Yes,
            YesToAll,
            No,
            Help,
            Feedback,
            Positive,
            Negative,
            Primary,
            Secondary
        }

        public class Button {
            public Button(ButtonType buttonType, string caption = null, string identifier = null, bool isPressed = false) {
                Type = buttonType;
                Caption = caption;
                Identifier = identifier;
                IsPressed = isPressed;
            }

            public ButtonType Type { get; private set; }

            /// <summary>
            /// The text shown instead of the button type's own, or null.
            /// </summary>
            public string Caption { get; private set; }

            public string Identifier { get; private set; }

            public bool IsPressed { get; private set; }

            public override string ToString() {
                return Caption == null ? Type.ToString() : Type + "[" + Caption + "]";
            }
        }

        public MessageDefinition(string id, MessageType type, string message, string detail, string modelFeature = null, string description = null,
                                 string footer = null, string extraInfo = null, int helpRef = 0, bool submitable = false, Button[] buttons = null,
                                 ButtonType defaultButton = ButtonType.OK, ButtonType cancelButton = ButtonType.Cancel, bool requiresLUV = false,
                                 string inContextDetail = null) {
            Id = id;
            Type = type;
            Message = message;
            Detail = detail;
            ModelFeature = modelFeature;
            Description = description;
            Footer = footer;
            ExtraInfo = extraInfo;
            HelpRef = helpRef;
            Submitable = submitable;
            Buttons = buttons ?? new[] { new Button(ButtonType.OK) };
            DefaultButton = defaultButton;
            CancelButton = cancelButton;
            RequiresLUV = requiresLUV;
            InContextDetail = inContextDetail;
        }

        public string Id { get; private set; }

        public MessageType Type { get; private set; }

        public string Message { get; private set; }

        public string Detail { get; private set; }

        public string ModelFeature { get; private set; }

        public string Description { get; private set; }

        public string Footer { get; private set; }

        public string ExtraInfo { get; set; }

        public int HelpRef { get; private set; }

        public bool Submitable { get; private set; }

        public Button[] Buttons { get; private set; }

        public ButtonType DefaultButton { get; private set; }

        public ButtonType CancelButton { get; private set; }

        public bool RequiresLUV { get; private set; }

        public string InContextDetail { get; private set; }

        public string ButtonsString {
            get { return string.Join(", ", Buttons.Select(b => b.ToString()).ToArray()); }
        }

        public override string ToString() {
            return Type + ": " + Message + (string.IsNullOrEmpty(Detail) ? "" : " - " + Detail);
        }

        #region Reading from resources

        private static readonly ConcurrentDictionary<string, ResourceManager> resourceManagers = new ConcurrentDictionary<string, ResourceManager>();

        private static readonly Regex ParameterRegex = new Regex(@"\{(\d+)[^}]*\}");

        /// <summary>
        /// The message of the id, with the arguments put in its {n} placeholders (message and
        /// detail). The resources are looked for in the assembly that declares the id's type; a
        /// missing resource set or entry throws MissingManifestResourceException.
        /// </summary>
        public static MessageDefinition GetMessage(MessageId messageId, params string[] args) {
            string raw = GetResource(messageId);
            string[] parts = raw.Split(new[] { '|' }, 8);
            if (parts.Length < 7) {
                throw new FormatException("The message '" + messageId.IdInResourceBaseName + "' in '" + messageId.ResourcesBaseName + "' does not have the layout Id|HelpRef|Type|Submitable|Message|Detail|ExtraInfo.");
            }
            int helpRef;
            int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out helpRef);
            bool submitable;
            if (!bool.TryParse(parts[3], out submitable)) {
                submitable = true;
            }
            Button[] buttons = parts.Length > 7 && parts[7].Trim().Length > 0 ? ParseButtons(parts[7]) : null;
            return new MessageDefinition(
                id: string.IsNullOrEmpty(parts[0]) ? messageId.IdInResourceBaseName : parts[0],
                type: GetMessageType(parts[2]),
                message: Format(parts[4], args),
                detail: Format(UnescapeString(parts[5]), args),
                extraInfo: parts[6],
                helpRef: helpRef,
                submitable: submitable,
                buttons: buttons,
                defaultButton: buttons == null ? ButtonType.OK : buttons[0].Type,
                cancelButton: buttons == null ? ButtonType.OK : buttons[buttons.Length - 1].Type);
        }

        public static MessageType GetMessageType(MessageId messageId) {
            return GetMessageType(GetResource(messageId).Split('|').ElementAtOrDefault(2));
        }

        private static MessageType GetMessageType(string name) {
            MessageType type;
            if (name != null && Enum.TryParse(name.Trim(), true, out type)) {
                return type;
            }
            // The platform names warnings "Warn" in some resources.
            return string.Equals(name, "Warn", StringComparison.OrdinalIgnoreCase) ? MessageType.Warning : MessageType.Error;
        }

        private static string GetResource(MessageId messageId) {
            Assembly assembly = messageId.GetType().Assembly;
            ResourceManager manager = resourceManagers.GetOrAdd(assembly.FullName + "|" + messageId.ResourcesBaseName,
                _ => new ResourceManager(messageId.ResourcesBaseName, assembly));
            string raw = manager.GetString(messageId.IdInResourceBaseName, CultureInfo.CurrentUICulture);
            if (raw == null) {
                throw new MissingManifestResourceException("There is no message '" + messageId.IdInResourceBaseName + "' in the resources '" + messageId.ResourcesBaseName + "' of " + assembly.GetName().Name + ".");
            }
            return raw;
        }

        /// <summary>
        /// Formats the text with the arguments it has placeholders for: placeholders without an
        /// argument are removed and surplus arguments ignored. Without arguments the text is kept
        /// as written.
        /// </summary>
        private static string Format(string text, string[] args) {
            if (args == null || args.Length == 0 || string.IsNullOrEmpty(text)) {
                return text;
            }
            string usable = ParameterRegex.Replace(text, m => int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) < args.Length ? m.Value : string.Empty);
            return string.Format(CultureInfo.CurrentCulture, usable, args.Cast<object>().ToArray());
        }

        #endregion

        #region Text helpers

        /// <summary>
        /// Reads a button list such as "Ok[_DOWNLOAD NOW], Cancel[_REMIND ME LATER]": button types
        /// (case-insensitive) separated by commas, each optionally followed by its caption in
        /// brackets.
        /// </summary>
        public static Button[] ParseButtons(string buttons) {
            var result = new List<Button>();
            foreach (Match m in Regex.Matches(buttons ?? string.Empty, @"\s*(\w+)\s*(?:\[([^\]]*)\])?\s*(?:,|$)")) {
                if (m.Groups[1].Value.Length == 0) {
                    continue;
                }
                var type = (ButtonType)Enum.Parse(typeof(ButtonType), m.Groups[1].Value, true);
                result.Add(new Button(type, m.Groups[2].Success ? m.Groups[2].Value : null));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Undoes the C-style escapes of message resources: \n, \r, \t, \\ and \". Other
        /// backslashes are kept.
        /// </summary>
        public static string UnescapeString(string text) {
            if (text == null || text.IndexOf('\\') < 0) {
                return text;
            }
            var sb = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++) {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length) {
                    char next = text[i + 1];
                    switch (next) {
                        case 'n': sb.Append('\n'); i++; continue;
                        case 'r': sb.Append('\r'); i++; continue;
                        case 't': sb.Append('\t'); i++; continue;
                        case '\\': sb.Append('\\'); i++; continue;
                        case '"': sb.Append('"'); i++; continue;
                    }
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        #endregion
    }
}
