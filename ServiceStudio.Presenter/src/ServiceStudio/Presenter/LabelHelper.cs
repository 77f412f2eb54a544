using System.Text;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Turns object type names (ObjectNames) into the labels the properties pane shows.
    /// </summary>
    public static class LabelHelper
    {
        /// <summary>
        /// Splits a Pascal-case type name into words ("StaticEntity" gives "Static Entity"); runs of
        /// capitals stay together ("SQLQuery" gives "SQL Query"). Null or empty gives an empty label.
        /// </summary>
        public static string GetObjectTypeName(string typeName)
        {
            if (string.IsNullOrEmpty(typeName)) return string.Empty;
            var sb = new StringBuilder(typeName.Length + 4);
            for (int i = 0; i < typeName.Length; i++)
            {
                char c = typeName[i];
                if (i > 0 && char.IsUpper(c))
                {
                    char prev = typeName[i - 1];
                    bool nextIsLower = i + 1 < typeName.Length && char.IsLower(typeName[i + 1]);
                    if (char.IsLower(prev) || char.IsDigit(prev) || (char.IsUpper(prev) && nextIsLower))
                    {
                        sb.Append(' ');
                    }
                }
                sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
