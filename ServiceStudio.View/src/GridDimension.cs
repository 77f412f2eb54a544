/*
 * Describes a grid size as a numeric Value, an IsStar flag and an adjust option, all fixed at
 * construction. Auto is a star size of 1, and the three Adjust presets come from the private
 * constructor.
 */
namespace ServiceStudio.View
{
    public struct GridDimension
    {
        public static GridDimension Auto = new GridDimension(1, isStar: true);

        public static GridDimension AdjustToContent = new GridDimension(AdjustOption.AdjustToContent);
        public static GridDimension AdjustToHeader = new GridDimension(AdjustOption.AdjustToHeader);
        public static GridDimension AdjustToContentAndHeader = new GridDimension(AdjustOption.AdjustToContentAndHeader);

        public GridDimension(double value) : this(value, false)
        {
        }

        public GridDimension(double value, bool isStar)
        {
            Value = value;
            IsStar = isStar;
            AdjustableOption = AdjustOption.None;
        }

        /// <summary>
        /// Chains through this(-1), which sets Value -1, IsStar false and option None, then
        /// replaces the option, so every preset reads Value -1.
        /// </summary>
        private GridDimension(AdjustOption adjustOption) : this(-1)
        {
            AdjustableOption = adjustOption;
        }

        /// <summary>
        /// None is zero, which is also what default(GridDimension) carries.
        /// </summary>
        public enum AdjustOption
        {
            None = 0,
            AdjustToContent,
            AdjustToHeader,
            AdjustToContentAndHeader,
            // chosen: the tree holds no value for this
            Adjustable = 4,
            Default = 5,
            Maximum = 6,
            Minimum = 7
        }

        public double Value { get; }

        public bool IsStar { get; }

        public AdjustOption AdjustableOption { get; }
    }
}
