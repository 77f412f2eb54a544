/*
 * Supplies the shared kind behaviour for model folders. For folder objects it places them in the
 * eSpace tree by the folder's own ESpaceTreeFolder value, for both the folder and its tab, and
 * hands every other object to the base kind. On import it appends folder-specific additional data
 * after the base data. The rest are fixed flags for tree display, documentation and merging.
 */
using ServiceStudio.DragDrop;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model;
using ServiceStudio.Import;
using System.Drawing;

namespace ServiceStudio.Model
{
    public abstract class AbstractModelFolderKind : AbstractObjectKind
    {
        public override string GetESpaceTreeFolderForObject(AbstractObject obj)
        {
            if (obj is AbstractModelFolder modelFolder)
                return DisplayNames.DisplayName(modelFolder.ESpaceTreeFolder);
            return base.GetESpaceTreeFolderForObject(obj);
        }

        public override string GetESpaceTreeTabForObject(AbstractObject obj)
        {
            if (obj is AbstractModelFolder modelFolder)
                return DisplayNames.DisplayName(AbstractObjectKind.FolderToTab[modelFolder.ESpaceTreeFolder]);
            return base.GetESpaceTreeTabForObject(obj);
        }

        public override Icon Icon
        {
            get { return "ServiceStudio.Common/Images/ClosedFolder.ico".ToIcon(); }
        }

        protected override void SetAdditionalData(AbstractObject self,
                                                  System.Action<IImportAdditionalData> additionalDataSetter,
                                                  bool forReference)
        {
            // Base data is set first, then the folder data, whether or not forReference is set; a
            // self that is not an AbstractModelFolder makes the cast throw InvalidCastException.
            base.SetAdditionalData(self, additionalDataSetter, forReference);
            additionalDataSetter(
                new AbstractModelFolderAdditionalData((AbstractModelFolder) self));
        }

        public override bool IsShownInESpaceTree
        {
            get { return true; }
        }

        public override string DocName
        {
            get { return "Folder"; }
        }

        public override bool DocSummary
        {
            get { return true; }
        }

        public override bool MergeNotRequiredToBringAllChildren
        {
            get { return true; }
        }
    }
}
