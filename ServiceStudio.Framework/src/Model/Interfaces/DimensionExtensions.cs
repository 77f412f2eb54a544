/*
 * True when every bit set in flag is also set in value; a flag of 0 is therefore always set.
 */
namespace ServiceStudio.Model.Interfaces
{
    public static class DimensionExtensions
    {
        public static bool IsSetIn(this Dimension flag, Dimension value)
        {
            return (flag & value) == flag;
        }
    }
}
