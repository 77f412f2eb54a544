/*
 * Extension helpers for code generation: writing a statement to a writer, dropping no-op fragments
 * from a sequence, and lowering a string's first character.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace BridaNia.CodeGeneration
{
    public static class CodeGenerationExtensions
    {
        public static void WriteStatement(this TextWriter writer, Statement codeFragment)
        {
            codeFragment.Flush(writer);
        }

        public static IList<TAbstractCodeFragment> FilterEmpty<TAbstractCodeFragment>(this IEnumerable<TAbstractCodeFragment> codeFragments) where TAbstractCodeFragment : AbstractCodeFragment
        {
            // A null sequence yields a new empty list instead of null; otherwise the result is a
            // materialized list of only the fragments whose IsNop is false.
            return codeFragments == null ? new List<TAbstractCodeFragment>() : codeFragments.Where(s => !s.IsNop).ToList();
        }

        public static string ToCamelCase(this string value)
        {
            if (StringUtils.IsEmpty(value))
            {
                return value;
            }
            // For example "Name" becomes "name"; ToLower follows the current culture.
            return value.Substring(0, 1).ToLower() + value.Substring(1);
        }
    }
}
