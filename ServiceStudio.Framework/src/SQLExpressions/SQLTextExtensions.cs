using System.Text.RegularExpressions;

namespace ServiceStudio.SQLExpressions {

    /// <summary>
    /// Checks on the plain text of an SQL statement.
    /// </summary>
    public static class SQLTextExtensions {

        private static readonly Regex SelectStartRegex = new Regex(@"^\s*select\b", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// True when the text, once its comments and string literals are left aside, starts with SELECT:
        /// such a query returns rows that can be counted.
        /// </summary>
        public static bool IsSelectStatement(this string sql) {
            return sql != null && SelectStartRegex.IsMatch(ParsedSQLExpression.GetSQLCommentRegex().Replace(sql, " "));
        }
    }
}
