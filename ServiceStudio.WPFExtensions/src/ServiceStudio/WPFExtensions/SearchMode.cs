/*
 * Two search modes; Instant is 0 and is the default, Delayed is 1.
 */
namespace ServiceStudio.WPFExtensions
{
    public enum SearchMode
    {
        Instant,
        Delayed
    }
}
