/*
 * Converts text selections both ways between the model TextSelection and View.TextSelection. Each
 * call is given the source text the selection refers to.
 */
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.ServerCommunications;

namespace ServiceStudio.Presenter
{
    public interface ITextSelectionViewConverterService
    {
        TextSelection ConvertFromView(View.TextSelection selection, string source);

        View.TextSelection ConvertToView(string source, TextSelection selection);
    }
}
