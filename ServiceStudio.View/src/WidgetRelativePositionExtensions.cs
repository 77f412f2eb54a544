/*
 * Returns After for Before, and Before for every other value, including Over.
 */
namespace ServiceStudio.View;

public static class WidgetRelativePositionExtensions
{
    public static WidgetRelativePosition Opposite(this WidgetRelativePosition wrp)
    {
        return wrp == WidgetRelativePosition.Before ? WidgetRelativePosition.After : WidgetRelativePosition.Before;
    }
}
