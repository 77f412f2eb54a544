using System.Linq;

using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;

using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Runtime;

using static BridaNia.RuntimeCommon.Sys;
using static BridaNia.ServiceStudio.ShortcutKeys.NameToShortcutKeyHelper;

namespace ServiceStudio.Commands {

    /// <summary>
    /// Commands that add, replace and export module images.
    /// </summary>
    public static class ImageCommands {

        [Command(ShortcutKey = Alt | Insert)]
        public sealed class AddImage : NewESpaceChildCommand<AddImage> {

            protected override AbstractObjectKind AbstractObjectKind => AbstractImageKind<Image.Kind>.Instance;

            protected override CommandResult InnerExecute(ESpace target, IPresenter targetPresenter) {
                // Shares the resource-adding flow, targeting the Images collection and the
                // last-used images folder.
                return ResourceCommands.AddResourceOrImage(targetPresenter.Aggregator, target, CollectionIndex.Images, GetDisplayName(target, targetPresenter), LastUsedFolder.Images, FileDialogFilter.Image);
            }
        }

        [Command(InteractionType.ContextMenu, "_Change Image...", "ServiceStudio.Framework/Images/Image.ico", Control | F7)]
        public sealed class ChangeImage : AutoRegistryCommand<ChangeImage, Image> {

            protected override CommandResult InnerExecute(Image target, IPresenter targetPresenter) {
                // Suggests the image's original file name as the starting selection.
                var filePath = Instance.ShowOpenFileDialog(targetPresenter.Aggregator, "Change Image", LastUsedFolder.Images, target.OriginalFilename, FileDialogFilter.Image);
                // An empty path means the dialog was cancelled, and nothing changes.
                if (!filePath.IsEmpty()) {
                    var content = Instance.ReadImageBinary(targetPresenter.Aggregator, "Change Image", filePath);
                    // A null content means the file could not be read as an image, and the image
                    // is left unchanged.
                    if (content != null) {
                        target.ChangeImage(content, filePath, null);
                    }
                }
                return null;
            }
        }

        [Command(InteractionType.ContextMenu, "Save Image _As...", "ServiceStudio.Framework/Images/Image.ico")]
        public sealed class SaveImageAs : AutoRegistryCommand<SaveImageAs, AbstractImage> {

            protected override CommandResult InnerExecute(AbstractImage target, IPresenter targetPresenter) {
                // The suggested name is the image name plus its original format, for example
                // "Logo.png".
                var filePath = Instance.ShowSaveFileDialog(targetPresenter.Aggregator, "Save Image", LastUsedFolder.Exports, $"{target.Name}.{target.OriginalFormat}", FileDialogFilter.Image);
                if (!filePath.IsEmpty()) {
                    Instance.WriteBinary(targetPresenter.Aggregator, "Save Image", filePath, target.Binary);
                }
                return null;
            }
        }

        [Command(InteractionType.ContextMenu, "Save Images _As...", "ServiceStudio.Framework/Images/Image.ico")]
        public sealed class SaveImagesAs : AutoRegistryCommand<SaveImagesAs, MultipleSelectionCommandTarget> {

            protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target, IPresenter targetPresenter) {
                // Shown only when every selected object is an image; the cast in the loop relies
                // on this.
                return target.Objects.All(obj => obj is AbstractImage);
            }

            protected override CommandResult InnerExecute(MultipleSelectionCommandTarget targets, IPresenter targetPresenter) {
                var folder = Instance.ShowSelectFolderDialog(targetPresenter.Aggregator, "Save Images", LastUsedFolder.Exports);

                foreach (AbstractImage image in targets.Objects) {
                    // A cancelled folder dialog leaves an empty path, so no file is written for
                    // any image.
                    if (!folder.IsEmpty()) {
                        // GetClashedFileName is applied to every target path, so two images with
                        // the same name and format do not target a single file.
                        var fileName = $"{folder}/{image.Name}.{image.OriginalFormat}".GetClashedFileName();
                        Instance.WriteBinary(targetPresenter.Aggregator, "Save Images", fileName, image.Binary);
                    }
                }
                return null;
            }
        }
    }
}
