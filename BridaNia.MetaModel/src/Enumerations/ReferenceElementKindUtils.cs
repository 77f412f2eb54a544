using System;
using static BridaNia.RuntimeCommon.StringUtils;

namespace BridaNia.MetaModel.Enumerations {
    public static class ReferenceElementKindUtils {

        /// <summary>
        /// Most ReferenceElementKind names begin with this prefix. The database value is the name
        /// with the prefix removed, or the whole name when it lacks the prefix.
        /// </summary>
        const string ReferencePreffix = "Reference";

        /// <summary>
        /// Gets the value for this enum in the database
        /// </summary>
        public static string GetDatabaseValue(this ReferenceElementKind kind) {
            // Example: a member named ReferenceAction gives "Action". A name without the prefix,
            // such as Unknown, is returned whole.
            var name = kind.ToString();
            return name.StartsWith(ReferencePreffix, StringComparison.Ordinal) ? name.Substring(ReferencePreffix.Length) : name;
        }

        /// <summary>
        /// The label for the Name
        /// </summary>
        public static string GetLabel(this ReferenceElementKind kind) {
            return kind.GetDatabaseValue().ToLabel();
        }

        public static bool TryGetReferenceElementKindFromDatabase(string value, out ReferenceElementKind kind) {
            try {
                // The parse ignores case. On any failure, including null or an unknown name,
                // Unknown is returned along with false. A numeric string can also parse
                // successfully.
                kind = (ReferenceElementKind)Enum.Parse(typeof(ReferenceElementKind), ReferencePreffix + value, true);
                return true;
            } catch {
                kind = ReferenceElementKind.Unknown;
                return false;
            }
        }
    }
}
