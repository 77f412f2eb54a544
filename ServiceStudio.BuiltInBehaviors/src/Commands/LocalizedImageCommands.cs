/*
 * Localized-image commands that add, replace and save the per-language variants of an image. The
 * commands follow the same pattern: show a file dialog through `Runtime.Instance`, then read or
 * write the binary. A cancelled dialog, or a null read result, ends the command with no change.
 * Only adding a localized image returns a result, which selects the newly created object.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using ServiceStudio.Model;
using ServiceStudio.Presenter;
using static ServiceStudio.Runtime;


namespace ServiceStudio.Commands {

    public static class LocalizedImageCommands {

        public sealed class AddLocalizedImage : NewObjectChildCommand<AddLocalizedImage, Image> {

            protected override AbstractObjectKind AbstractObjectKind => AbstractLocalizedImageKind<LocalizedImage.Kind>.Instance;

            /// <summary>
            /// Localized images cannot be added when the image's eSpace uses the new runtime.
            /// </summary>
            protected override bool InnerAppliesTo(Image target) => !target.OwnerESpace.IsNewRuntime;

            protected override CommandResult InnerExecute(Image target, IPresenter targetPresenter) {
                // The dialog title is the command's display name, and no initial file name is
                // suggested.
                var filePath = Runtime.Instance.ShowOpenFileDialog(targetPresenter.Aggregator, GetDisplayName(target, targetPresenter), LastUsedFolder.OpenImage, null, FileDialogFilter.Image);
                if (!filePath.IsEmpty()) {
                    var binary = Runtime.Instance.ReadImageBinary(targetPresenter.Aggregator, "Add Localized Image", filePath);
                    if (binary != null) {
                        // `LocalizedImage.Create` builds the child under the target image. The
                        // result selects that child so the user lands on it.
                        return CommandResult.Select(LocalizedImage.Create(target, binary, filePath, null));
                    }
                }
                return null;
            }
        }

        [Command(InteractionType.ContextMenu, "_Change Localized Image...", "ServiceStudio.Framework/Images/LocalizedImage.ico")]
        public sealed class ChangeLocalizedImage : AutoRegistryCommand<ChangeLocalizedImage, LocalizedImage> {

            protected override CommandResult InnerExecute(LocalizedImage target, IPresenter targetPresenter) {
                // The dialog starts from the localized image's stored file name, not from the
                // parent image's original file name.
                var filePath = Runtime.Instance.ShowOpenFileDialog(targetPresenter.Aggregator, "Change Localized Image", LastUsedFolder.OpenImage, target.Filename, FileDialogFilter.Image);
                if (!filePath.IsEmpty()) {
                    var content = Runtime.Instance.ReadImageBinary(targetPresenter.Aggregator, "Change Localized Image", filePath);
                    if (content != null) {
                        // Unlike `Image.ChangeImage`, this overload takes only the content and the
                        // path.
                        target.ChangeImage(content, filePath);
                    }
                }
                return null;
            }
        }

        [Command(InteractionType.ContextMenu, "Save Localized Image _As...", "ServiceStudio.Framework/Images/LocalizedImage.ico")]
        public sealed class SaveLocalizedImageAs : AutoRegistryCommand<SaveLocalizedImageAs, LocalizedImage> {

            protected override CommandResult InnerExecute(LocalizedImage target, IPresenter targetPresenter) {
                // The stored file name is offered as the save name unchanged; no name is built
                // from a format here.
                var filePath = Runtime.Instance.ShowSaveFileDialog(targetPresenter.Aggregator, "Save Image", LastUsedFolder.SaveImage, target.Filename, FileDialogFilter.Image);
                if (!filePath.IsEmpty()) {
                    // Write errors are reported under the "Save Localized Image" title, while the
                    // dialog itself is titled "Save Image".
                    Runtime.Instance.WriteBinary(targetPresenter.Aggregator, "Save Localized Image", filePath, target.Binary);
                }
                return null;
            }
        }
    }
}
