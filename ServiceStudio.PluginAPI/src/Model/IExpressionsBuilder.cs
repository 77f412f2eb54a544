/*
 * Builds expression text as strings: list, record and structure-attribute references from an
 * identifier plus a field path, literals from plain text, and builtin function calls; IsLiteral
 * inspects an existing expression instead.
 */
namespace ServiceStudio.PluginAPI.Model
{
    public interface IExpressionsBuilder
    {
        string Current_Field(string listIdentifier, params string[] fields);
        string List_Current_Field(string listIdentifier, params string[] fields);
        string List(string listIdentifier, params string[] fields);
        string Record(string identifier, params string[] fields);
        string Structure_Attribute(string identifier, params string[] fields);
        string Literal(string text);
        bool IsLiteral(IExpression expr);
        string CallBuiltinFunction(BuiltinFunctions function, params string[] args);
    }
}
