/*
 * Declares a function snippet as a settable caption, meta text and array of parameters.
 */
namespace ServiceStudio.View
{
    public interface IFunctionSnippet
    {
        string Caption { get; set; }
        string Meta { get; set; }
        string[] Parameters { get; set; }
    }
}
