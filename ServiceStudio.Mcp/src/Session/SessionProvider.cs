/*
 * Keeps issued session tokens in a concurrent dictionary used as a set, with ordinal comparison so
 * tokens must match exactly.
 */
using System;
using System.Collections.Concurrent;

namespace ServiceStudio.Mcp.Session {
    public sealed class SessionProvider : ISessionProvider
    {
        public bool AddToken(string token)
        {
            // Null or empty tokens are never stored, and TryAdd returns false when the token is
            // already present.
            return !string.IsNullOrEmpty(token) && tokens.TryAdd(token, 0);
        }

        /// <inheritdoc />
        public bool ContainsToken(string token)
        {
            return !string.IsNullOrEmpty(token) && tokens.ContainsKey(token);
        }

        readonly ConcurrentDictionary<string, byte> tokens = new ConcurrentDictionary<string, byte>(StringComparer.Ordinal);
    }
}
