#region

using System.ComponentModel;
using System.Globalization;
using System.Text;
using ModelContextProtocol.Server;
using ServiceStudio.Mcp.Session;

#endregion

namespace ServiceStudio.Mcp.Tools;

/// <summary>
///     MCP tool that creates a new agent session and returns its session token. This is the one tool an agent must call
///     first, before any other tool: it asks the user - via a modal approval dialog - to approve the agent, and on approval
///     returns a fresh random token to echo back as the <c>sessionToken</c> parameter of every other tool call.
/// </summary>
[McpServerToolType]
public sealed class CreateSessionTokenTool
{
    /// <summary>Fallback displayed name when neither the MCP client info nor the argument supplies one.</summary>
    private const string UnknownClientName = "Unknown agent";

    /// <summary>Message returned when the user dismisses the approval dialog or a prompt is already in flight.</summary>
    private const string DeniedMessage = "The user did not approve a session token for this agent.";

    /// <summary>Maximum length, in characters, of the agent name shown in the approval dialog.</summary>
    private const int MaxClientNameLength = 80;

    private readonly ISessionProvider sessionProvider;

    private readonly IApprovalPromptGate approvalPromptGate;

    /// <summary>
    ///     Initializes a new instance of the <see cref="CreateSessionTokenTool" /> class.
    /// </summary>
    public CreateSessionTokenTool(ISessionProvider sessionProvider, IApprovalPromptGate approvalPromptGate)
    {
        this.sessionProvider = sessionProvider ?? throw new ArgumentNullException(nameof(sessionProvider));
        this.approvalPromptGate = approvalPromptGate ?? throw new ArgumentNullException(nameof(approvalPromptGate));
    }

    /// <summary>
    ///     Shows a modal dialog identifying the calling agent. On approval, creates a new session and returns its token -
    ///     every other tool requires this token to be echoed back as its <c>sessionToken</c> parameter. On denial or prompt
    ///     contention, throws a <see cref="ToolException" />.
    /// </summary>
    [McpServerTool(Name = "createSessionToken", ReadOnly = false)]
    [Description(
        "Asks the user to approve this agent and, once approved, returns a new session token to pass as the sessionToken argument of every other tool call. Pass 'clientName' with your own agent/application name so the user can identify who is asking.")]
    public string Execute(
        McpServer server,
        [Description("The calling agent/application's own name, shown to the user in the approval dialog.")]
        string? clientName = null)
    {
        // The name from the MCP client handshake wins over the clientName argument; the argument
        // is used only when the handshake gives none.
        string? resolvedName = !string.IsNullOrWhiteSpace(server?.ClientInfo?.Name)
            ? server.ClientInfo.Name
            : clientName;

        string? sanitizedName = SanitizeClientName(resolvedName);
        string displayName = string.IsNullOrWhiteSpace(sanitizedName) ? UnknownClientName : sanitizedName;
        // Denial and a prompt already in progress both return false here, and both end in the same
        // APPROVAL_DENIED error.
        if (!approvalPromptGate.RequestApproval(displayName))
        {
            throw new ToolException("APPROVAL_DENIED", DeniedMessage);
        }

        // A random GUID gives each approval its own token; this method only adds tokens and never
        // replaces earlier ones.
        string token = Guid.NewGuid().ToString();
        sessionProvider.AddToken(token);
        return token;
    }

    /// <summary>
    ///     Strips control and format (including bidirectional-override) characters from an untrusted client-supplied name,
    ///     then truncates the result to <see cref="MaxClientNameLength" /> characters on text-element boundaries.
    /// </summary>
    private static string? SanitizeClientName(string? clientName)
    {
        // Null or empty input is returned as is; the caller then shows the fallback name.
        if (string.IsNullOrEmpty(clientName))
        {
            return clientName;
        }

        StringBuilder sanitized = new(clientName.Length);
        // Iterating by rune keeps surrogate pairs whole, so removing a character never splits an
        // emoji or other supplementary character.
        foreach (Rune codePoint in clientName.EnumerateRunes())
        {
            UnicodeCategory category = Rune.GetUnicodeCategory(codePoint);
            if (category is not (UnicodeCategory.Control or UnicodeCategory.Format))
            {
                sanitized.Append(codePoint);
            }
        }

        return TruncateByTextElement(sanitized.ToString(), MaxClientNameLength);
    }

    /// <summary>
    ///     Truncates text to at most <paramref name="maxLength" /> characters, keeping only complete
    ///     base-character + combining-mark sequences.
    /// </summary>
    private static string TruncateByTextElement(string text, int maxLength)
    {
        // Length counts UTF-16 code units, so the 80 limit is in chars, not visible characters.
        if (text.Length <= maxLength)
        {
            return text;
        }

        StringBuilder truncated = new(maxLength);
        TextElementEnumerator textElements = StringInfo.GetTextElementEnumerator(text);
        while (textElements.MoveNext())
        {
            string textElement = (string)textElements.Current;
            // Stops at the first text element that would overflow, so a multi-char element at the
            // limit is dropped whole; the result can be shorter than maxLength.
            if (truncated.Length + textElement.Length > maxLength)
            {
                break;
            }

            truncated.Append(textElement);
        }

        return truncated.ToString();
    }
}
