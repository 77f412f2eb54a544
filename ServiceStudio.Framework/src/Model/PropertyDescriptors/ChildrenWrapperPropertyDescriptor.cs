using BridaNia.Model.Implementation;

namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// Descriptor that identifies a property and list of children that do not have a dedicated property descriptor, but that are important to control UndoRedo
    /// A wrapper is a data structure that contains a certain type of information but does not actually represent a building block on the eSpace tree
    /// </summary>
    public class ChildrenWrapperPropertyDescriptor : IPropertyDescriptor
    {
        /// <summary>
        /// Name of the wrapper representing the list of elements
        /// </summary>
        public string WrapperName { get; private set; }

        /// <summary>
        /// Collection indexer for the wrapper representing the list of elements
        /// </summary>
        public CollectionIndex CollectionIndex { get; private set; }

        /// <summary>
        /// Neither argument is checked; a null name or index is stored as given.
        /// </summary>
        public ChildrenWrapperPropertyDescriptor(CollectionIndex collectionIndex, string name)
        {
            this.WrapperName = name;
            this.CollectionIndex = collectionIndex;
        }

        public override string ToString()
        {
            // Gives a readable label such as "Wrapper[Items]" for a wrapper named Items; a null
            // name yields "Wrapper[]".
            return "Wrapper[" + this.WrapperName + "]";
        }
    }
}
