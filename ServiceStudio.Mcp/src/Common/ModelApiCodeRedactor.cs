/*
 * Redacts secret-looking string literals from model API C# code returned by the OML sidecar.
 * Redact first maps each variable declared by a var x = y.CreateZ(..., "name"); statement to its
 * last quoted name. It then rewrites only the literal in x.Member = literal; and
 * x.SetDefaultValue(literal); statements when the member, declared name, variable name or literal
 * value looks secret. RedactSidecarResponse unwraps the JSON payload before calling Redact, and
 * other JSON shapes are returned as raw JSON text without redaction.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace ServiceStudio.Mcp.Common
{
    public static class ModelApiCodeRedactor
    {
        /// <summary>
        /// This is inserted inside double quotes in place of the literal, so the statement stays a
        /// string assignment.
        /// </summary>
        public const string RedactedPlaceholder = "***REDACTED***";

        const string ResultProperty = "result";

        /// <summary>
        /// Matches one C# string literal: interpolated verbatim (either prefix order),
        /// interpolated, verbatim (doubled quotes escape) or regular (backslash escapes).
        /// </summary>
        const string StringLiteralUnit = @"(?:@\$|\$@)""(?:[^""]|"""")*""|\$""(?:[^""\\]|\\.)*""|@""(?:[^""]|"""")*""|""(?:[^""\\]|\\.)*""";
        /// <summary>
        /// Matches one literal or a chain of literals joined with +, so a value built from a
        /// variable or a call does not match and is left as written.
        /// </summary>
        const string ValuePattern      = $@"(?:{StringLiteralUnit})(?:\s*\+\s*(?:{StringLiteralUnit}))*";

        /// <summary>
        /// Each keyword is matched as a case-insensitive substring, so any name containing one,
        /// such as TokenCount, counts as secret.
        /// </summary>
        static readonly string[] SecretKeywords = new[]
        {
            "password", "secret", "apikey", "api_key", "clientsecret", "credential", "token",
            "privatekey", "accesskey", "passphrase", "authenticationvalue", "connstr",
            "connectionstring", "passwd", "pwd", "signingkey", "cert", "bearer"
        };

        /// <summary>
        /// Captures the variable and the last quoted argument before the closing parenthesis. The
        /// method name must be Create followed by at least one more word character.
        /// </summary>
        static readonly Regex CreatePattern = new(
            @"var\s+(?<var>\w+)\s*=\s*\w+\.Create\w+\([^;]*?""(?<name>[^""]*)""\s*\)\s*;",
            RegexOptions.Compiled);

        static readonly Regex AssignmentPattern = new(
            $@"(?<var>\w+)\.(?<member>\w+)\s*=\s*(?<value>{ValuePattern})\s*;",
            RegexOptions.Compiled);

        static readonly Regex SetDefaultValuePattern = new(
            $@"(?<var>\w+)\.(?<member>SetDefaultValue)\(\s*(?<value>{ValuePattern})\s*\)\s*;",
            RegexOptions.Compiled);

        /// <summary>
        /// These value-shape checks catch secrets under harmless names: JWT-shaped tokens, PEM key
        /// headers, pwd= or password= fragments, and runs of 40 or more base64 or hex characters.
        /// </summary>
        static readonly Regex JwtShapePattern        = new(@"eyJ[A-Za-z0-9_-]+\.eyJ[A-Za-z0-9_-]+\.[A-Za-z0-9_-]+", RegexOptions.Compiled);
        static readonly Regex PemShapePattern        = new(@"-----BEGIN [A-Z0-9 ]*(?:PRIVATE|PUBLIC) KEY-----",      RegexOptions.Compiled);
        static readonly Regex ConnectionStringShapePattern = new(@"\b(pwd|password)\s*=",                              RegexOptions.Compiled | RegexOptions.IgnoreCase);
        static readonly Regex HighEntropyShapePattern = new(@"[A-Za-z0-9+/]{40,}={0,2}|[0-9a-fA-F]{40,}",               RegexOptions.Compiled);

        /// <summary>
        /// Extract the modelApiCode string from a sidecar response and redact secret-bearing literals before
        /// it crosses the MCP boundary. Handles the bare string payload and the wrapper
        /// <c>{"object":"getModelApiCode","result":"&lt;text&gt;"}</c>. Anything else falls back to a JSON
        /// serialization so a structural drift surfaces rather than being silently emptied
        /// </summary>
        public static string RedactSidecarResponse(JsonElement sidecarResult)
        {
            if (sidecarResult.ValueKind == JsonValueKind.String)
            {
                return Redact(sidecarResult.GetString()) ?? string.Empty;
            }
            if (sidecarResult.ValueKind == JsonValueKind.Object &&
                sidecarResult.TryGetProperty(ResultProperty, out var resultElement) &&
                resultElement.ValueKind == JsonValueKind.String)
            {
                return Redact(resultElement.GetString()) ?? string.Empty;
            }
            return sidecarResult.ToString();
        }

        public static string Redact(string modelApiCode)
        {
            if (string.IsNullOrEmpty(modelApiCode)) return modelApiCode;

            // Keys are compared ordinally. If a variable is created twice, the later name
            // overwrites the earlier one and applies to every setter of that variable, including
            // setters that come before it.
            var declaredNames = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (Match m in CreatePattern.Matches(modelApiCode))
            {
                declaredNames[m.Groups["var"].Value] = m.Groups["name"].Value;
            }

            string ReplaceSetter(Match match)
            {
                var varName    = match.Groups["var"].Value;
                var memberName = match.Groups["member"].Value;
                var declaredName = declaredNames.TryGetValue(varName, out var n) ? n : string.Empty;

                var valueGroup = match.Groups["value"];
                var isSecret = IsSecretShaped(memberName)
                    || IsSecretShaped(declaredName)
                    || IsSecretShaped(varName)
                    || IsSecretValueShaped(valueGroup.Value);

                if (!isSecret) return match.Value;

                // Gives the literal's offset within the match. For p.Value = "abc"; the value
                // starts at offset 10 with length 5, which yields p.Value = "***REDACTED***"; with
                // the target and semicolon kept.
                var leadingLength = valueGroup.Index - match.Index;
                return match.Value.Remove(leadingLength, valueGroup.Length).Insert(leadingLength, $"\"{RedactedPlaceholder}\"");
            }

            // The SetDefaultValue pass runs over text already rewritten by the assignment pass,
            // using the same name map and tests.
            var redacted = AssignmentPattern.Replace(modelApiCode, ReplaceSetter);
            redacted     = SetDefaultValuePattern.Replace(redacted, ReplaceSetter);
            return redacted;
        }

        static bool IsSecretShaped(string text)
        {
            if (string.IsNullOrEmpty(text)) return false;
            // Normalize identifier separators before keyword match so camelCase C# identifiers (clientSecret),
            // snake_case identifiers (client_Secret), and hyphenated names (client-secret) all match the same
            // canonical keyword. Without normalization, ActionInput.Create("client_Secret") slips through
            // the keyword probe and the secret leaks back to the agent
            var normalized = NormalizeForKeywordMatch(text);
            foreach (var keyword in SecretKeywords)
            {
                if (normalized.Contains(keyword, StringComparison.OrdinalIgnoreCase)) return true;
            }
            return false;
        }

        /// <summary>
        /// Strips hyphens, underscores and spaces, so client_Secret becomes clientSecret, which
        /// matches clientsecret when case is ignored.
        /// </summary>
        static string NormalizeForKeywordMatch(string text)
            => text.Replace("-", string.Empty).Replace("_", string.Empty).Replace(" ", string.Empty);

        static bool IsSecretValueShaped(string literalText)
            => JwtShapePattern.IsMatch(literalText)
            || PemShapePattern.IsMatch(literalText)
            || ConnectionStringShapePattern.IsMatch(literalText)
            || HighEntropyShapePattern.IsMatch(literalText);
    }
}
