/*
 * Symbolic color slots, from theme roles such as primary, secondary and background to fixed
 * colors, numbered 0 to 13.
 */
namespace ServiceStudio.Presenter;

public enum ColorTag
{
    Primary = 0,
    PrimaryHover = 1,
    PrimaryLightest = 2,
    Secondary = 3,
    SecondaryHover = 4,
    Background = 5,
    Header = 6,
    LoginBackgroundColor = 7,
    LightGray = 8,
    White = 9,
    Black = 10,
    DarkGray = 11,
    Red = 12,
    Blue = 13,
}
