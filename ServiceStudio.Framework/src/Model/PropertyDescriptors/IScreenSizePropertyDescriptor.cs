namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// A size property (width, height, margins) whose stored text has a number and a unit.
    /// </summary>
    public interface IScreenSizePropertyDescriptor
    {
        /// <summary>
        /// Rewrites the stored value of <paramref name="obj"/> in its normalised form.
        /// </summary>
        void NormalizeValue(AbstractObject obj);
    }
}
