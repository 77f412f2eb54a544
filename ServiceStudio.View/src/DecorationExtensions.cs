/*
 * True when flag and value share at least one set bit.
 */
namespace ServiceStudio.View
{
    public static class DecorationExtensions
    {
        public static bool IsSetIn(this Decoration flag, Decoration value) => 
            (flag & value) != 0;
    }
}
