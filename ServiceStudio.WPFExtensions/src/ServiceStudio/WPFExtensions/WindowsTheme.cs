/*
 * Five Windows visual themes; Classic is 0 and is the default value.
 */
namespace ServiceStudio.WPFExtensions
{
    public enum WindowsTheme
    {
        Classic,
        Luna,
        Royale,
        Zune,
        Aero
    }
}
