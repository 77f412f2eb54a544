/*
 * Immutable value describing a decorated span of language input, given by its start and end
 * positions, with a decoration type and tooltip text that are fixed at construction.
 */
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public sealed class LanguageInputDecoration
    {
        public readonly int StartPosition;
        public readonly int EndPosition;
        public readonly DecorationType Type;
        public readonly string ToolTip;

        public LanguageInputDecoration(int startPosition, int endPosition, DecorationType decoration, string toolTip)
        {
            StartPosition = startPosition;
            EndPosition = endPosition;
            Type = decoration;
            ToolTip = toolTip;
        }
    }
}
