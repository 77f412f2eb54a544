using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.DragDrop
{
    /// <summary>
    /// Holds a parent container and a child container before or after which a given content should be dropped.
    /// </summary>
    public class BeforeOrAfterChildDropTargetRelativeLocation
    {
        /// <summary>
        /// The reference child before or after which the content should be dropped.
        /// </summary>
        public IModelObject ReferenceChild { get; private set; }

        /// <summary>
        /// Whether in before or after the reference child. Setting this property as true allows dropping content
        /// after the reference child, while setting it false allows dropping content before the reference child.
        /// </summary>
        public bool After { get; private set; }

        /// <summary>
        /// Constructor for BeforeOrAfterChildDropTargetRelativeLocation.
        /// </summary>
        /// <param name="referenceChild">The reference child before or after which the content should be dropped</param>
        /// <param name="after">Whether in before or after the reference child. Setting this property as true allows dropping content
        /// after the reference child, while setting it false allows dropping content before the reference child.</param>
        public BeforeOrAfterChildDropTargetRelativeLocation(IModelObject referenceChild, bool after)
        {
            // Both values are kept as given; a null reference child is not rejected here.
            ReferenceChild = referenceChild;
            // True means after the reference child and false means before it, matching the
            // Position mapping in DragDropHelper.GetDropIndexInParent.
            After = after;
        }
    }
}
