// Stand-in for the Nustache.Core library (not served as a package): the one call ServiceStudio.Presenter's StyleSheetGenerator makes,
// handed on to the served Mustache renderer Stubble.Core.
using Stubble.Core.Builders;

namespace Nustache.Core
{
    public static class Render
    {
        private static readonly Stubble.Core.StubbleVisitorRenderer Renderer = new StubbleBuilder().Build();

        public static string StringToString(string template, object data)
        {
            return Renderer.Render(template, data);
        }
    }
}
