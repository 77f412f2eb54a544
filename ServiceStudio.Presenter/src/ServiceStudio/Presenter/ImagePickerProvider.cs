/*
 * Builds an image picker dialog from an editor context and sends the user's choice back through a
 * command. GetImagePickerDialog turns the context's images into view items and a base64 lookup
 * keyed by image key. It also wraps the context's closed callback. CreateImagePickerDialog creates
 * a toolbar dialog, subscribes the view's events and loads the view. A captured local holds the
 * selected key; the OK handler, the selected-item query and the close callback all share it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ServiceStudio.View;
using ServiceStudio.Commands;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.PluginAPI.Dialogs;
using ServiceStudio.PluginAPI.Editors;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model;
using ImageItem = ServiceStudio.View.ImageItem;

namespace ServiceStudio.Presenter
    {
    public static class ImagePickerProvider
    {

        public static IDialogPresenter GetImagePickerDialog(ITopLevelPresenter topLevelPresenter, AbstractObject obj, PropertyDescriptor prop, PresenterContext presenterContext, ImagePickerContext editorContext)
        {
            // The image field gets the key, not picture data, so a resource request for that key
            // can be answered from imageDict.
            ImageItem[] images = editorContext.Images.Select(i =>
            {
                return new ImageItem()
                {
                    name = i.Name,
                    image = i.Key,
                    key = i.Key,
                    keywords = i.Keywords
                };
            }).ToArray();
            // ToDictionary throws if two images share a key, so keys must be unique.
            Dictionary<string, string> imageDict = editorContext.Images.ToDictionary(i => i.Key, i => Convert.ToBase64String(i.Binary));

            IDialogPresenter result = null;
            result = CreateImagePickerDialog(topLevelPresenter, editorContext.DialogTitle, images, imageDict, editorContext.SelectedImageKey,
                (bool success, string key) =>
                {
                    // If any of these is null, the closing choice is dropped without running a
                    // command.
                    if (prop == null || presenterContext == null || editorContext == null || editorContext.DialogClosedCommandCallback == null)
                        return;

                    // The callback runs inside a command named after the property change for the
                    // chosen key.
                    Command.Execute(presenterContext, prop.GetChangeCommandDisplayName(obj, key), () =>
                    {
                        editorContext.DialogClosedCommandCallback(success, key);
                    });
                });
            return result;
        }

        private static IDialogPresenter CreateImagePickerDialog(ITopLevelPresenter topLevelPresenter, string title, ImageItem[] images, Dictionary<string, string> imageDict, string selectedImage, Action<bool, string> dialogCallback)
        {
            IImagePickerView view;
            (IDialogPresenter presenter, IDialogView dialog, view) = topLevelPresenter.CreateDialog<IImagePickerView>(StringResources.LookupString(57587), title);
            dialog.Type = DialogType.Toolbar;
            // This starts as the context's selection and is replaced only on OK, so Cancel reports
            // the original key with success false.
            string selectedImgKey = selectedImage;

            view.GetItems += () =>
            {
                return images;
            };

            view.OkClicked += (string selectedImageKey) =>
            {
                selectedImgKey = selectedImageKey;
                presenter.Close(true);
                OnDialogClosed(true);
            };

            view.CustomResourceRequested += (path, versions) =>
            {
                // An unknown path or null content yields null; otherwise the base64 text is
                // decoded back to the original bytes.
                if (imageDict.TryGetValue(path, out var content))
                    return content != null ? new ViewResource(Convert.FromBase64String(content)) : null;
                else
                    return null;
            };

            view.GetSelectedItem += () =>
            {
                return selectedImgKey;
            };

            view.CancelClicked += () =>
            {
                presenter.Close(false);
                OnDialogClosed(false);
            };

            // All handlers are attached before Load, so any query the view raises while loading
            // finds them.
            view.Load();

            void OnDialogClosed(bool successful)
            {
                dialogCallback?.Invoke(successful, selectedImgKey);
            }

            return presenter;
        }
    }
}
