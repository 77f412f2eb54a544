/*
 * Declares the kind conversion from a model folder to a reference model folder. Both kinds go
 * through the same model folder kind generic, and the conversion has its own order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using ModelFolder = ServiceStudio.Model.ModelFolder;
using ReferenceModelFolder = ServiceStudio.Model.ReferenceModelFolder;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromModelFolderToReferenceModelFolder : AutoRegistryKindConversion<ConversionFromModelFolderToReferenceModelFolder>
    {
        #region Public Properties

        public override AbstractObjectKind SourceKind
        {
            get { return AbstractModelFolderKind<ModelFolder.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractModelFolderKind<ReferenceModelFolder.Kind>.Instance; }
        }

        public override int Order
        {
            // 842 is the highest order used among the conversions in this set.
            get { return 842; }
        }

        #endregion
    }
}
