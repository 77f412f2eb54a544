/*
 * Helpers for template text: replacing %NAME% placeholders in a builder, wrapping text into //
 * comment lines, and turning slash-separated paths into dotted resource names.
 */
using System.Text;
using System.Text.RegularExpressions;
using BridaNia.RuntimeCommon;

namespace BridaNia.CodeGeneration.Templates
{
    public static class TemplateUtils
    {
        private const int CommentMaxSize = 115;

        public static StringBuilder Replace(StringBuilder source, params string[] pair)
        {
            // Arguments are read as name, value pairs; an odd count throws
            // IndexOutOfRangeException on the last name.
            for (int i = 0; i < pair.GetLength(0); i += 2)
                source.Replace("%" + pair[i] + "%", pair[i + 1]);

            return source;
        }

        public static string CommentSplitter(string comment)
        {
            StringBuilder fComment = new StringBuilder();

            var reg = new Regex("\\n");
            // Each embedded newline is followed by // so that every original line stays a comment.
            comment = reg.Replace(comment, "\n//");
            int processed = 0;
            while (processed + CommentMaxSize < comment.Length)
            {
                int pos = comment.Substring(processed, CommentMaxSize).LastIndexOf(' ');
                // When the window has no usable space (none at all, or only at its start), the
                // text is cut hard at 115 characters.
                if (pos <= 0)
                {
                    pos = CommentMaxSize;

                    if (comment[processed + pos] == '/')
                    {
                        var count = processed + pos;
                        while (comment[count] == '/' && count > processed)
                            count--;
                        if (comment[count] != '/')
                            count++;
                        // If the cut lands inside a run of slashes with an odd number before it,
                        // the cut moves back one so the run splits evenly; for example, one slash
                        // before the cut and one after becomes both after.
                        if ((processed + pos - count) % 2 != 0)
                            pos--;
                    }
                }
                fComment.Append("//").Append(comment.Substring(processed, pos)).AppendLine();
                processed += pos;
            }

            fComment.Append("//").Append(comment.Substring(processed, comment.Length - processed)).AppendLine();
            return fComment.ToString();
        }

        public static string GetTemplateResourceName(string path, string name)
        {
            // Example: path a/b and name C give a.b.C; an empty path gives the name alone.
            path = StringUtils.IsEmpty(path) ? "" : path.Replace("/", ".") + ".";
            return path + name;
        }

        public static string GetTemplateResourceName(string resourceName)
        {
            if (!StringUtils.IsEmpty(resourceName))
                resourceName = resourceName.Replace("/", ".");
            return resourceName;
        }
    }
}
