using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;

namespace ServiceStudio.Plugin.TraditionalToReactive.Tests;

/// <summary>
/// Converting a Traditional widget (form, input, button, table) to Reactive turns its computed width and left margin into
/// the theme's layout classes, appended to the widget's own classes.
/// </summary>
public class WidgetLayoutClassesTests
{
    [Theory]
    [InlineData(EffectiveWidthType.UserDefinedCols, "6col", EffectiveMarginLeftType.UserDefinedColsWithGutter, "2col", "box ThemeGrid_Width6 ThemeGrid_Margin2")]
    [InlineData(EffectiveWidthType.UserDefinedCols, "4col", EffectiveMarginLeftType.UserDefinedCols, "3col", "box ThemeGrid_Width4 ThemeGrid_Margin3First")]
    [InlineData(EffectiveWidthType.FillParent, "", EffectiveMarginLeftType.Auto_Gutter, "", "box OSFillParent ThemeGrid_MarginGutter")]
    [InlineData(EffectiveWidthType.InlineBlock, "", EffectiveMarginLeftType.Auto_0, "", "box OSInline")]
    [InlineData(EffectiveWidthType.UserDefined, "120px", EffectiveMarginLeftType.UserDefined, "10px", "box")]
    public void ComputedWidthAndMarginBecomeThemeGridClasses(EffectiveWidthType width, string widthValue, EffectiveMarginLeftType margin, string marginValue, string expected)
    {
        Assert.Equal(expected, "box".AppendGridWidthAndMarginLeftClasses(width, widthValue, margin, marginValue));
    }
}
