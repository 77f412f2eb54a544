/*
 * Image commands for the eSpace tree: adding an image, replacing one image's content, and saving
 * one or several images to disk. Each command opens a file or folder dialog through
 * `Runtime.Instance`, starting from the last-used image folder with the image filter. When the
 * dialog is cancelled, the command stops without touching the model or the disk. Every command
 * here returns null.
 */
using System.Linq;

using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;

using ServiceStudio.Model;
using ServiceStudio.Presenter;
using static ServiceStudio.Runtime;


namespace ServiceStudio.Commands {

    public static class ImageCommands {

        [Command(ShortcutKey = ShortcutKey.AltInsert)]
        public sealed class AddImage : NewESpaceChildCommand<AddImage> {

            /// <summary>
            /// This kind is what the base command uses to identify the kind of object being added.
            /// </summary>
            protected override AbstractObjectKind AbstractObjectKind => AbstractImageKind<Image.Kind>.Instance;

            protected override CommandResult InnerExecute(ESpace target, IPresenter targetPresenter) {
                // All of the work is delegated to `ResourceCommands.AddResourceOrImage`, which
                // targets the images collection. Its result is passed back unchanged.
                return ResourceCommands.AddResourceOrImage(targetPresenter.Aggregator, target, CollectionIndex.Images, GetDisplayName(target, targetPresenter), LastUsedFolder.OpenImage, FileDialogFilter.Image);
            }
        }

        [Command(InteractionType.ContextMenu, "_Change Image...", "ServiceStudio.Framework/Images/Image.ico", ShortcutKey.CtrlF7)]
        public sealed class ChangeImage : AutoRegistryCommand<ChangeImage, Image> {

            protected override CommandResult InnerExecute(Image target, IPresenter targetPresenter) {
                // The dialog opens on the image's original file name, so the user starts from the
                // file the image came from.
                var filePath = Runtime.Instance.ShowOpenFileDialog(targetPresenter.Aggregator, "Change Image", LastUsedFolder.OpenImage, target.OriginalFilename, FileDialogFilter.Image);
                if (!filePath.IsEmpty()) {
                    var content = Runtime.Instance.ReadImageBinary(targetPresenter.Aggregator, "Change Image", filePath);
                    // A null from `ReadImageBinary` is treated as a failed read, and the image
                    // keeps its current content.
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
                // The suggested name is the image name plus its original format, e.g. name "Logo"
                // with format "png" gives "Logo.png".
                var filePath = Runtime.Instance.ShowSaveFileDialog(targetPresenter.Aggregator, "Save Image", LastUsedFolder.SaveImage, $"{target.Name}.{target.OriginalFormat}", FileDialogFilter.Image);
                if (!filePath.IsEmpty()) {
                    Runtime.Instance.WriteBinary(targetPresenter.Aggregator, "Save Image", filePath, target.Binary);
                }
                return null;
            }
        }

        [Command(InteractionType.ContextMenu, "Save Images _As...", "ServiceStudio.Framework/Images/Image.ico")]
        public sealed class SaveImagesAs : AutoRegistryCommand<SaveImagesAs, MultipleSelectionCommandTarget> {

            protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target, IPresenter targetPresenter) {
                // `All` is true for an empty selection, so the command still applies when no
                // objects are selected.
                return target.Objects.All(obj => obj is AbstractImage);
            }

            protected override CommandResult InnerExecute(MultipleSelectionCommandTarget targets, IPresenter targetPresenter) {
                var folder = Runtime.Instance.ShowSelectFolderDialog(targetPresenter.Aggregator, "Save Images", LastUsedFolder.SaveImage);

                // The cast in `foreach` relies on `InnerAppliesTo` having admitted only
                // `AbstractImage` objects.
                foreach (AbstractImage image in targets.Objects) {
                    // The folder check sits inside the loop, so a cancelled dialog skips every
                    // write.
                    if (!folder.IsEmpty()) {
                        // Each path is built as folder/name.format and passed through
                        // `FileSystemUtils.GetClashedFileName` before it is written.
                        var fileName = FileSystemUtils.GetClashedFileName($"{folder}/{image.Name}.{image.OriginalFormat}");
                        Runtime.Instance.WriteBinary(targetPresenter.Aggregator, "Save Images", fileName, image.Binary);
                    }
                }
                return null;
            }
        }
    }
}
