/// <summary>
/// The SQL highlighting used until the server sends the definition of its database: the words of
/// plain SQL data manipulation that every supported database shares.
/// </summary>
// chosen: the tree holds no value for this (standard SQL words)
internal static class GenericDMLSyntaxHighlightDefinitions
{
    public static readonly string[] KEYWORDS = {
        "SELECT", "DISTINCT", "FROM", "WHERE", "AND", "OR", "NOT", "IN", "EXISTS", "BETWEEN", "LIKE", "IS", "NULL",
        "AS", "ON", "JOIN", "INNER", "LEFT", "RIGHT", "FULL", "OUTER", "CROSS", "GROUP", "BY", "HAVING", "ORDER",
        "ASC", "DESC", "UNION", "ALL", "INSERT", "INTO", "VALUES", "UPDATE", "SET", "DELETE", "CASE", "WHEN",
        "THEN", "ELSE", "END", "WITH", "TOP", "ANY", "SOME", "ESCAPE"
    };

    public static readonly string[] FUNCTIONS = {
        "COUNT", "SUM", "AVG", "MIN", "MAX", "COALESCE", "NULLIF", "CAST", "CONVERT", "UPPER", "LOWER", "TRIM",
        "LTRIM", "RTRIM", "SUBSTRING", "LENGTH", "LEN", "REPLACE", "ABS", "ROUND", "FLOOR", "CEILING", "CURRENT_DATE",
        "CURRENT_TIMESTAMP"
    };

    public static readonly string[] OPERATORS = {
        "=", "<>", "!=", "<", ">", "<=", ">=", "+", "-", "*", "/", "%", "||"
    };

    public static readonly string[] DATA_TYPES = {
        "INT", "INTEGER", "BIGINT", "SMALLINT", "DECIMAL", "NUMERIC", "FLOAT", "REAL", "CHAR", "VARCHAR", "NCHAR",
        "NVARCHAR", "TEXT", "DATE", "TIME", "DATETIME", "TIMESTAMP", "BIT", "BOOLEAN", "BINARY", "VARBINARY"
    };
}
