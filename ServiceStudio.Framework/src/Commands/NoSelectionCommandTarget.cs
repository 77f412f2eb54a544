/*
 * Command target used when nothing is selected; it holds only the object being edited and reports
 * that object's eSpace.
 */
using ServiceStudio.Model;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands {

    public partial class NoSelectionCommandTarget : ICommandTarget {
        public static readonly NoSelectionCommandTarget Default = new NoSelectionCommandTarget(null);

        public AbstractObject ObjectInEdition { get; }

        public NoSelectionCommandTarget(AbstractObject objectInEdition) {
            ObjectInEdition = objectInEdition;
        }

        /// <summary>
        /// Returns null when no object is in edition, as with Default.
        /// </summary>
        ESpace ICommandTarget.OwnerESpace {
            get {
                return ObjectInEdition == null ? null : ObjectInEdition.OwnerESpace;
            }
        }
    }
}
