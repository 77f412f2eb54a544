/*
 * Imports files chosen in a dialog into an eSpace as images, localized images or resources, and
 * saves resources back to disk. AddResourceOrImage shows the dialog and hands the paths to
 * ReadFilesAndGetOperation. That method reads every file, sorts it as image or non-image, counts
 * name clashes with existing resources, and may prompt the user to pick a ResourcesOperation.
 * AddResourceOrImage then walks the paths again, using the bytes cached in the shared dictionary,
 * and creates or replaces elements according to that operation. The nested commands expose adding,
 * changing and saving; the save commands rebuild a file name from the resource name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using static ServiceStudio.Runtime;

namespace ServiceStudio.Commands {
    public static class ResourceCommands {
        /// <summary>
        /// Maximum length passed to TrimWithEllipsis whenever a file name is shown inside a user
        /// message.
        /// </summary>
        private const int ResourceMessageNameMaxSize = 20;

        /// <summary>
        /// Returns null when no file is picked or the user cancels. Otherwise it returns every
        /// created or replaced element, joined with += onto a result that starts as null.
        /// Unreadable or empty files are skipped without a message.
        /// </summary>
        public static CommandResult AddResourceOrImage(IBaseAggregatorPresenter aggregator, ESpace eSpace, CollectionIndex targetCollection, string dialogTitle, LastUsedFolder lastUsedFolder, FileDialogFilter filter) {
            var paths = Runtime.Instance.ShowOpenMultipleFileDialog(aggregator, dialogTitle, lastUsedFolder, null, filter);

            if (paths.IsNullOrEmpty())
                return null;

            // All files are read and classified before anything is created, so one prompt decision
            // covers the whole selection.
            var operation = ReadFilesAndGetOperation(aggregator, eSpace, targetCollection, paths, dialogTitle, out var files);

            // A null operation means no prompt was needed and is not a cancel, so each
            // collection's default handling applies below.
            if (operation == ResourcesOperation.Cancel)
                return null;

            CommandResult result;
            result = null;
            List<string> imageNamesWithUnsupportedFormat = null;
            foreach (var path in paths) {
                // Paths whose read failed were stored with null data, so they fail this test and
                // add nothing.
                if (files?.TryGetValue(path, out var valuePath) is true &&
                    !valuePath.data.IsNullOrEmpty()) {
                    var filename = System.IO.Path.GetFileName(path);
                    switch (targetCollection) {
                        case CollectionIndex.Images: {
                            // For the Images collection, non-image files are not added; their
                            // trimmed names are collected for one warning after the loop.
                            if (valuePath.isValidImage) {
                                result += CreateImage(operation, eSpace, valuePath.data, path);
                            }
                            else {
                                imageNamesWithUnsupportedFormat ??= new List<string>();
                                imageNamesWithUnsupportedFormat.Add(filename.TrimWithEllipsis(ResourceMessageNameMaxSize));
                            }

                            break;
                        }
                        case CollectionIndex.Resources: {
                            // Valid images become images in Resources only under
                            // AddAllResourcesAsImages or AddAsLocalizedImage; in every other case,
                            // including a null operation, they are stored as plain Resource
                            // objects.
                            if (valuePath.isValidImage &&
                                (operation is ResourcesOperation.AddAllResourcesAsImages or ResourcesOperation.AddAsLocalizedImage)) {
                                result += CreateImage(operation, eSpace, valuePath.data, path);
                            }
                            else {
                                // A clash is a resource with the same Name and an empty Path, the
                                // same test used when counting in ReadFilesAndGetOperation.
                                var repeatedResource = eSpace.Resources.FirstOrDefault(r =>
                                    r.Name == filename && r.Path.IsEmpty());

                                // Only ReplaceExistingAndAddOtherResources overwrites the clashing
                                // resource in place, and continue then skips creating a new one.
                                // Under any other operation a second Resource with the same file
                                // name is created.
                                if (repeatedResource is not null &&
                                    operation is ResourcesOperation.ReplaceExistingAndAddOtherResources) {
                                    repeatedResource.ChangeResource(valuePath.data);
                                    result += CommandResult.Select(repeatedResource);
                                    continue;
                                }

                                result += CommandResult.Select(new Resource(eSpace, filename, valuePath.data));
                            }
                            break;
                        }
                        default:
                            // Only the Images and Resources collections are handled; any other
                            // target throws.
                            throw new InvalidOperationException();
                    }
                }
            }

            
            // All unsupported files are reported in one message: the single-file text for exactly
            // one, otherwise the multi-file text listing the trimmed names, one per line.
            if (imageNamesWithUnsupportedFormat != null) {
                var message = imageNamesWithUnsupportedFormat.Count == 1 ? 
                    MessageDefinition.GetMessage(ModelMessageId.Image_UnsupportedFormat, "Add Image") : 
                    MessageDefinition.GetMessage(ModelMessageId.Image_MultipleImagesWithUnsupportedFormat, "Add Image", imageNamesWithUnsupportedFormat.StrCat("\n"));

                Runtime.Instance.ShowMessage(aggregator, message);
            }
            
            return result;
        }

        /// <summary>
        /// AddAsLocalizedImage attaches the bytes as a localized variant of the unlocalized image
        /// found for the path; any other value, null included, creates a plain Image.
        /// </summary>
        private static CommandResult CreateImage(ResourcesOperation? operation, ESpace eSpace, byte[] fileBytes, string path) =>
            operation is ResourcesOperation.AddAsLocalizedImage ?
                CommandResult.Select(LocalizedImage.Create(LocalizedImage.GetUnlocalizedImage(eSpace, path), fileBytes, path)) :
                CommandResult.Select(Image.Create(eSpace, fileBytes, path));

        /// <summary>
        /// Returns null when no prompt was shown, Cancel if the user cancels, or the operation
        /// chosen. The out dictionary receives one entry per path, and Dictionary.Add throws if the
        /// same path occurs twice.
        /// </summary>
        private static ResourcesOperation? ReadFilesAndGetOperation(IBaseAggregatorPresenter aggregator, ESpace eSpace, CollectionIndex targetCollection, string[] paths, string dialogTitle, out Dictionary<string, (byte[] data, bool isValidImage)> files) {
            var validImagesNumber = 0;
            var notValidImagesNumber = 0;
            var validSameNameImagesNumber = 0;
            var repeatedNameNonImagesNumber = 0;
            string repeatedNonImagesName = null;
            files = new Dictionary<string, (byte[] data, bool isValidImage)>();
            MessageDefinition message;
            ResourcesOperation? operation;

            foreach (var path in paths) {
                // A null read is recorded with null data so the caller skips it, and it is left
                // out of every count below.
                var bytes = Runtime.Instance.ReadBinary(aggregator, dialogTitle, path);

                if (bytes == null) {
                    files.Add(path, (null, false));
                    continue;
                }

                // In a service eSpace, valid images are counted as non-images, so their clash
                // handling follows the resource rules.
                var isValidImage = Runtime.Instance.GetImageMetadata(bytes, path, false).IsValidImage;
                files.Add(path, (bytes, isValidImage));
                var filename = System.IO.Path.GetFileName(path);
                var alreadyExistsResourceWithSameName = eSpace.Resources.Any(r => r.Name == filename && r.Path.IsEmpty());

                
                // Son imagens
                if (isValidImage && !eSpace.IsServiceEspace) {
                    validImagesNumber++;
                    if (alreadyExistsResourceWithSameName) {
                        validSameNameImagesNumber++;
                        // repeatedNonImagesName is shared by both branches and keeps the last
                        // clashing file name of either kind; the repeated-file messages use it.
                        repeatedNonImagesName = filename;
                    }
                }
                //Não são imagens
                else {
                    notValidImagesNumber++;
                    if (alreadyExistsResourceWithSameName) {
                        repeatedNameNonImagesNumber++;
                        repeatedNonImagesName = filename;
                    }
                 }
            }

            message = null;
            operation = null;

            // Arms are tested top to bottom, so an earlier guard wins. Example: 2 images plus 1
            // other file match the first arm and become new resources with no prompt. 3 images
            // into Resources get the multiple-images prompt. 0 images into Resources fall through
            // to default.
            switch (validImagesNumber) {
                case > 0 when notValidImagesNumber > 0:
                    operation = ResourcesOperation.AddAllAsNewResources;
                    break;
                
                //Adicionar uma imagem
                
                case 1 when LocalizedImage.IsLocalized(paths[0]) && !eSpace.IsNewRuntime:
                    // The prompt text depends on whether an unlocalized image already exists for
                    // the first path; if one exists, its name is put into the message.
                    var unlocalizedResource = LocalizedImage.GetUnlocalizedImage(eSpace, paths[0]);
                    message = unlocalizedResource == null ? 
                        MessageDefinition.GetMessage(targetCollection == CollectionIndex.Resources ? CommandMessageId.Resource_AddingLocalizedImage : CommandMessageId.Image_AddingLocalizedImage) : 
                        MessageDefinition.GetMessage(targetCollection == CollectionIndex.Resources ? CommandMessageId.Resource_AddingLocalizedImageToExistingUnlocalized : CommandMessageId.Image_AddingLocalizedImageToExistingUnlocalized, unlocalizedResource.Name);
                    break;

                case 1 when targetCollection is CollectionIndex.Resources:
                    message = MessageDefinition.GetMessage(CommandMessageId.Resource_AddingImage);
                    break;

                case 1:
                    break;
                
                //Adicionar mais do que uma imagem
                case > 0 when targetCollection == CollectionIndex.Resources:
                    message = MessageDefinition.GetMessage(CommandMessageId.Resource_AddingMultipleImages);
                    break;

                case > 0 when targetCollection == CollectionIndex.Images:
                    break;
                
                
                // No prompt is shown here; the caller later reports these non-image files as
                // unsupported.
                case 0 when targetCollection == CollectionIndex.Images:
                    //Não há imagens, e é para adicionar imagens
                    break;

                //Não são imagens e isn't null
                default:
                    // Example: 3 files with 1 clash give the message naming that file. A single
                    // clashing file gives the plain repeated-file message. With 2 or more clashes,
                    // the generic multiple-clash message is used. No clash means no prompt.
                    message = repeatedNameNonImagesNumber switch {
                        > 1 => MessageDefinition.GetMessage(CommandMessageId.Resource_AddingMultipleRepeatedFile),
                        1 when notValidImagesNumber > 1 => MessageDefinition.GetMessage(CommandMessageId.Resource_AddingRepeatedFileWithName, repeatedNonImagesName.TrimWithEllipsis(ResourceMessageNameMaxSize)),
                        1 when notValidImagesNumber is 1 => MessageDefinition.GetMessage(CommandMessageId.Resource_AddingRepeatedFile),
                        _ => null
                    };
                    break;
            }
            // Maps the dialog answer to an operation; any answer not listed throws.
            if (message != null) {
                var result = Runtime.Instance.ShowMessage(aggregator, message);

                switch (result) {
                    case ShowMessageResult.Cancel:
                        operation = ResourcesOperation.Cancel;
                        break;
                    case ShowMessageResult.AddAsLocalizedImage:
                        operation = ResourcesOperation.AddAsLocalizedImage;
                        break;
                    case ShowMessageResult.NoToAll:
                        // NoToAll replaces clashing resources when a clashing name was seen and
                        // non-image files exist; otherwise the files are added as images.
                        operation = repeatedNonImagesName != null && notValidImagesNumber > 0 ? ResourcesOperation.ReplaceExistingAndAddOtherResources : ResourcesOperation.AddAllResourcesAsImages;
                        break;
                    case ShowMessageResult.YesToAll:
                        // When YesToAll is chosen and some images clash with resource names, a
                        // second prompt asks whether to replace them or add duplicates. Two
                        // clashes show the generic message and one clash shows the named one.
                        if (validSameNameImagesNumber > 0) {
                            var dialogMessage = validSameNameImagesNumber > 1 ? 
                                MessageDefinition.GetMessage(CommandMessageId.Resource_AddingMultipleRepeatedFile) : 
                                MessageDefinition.GetMessage(CommandMessageId.Resource_AddingRepeatedFileWithName, repeatedNonImagesName.TrimWithEllipsis(ResourceMessageNameMaxSize));

                            switch (Runtime.Instance.ShowMessage(aggregator, dialogMessage)) {
                                case ShowMessageResult.Cancel:
                                    operation = ResourcesOperation.Cancel;
                                    break;
                                case ShowMessageResult.NoToAll:
                                    operation = ResourcesOperation.ReplaceExistingAndAddOtherResources;
                                    break;
                                case ShowMessageResult.YesToAll:
                                    operation = ResourcesOperation.AddAllAsNewResources;
                                    break;
                                default:
                                    throw new InvalidOperationException();
                            }
                        }
                        else {
                            operation = ResourcesOperation.AddAllAsNewResources;
                        }

                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }

            return operation;
        }

        public sealed class AddResource : NewESpaceChildCommand<AddResource> {
            /// <summary>
            /// Kind that the base command uses for the new child element.
            /// </summary>
            protected override AbstractObjectKind AbstractObjectKind => AbstractResourceKind<Resource.Kind>.Instance;

            /// <summary>
            /// Always targets the Resources collection; the dialog title is the command's display
            /// name for this target.
            /// </summary>
            protected override CommandResult InnerExecute(ESpace target, IPresenter targetPresenter) => AddResourceOrImage(targetPresenter.Aggregator, target, CollectionIndex.Resources, GetDisplayName(target, targetPresenter), LastUsedFolder.OpenResource, FileDialogFilter.Resource);
            protected override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings) => mappings.CreateNewElementShortcutKey;
        }

        [Command(InteractionType.Menu, "_Change Resource...", "ServiceStudio.Framework/Images/Resource.ico")]
        public sealed class ChangeResource : AutoRegistryCommand<ChangeResource, Resource> {
            /// <summary>
            /// Replaces the resource's bytes with the chosen file. An empty path or a failed read
            /// leaves it unchanged, and nothing is returned for selection.
            /// </summary>
            protected override CommandResult InnerExecute(Resource target, IPresenter targetPresenter) {
                var newResourcePath =
                    Runtime.Instance.ShowOpenFileDialog(targetPresenter.Aggregator, "Change Resource", LastUsedFolder.OpenResource, target.Name, FileDialogFilter.Resource);

                if (!newResourcePath.IsEmpty()) {
                    var binary = Runtime.Instance.ReadBinary(targetPresenter.Aggregator, "Change Resource", newResourcePath);
                    if (binary != null)
                        target.ChangeResource(binary);
                }

                return null;
            }
        }

        [Command(InteractionType.Menu, "Save Resource _As...", "ServiceStudio.Framework/Images/Resource.ico")]
        public sealed class SaveResourceAs : AutoRegistryCommand<SaveResourceAs, Resource> {
            /// <summary>
            /// Turns the last underscore into a dot: "logo_png" becomes "logo.png" and "a_b_c"
            /// becomes "a_b.c". Because of idx &gt; 0, a name with no underscore or only a leading
            /// one is returned unchanged.
            /// </summary>
            public static string GetRealResourceName(string name) {
                var idx = name.LastIndexOf('_');
                if (idx > 0) {
                   name = name.Substring(0, idx) + "." + name.Substring(idx + 1);
                }
                return name;
            }

            protected override CommandResult InnerExecute(Resource target, IPresenter targetPresenter) {
                // The dialog suggests the rebuilt file name; nothing is written if it returns an
                // empty path.
                var path = Runtime.Instance.ShowSaveFileDialog(targetPresenter.Aggregator, "Save Resource", LastUsedFolder.SaveResource, GetRealResourceName(target.Name), FileDialogFilter.Resource);
                if (!path.IsEmpty())
                    Runtime.Instance.WriteBinary(targetPresenter.Aggregator, "Save Resource", path, target.Binary);

                return null;
            }
        }

        [Command(InteractionType.Menu, "Save Resources _As...", "ServiceStudio.Framework/Images/Resource.ico")]
        public sealed class SaveResourcesAs : AutoRegistryCommand<SaveResourcesAs, MultipleSelectionCommandTarget> {
            /// <summary>
            /// Applies only when every selected object is a Resource, which the cast in the loop of
            /// InnerExecute relies on.
            /// </summary>
            protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target, IPresenter targetPresenter) => target.Objects.All(obj => obj is Resource);

            protected override CommandResult InnerExecute(MultipleSelectionCommandTarget targets, IPresenter targetPresenter) {
                var folderPath = Runtime.Instance.ShowSelectFolderDialog(targetPresenter.Aggregator, "Save Resources", LastUsedFolder.SaveResource);
                // An empty folder path skips every write. Each target path goes through
                // GetClashedFileName before the bytes are written.
                foreach (Resource resource in targets.Objects) {
                    if (!folderPath.IsEmpty()) {
                        var nameToSave = FileSystemUtils.GetClashedFileName(folderPath + "/" + SaveResourceAs.GetRealResourceName(resource.Name));
                        Runtime.Instance.WriteBinary(targetPresenter.Aggregator, "Save Resources", nameToSave, resource.Binary);
                    }
                }
                return null;
            }
        }
    }
}
