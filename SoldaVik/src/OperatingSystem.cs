/*
 * Logger.Init maps these to WinEventLogger and OsxEventLogger respectively.
 */
namespace SoldaVik
{
    internal enum OperatingSystem
    {
        Windows,
        MacOS
    }
}
