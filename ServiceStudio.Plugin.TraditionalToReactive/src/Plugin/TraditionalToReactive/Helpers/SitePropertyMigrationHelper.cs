namespace ServiceStudio.Plugin.TraditionalToReactive.Helpers
{
    using static ServiceStudio.Model.Variables;
    using System.Text.RegularExpressions;

    /// <summary> Shared heuristics to decide whether a site property should be treated as a secret </summary>
    internal static class SitePropertyMigrationHelper
    {
        /// <summary> Words that almost always indicate a secret when in SP Name</summary>
        internal static readonly Regex SecretNamePattern = new Regex(
            string.Join("|",
                @"(api|private|access).*?key",
                @"token",
                @"secret",
                @"pass(word|phrase|key)",
                @"pwd",
                @"credential",
                @"encryption",
                @"authentication",
                @"authorization",
                @"client[_-]?id",
                @"connection.*?string"),
            RegexOptions.IgnoreCase | RegexOptions.Compiled
        );

        internal static bool IsSecretByConvention(this SiteProperty siteProperty)
        {
            if (siteProperty == null)
            {
                return false;
            }

            // An explicit secret flag wins before any name matching.
            if (siteProperty.IsSecret)
            {
                return true;
            }

            // Names are matched anywhere and case-insensitively, so "UserTokenCount" or
            // "CompassKey" also count as secrets.
            var name = siteProperty.Name ?? string.Empty;
            return SecretNamePattern.IsMatch(name);
        }
    }
}
