/*
 * Works out which device frame size a UI editor shows, keeps each user's choice per theme, and
 * provides toolbar and context-menu commands to switch between phone, tablet, desktop and
 * landscape views. The sizes offered depend on the owning eSpace: new-runtime modules get tablet
 * and smartphone in both orientations, plus desktop only when reactive, while older modules offer
 * desktop, tablet and smartphone only for web screens. Each command reads the selected editor from
 * the aggregator presenter, works out the new size and writes it back to the editor's
 * MultiDeviceSize. Saved sizes are stored as enum names in user state, keyed by the theme object
 * or by the eSpace when there is no theme.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.View;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Framework.Commands;
using static BridaNia.RuntimeCommon.Constants;

namespace ServiceStudio.Presenter.Commands
{
    public static class MultiDeviceCommands
    {
        /// <summary>
        /// User-state group for the saved size. GetMultiDeviceSize reads the same group through a
        /// literal string, so the two must stay equal or saved sizes will not read back.
        /// </summary>
        private const string SessionStateGroup = "WebEditor.MultiDeviceSize";
        /// <summary>
        /// Fallback sizes for template keys, used by ResolveMultiDeviceSize only in a mobile eSpace
        /// when no explicit size is given; any other key falls back to Smartphone.
        /// </summary>
        private static IDictionary<ObjectKey, MultiDeviceSize> SessionState = new Dictionary<ObjectKey, MultiDeviceSize>
        {
            { Template_Phone, MultiDeviceSize.Smartphone },
            { Template_Tablet, MultiDeviceSize.Tablet },
        };

        /// <summary>
        /// Checks in priority order: a mobile theme forces Smartphone; a mobile eSpace keeps any
        /// explicit value, else looks up the widget key, else uses Smartphone; anything else gets
        /// None. Example: mobile eSpace, value None, key Template_Tablet gives Tablet; a web eSpace
        /// with a non-mobile theme gives None whatever value is passed.
        /// </summary>
        internal static MultiDeviceSize ResolveMultiDeviceSize(IWidgetOwner ownerWidget, MultiDeviceSize value, ObjectKey widgetKey)
        {
            var theme = ownerWidget.GetThemeBeingUsed();
            // A null theme counts as not mobile.
            if (theme?.Mobile == true)
            {
                return MultiDeviceSize.Smartphone;
            }
            if (((ICommandTarget)ownerWidget).OwnerESpace.IsMobileEspace)
            {
                if (value != MultiDeviceSize.None)
                {
                    return value;
                }
                if (widgetKey != null)
                {
                    return CollectionsExtensions.GetValueOrDefault(SessionState, widgetKey, MultiDeviceSize.Smartphone);
                }
                return MultiDeviceSize.Smartphone;
            }
            return MultiDeviceSize.None;
        }
        internal static MultiDeviceSize GetDefaultDeviceSize(ESpace espace)
        {
            return espace.RuntimeKind == RuntimeKind.Mobile ? MultiDeviceSize.Smartphone : MultiDeviceSize.None;
        }
        internal static bool IsLandscapeSize(MultiDeviceSize value)
        {
            return value.IsOneOf(MultiDeviceSize.SmartphoneLandscape, MultiDeviceSize.TabletLandscape);
        }
        /// <summary>
        /// Lazy iterator whose order sets the order of the options. It yields nothing for
        /// old-runtime owners that are not web screens, so every toggle command reports that it
        /// does not apply to them.
        /// </summary>
        internal static IEnumerable<MultiDeviceSize> GetAvailableDeviceSizes(IWidgetOwner target)
        {
            if (((ICommandTarget)target).OwnerESpace.IsNewRuntime)
            {
                if (((ICommandTarget)target).OwnerESpace.IsReactiveEspace)
                {
                    yield return MultiDeviceSize.Desktop;
                }
                yield return MultiDeviceSize.Tablet;
                yield return MultiDeviceSize.TabletLandscape;
                yield return MultiDeviceSize.Smartphone;
                yield return MultiDeviceSize.SmartphoneLandscape;
            }
            else if (target is IWebScreen)
            {
                yield return MultiDeviceSize.Desktop;
                yield return MultiDeviceSize.Tablet;
                yield return MultiDeviceSize.Smartphone;
            }
        }
        /// <summary>
        /// Falls back to the owning eSpace when no theme is in use, so the size is still saved and
        /// read under some object.
        /// </summary>
        private static AbstractObject GetThemeAbstractObject(IWidgetOwner target)
        {
            var theme = target.GetThemeBeingUsed();
            return theme?.AsAbstractObject ?? target.AsAbstractObject.OwnerESpace;
        }
        private static AbstractObject GetThemeAbstractObject(IWebFlow target)
        {
            var theme = target.GetThemeBeingUsed();
            return theme?.AsAbstractObject ?? (target.AsAbstractObject.OwnerESpace);
        }
        /// <summary>
        /// Saves the enum name; GetMultiDeviceSize parses it back, so renaming enum members would
        /// lose earlier saved choices.
        /// </summary>
        internal static void SaveMultiDeviceSize(this IWidgetOwner target, MultiDeviceSize multiDeviceSize)
        {
            Runtime.Instance.SetUserState(
                GetThemeAbstractObject(target),
                SessionStateGroup,
                multiDeviceSize.ToString());
        }
        /// <summary>
        /// Reads state keyed directly on the eSpace rather than on a theme.
        /// </summary>
        internal static MultiDeviceSize GetESpaceDeviceSize(this ESpace target)
        {
            return GetMultiDeviceSize(target);
        }
        internal static MultiDeviceSize GetWebFlowDeviceSize(this IWebFlow target)
        {
            return GetMultiDeviceSize(GetThemeAbstractObject(target));
        }
        internal static MultiDeviceSize GetWidgetOwnerDeviceSize(this IWidgetOwner target)
        {
            return GetMultiDeviceSize(GetThemeAbstractObject(target));
        }
        private static MultiDeviceSize GetMultiDeviceSize(AbstractObject themeObject)
        {
            string value = Runtime.Instance.GetUserState(themeObject, "WebEditor.MultiDeviceSize");
            // A missing value or one that does not parse gives None, never an exception.
            return (value != null && Enum.TryParse(value, out MultiDeviceSize result)) ? result : MultiDeviceSize.None;
        }

        [Command(
            Icon = "ServiceStudio.Presenter/Images/Smartphone.ico",
            IsReadOnly = true,
            InteractionType = InteractionType.UIEditorToolBar | InteractionType.ContextMenu)]
        public class ToggleSmartphone : ToggleDevice<ToggleSmartphone>
        {
            protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                // The label shows the frame's width and height, taken from the new-runtime frame
                // table or the older size table.
                DeviceFrameSize size = isNewRuntime(target) ? DeviceFrames.MobilePortrait : DeviceFrameSizes.Phone;
                return $"(_{size.width}x{size.height})";
            }
            protected override MultiDeviceSize DeviceSize => MultiDeviceSize.Smartphone;
            /// <summary>
            /// Stays checked in either orientation, because landscape is a variant of the same
            /// device button.
            /// </summary>
            protected override bool IsChecked(IUIEditorPresenter uiEditorPresenter)
            {
                return uiEditorPresenter.MultiDeviceSize.IsOneOf(MultiDeviceSize.Smartphone, MultiDeviceSize.SmartphoneLandscape);
            }
        }

        [Command(
            Icon = "ServiceStudio.Presenter/Images/Tablet.ico",
            IsReadOnly = true,
            InteractionType = InteractionType.UIEditorToolBar | InteractionType.ContextMenu)]
        public class ToggleTablet : ToggleDevice<ToggleTablet>
        {
            protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                DeviceFrameSize size = isNewRuntime(target) ? DeviceFrames.TabletPortrait : DeviceFrameSizes.Tablet;
                return $"(_{size.width}x{size.height})";
            }

            protected override MultiDeviceSize DeviceSize => MultiDeviceSize.Tablet;
            protected override bool IsChecked(IUIEditorPresenter uiEditorPresenter)
            {
                return uiEditorPresenter.MultiDeviceSize.IsOneOf(MultiDeviceSize.Tablet, MultiDeviceSize.TabletLandscape);
            }
        }

        [Command(
            Icon = "ServiceStudio.Presenter/Images/Desktop.ico",
            IsReadOnly = true,
            InteractionType = InteractionType.UIEditorToolBar | InteractionType.ContextMenu)]
        public class ToggleDesktop : ToggleDevice<ToggleDesktop>
        {
            protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                DeviceFrameSize size = isNewRuntime(target) ? DeviceFrames.LaptopFrame : DeviceFrameSizes.PC;
                return $"(_{size.width}x{size.height})";
            }

            /// <summary>
            /// Desktop has no landscape variant, so the base exact-match IsChecked is enough.
            /// </summary>
            protected override MultiDeviceSize DeviceSize => MultiDeviceSize.Desktop;
        }

        [Command(
            DisplayName = "_Landscape Mode",
            Icon = "ServiceStudio.Presenter/Images/Orientation.ico",
            IsReadOnly = true,
            InteractionType = InteractionType.UIEditorToolBar | InteractionType.ContextMenu)]
        public class ToggleLandscapeMode : AutoRegistryCommand<ToggleLandscapeMode, IAggregatorPresenter>
        {
            /// <summary>
            /// Shown only when some landscape size is available, which with GetAvailableDeviceSizes
            /// means only for new-runtime owners.
            /// </summary>
            protected override bool InnerAppliesTo(IAggregatorPresenter target)
            {
                if (target.MultipleEditorsPresenter.SelectedEditor is not IUIEditorPresenter editor)
                {
                    return false;
                }

                var multiDeviceSizeAvailable = GetAvailableDeviceSizes((IWidgetOwner)editor.ObjectInEdition);
                return multiDeviceSizeAvailable.Any(IsLandscapeSize);
            }

            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                IUIEditorPresenter editor = (IUIEditorPresenter)target.MultipleEditorsPresenter.SelectedEditor;
                // Flips orientation through the shared mapping; Desktop and None stay unchanged.
                editor.MultiDeviceSize = ToggleMultiDeviceSizeLandscape(editor.MultiDeviceSize);
                return null;
            }

            protected override void CustomizeInteractionItem(
                InteractionItem interactionItem,
                IAggregatorPresenter target,
                IPresenter targetPresenter,
                InteractionType interactionType)
            {
                IUIEditorPresenter editor = (IUIEditorPresenter)target.MultipleEditorsPresenter.SelectedEditor;
                interactionItem.IsChecked = IsLandscapeSize(editor.MultiDeviceSize);
            }
        }

        /// <summary>
        /// Shared behaviour for the device buttons: a subclass supplies DeviceSize and may widen
        /// IsChecked.
        /// </summary>
        public abstract class ToggleDevice<TConcreteCommand> : AutoRegistryCommand<TConcreteCommand, IAggregatorPresenter>
            where TConcreteCommand : ToggleDevice<TConcreteCommand>, new()
        {
            protected abstract MultiDeviceSize DeviceSize { get; }

            protected override bool InnerAppliesTo(IAggregatorPresenter target)
            {
                if (target.MultipleEditorsPresenter.SelectedEditor is not IUIEditorPresenter editor)
                {
                    return false;
                }

                var multiDeviceSizeAvailable = GetAvailableDeviceSizes((IWidgetOwner)editor.ObjectInEdition);

                return multiDeviceSizeAvailable.Contains(DeviceSize);
            }

            /// <summary>
            /// Clicking a different device switches to it while keeping the current orientation.
            /// Clicking the active one hands the same size to ResolveMultiDeviceSize: in a web
            /// eSpace with a non-mobile theme this clears the size to None, while a mobile eSpace
            /// keeps it.
            /// </summary>
            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                IUIEditorPresenter editor = (IUIEditorPresenter)target.MultipleEditorsPresenter.SelectedEditor;
                // Example: current SmartphoneLandscape, Tablet clicked, gives TabletLandscape,
                // which differs from the current size and is assigned directly.
                MultiDeviceSize multiDeviceSize = ToggleMultiDeviceSize(editor.MultiDeviceSize);
                // Equality means the button of the current size was clicked again.
                if (editor.MultiDeviceSize == multiDeviceSize)
                {
                    editor.MultiDeviceSize = ResolveMultiDeviceSize((IWidgetOwner)editor.ObjectInEdition, multiDeviceSize, null);
                }
                else
                {
                    editor.MultiDeviceSize = multiDeviceSize;
                }
                return null;
            }
            private MultiDeviceSize ToggleMultiDeviceSize(MultiDeviceSize current)
            {
                // Carries the current orientation over to the target device. Desktop passes
                // through unchanged because the landscape mapping returns it as is.
                if (IsLandscapeSize(current) != IsLandscapeSize(DeviceSize))
                {
                    return ToggleMultiDeviceSizeLandscape(DeviceSize);
                }
                return DeviceSize;
            }

            /// <summary>
            /// Sets the checked state each time the menu or toolbar item is built.
            /// </summary>
            protected override void CustomizeInteractionItem(
                InteractionItem interactionItem,
                IAggregatorPresenter target,
                IPresenter targetPresenter,
                InteractionType interactionType)
            {
                IUIEditorPresenter editor = (IUIEditorPresenter)target.MultipleEditorsPresenter.SelectedEditor;
                interactionItem.IsChecked = IsChecked(editor);
            }

            protected virtual bool IsChecked(IUIEditorPresenter uiEditorPresenter)
            {
                return uiEditorPresenter.MultiDeviceSize == DeviceSize;
            }

            /// <summary>
            /// Reports whether the eSpace that owns the object being edited in the selected editor
            /// is a new-runtime object; GetDisplayName uses it to choose the frame table.
            /// </summary>
            protected bool isNewRuntime(IAggregatorPresenter target)
            {
                return ((ICommandTarget)(IWidgetOwner)(target.MultipleEditorsPresenter.SelectedEditor as IUIEditorPresenter)
                            .ObjectInEdition).OwnerESpace.IsNewRuntimeObject();
            }
        }

        /// <summary>
        /// This mapping is its own inverse, so applying it twice returns the starting size;
        /// Desktop, None and any other value are returned unchanged.
        /// </summary>
        private static MultiDeviceSize ToggleMultiDeviceSizeLandscape(MultiDeviceSize current)
        {
            switch (current)
            {
                case MultiDeviceSize.Smartphone:
                    return MultiDeviceSize.SmartphoneLandscape;
                case MultiDeviceSize.SmartphoneLandscape:
                    return MultiDeviceSize.Smartphone;
                case MultiDeviceSize.Tablet:
                    return MultiDeviceSize.TabletLandscape;
                case MultiDeviceSize.TabletLandscape:
                    return MultiDeviceSize.Tablet;
                default:
                    return current;
            }
        }
    }
}
