/*
 * Keeps the right pane's tree and properties heights in sync with the shared user settings in both
 * directions. The view reads saved heights through GetPanesHeight and reports user resizes through
 * PanesHeightChanged, which writes them to the Settings singleton. A settings change for either of
 * two looked-up property names tells the view to refresh. Writes that come from the view are made
 * with the settings listener detached, so they don't echo back to the view.
 */
using ServiceStudio;
using ServiceStudio.View;
using ServiceStudio.UserSettings;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Services;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Registers the single WorkspaceOperationsProvider instance as the IWorkspaceOperationsProvider
/// service when constructed.
/// </summary>
internal sealed class WorkspaceOperationsProviderRegistration : AutoRegistryType<WorkspaceOperationsProviderRegistration>
{
    public WorkspaceOperationsProviderRegistration()
    {
        ServicesRegistry.RegisterService<IWorkspaceOperationsProvider>(ServiceStudio.Presenter.WorkspaceOperationsProvider.Instance, true);
    }
}

namespace ServiceStudio.Presenter
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public sealed class RightPanePresenter : AbstractPresenter, IRightPanePresenter
    {
        readonly IRightPaneView _view;
        public RightPanePresenter(string id, IPresenter parentPresenter, IRightPaneView view)
            : base(id, parentPresenter, MergeContext.None, view)
        {
            _view = view;

            // The Settings singleton holds this handler, so Dispose must detach it; otherwise the
            // presenter stays reachable and keeps refreshing a disposed view.
            Settings.Instance.PropertyChanged += OnPropertyChanged;
            view.GetPanesHeight += GetPanesHeight;
            view.PanesHeightChanged += PanesHeightChanged;

            // Both view handlers are attached before Load, so the view can already ask for heights
            // while it loads.
            view.Load();
        }

        IRightPaneView IRightPanePresenter.View => _view;

        public override void Dispose()
        {
            Settings.Instance.PropertyChanged -= OnPropertyChanged;
            base.Dispose();
        }

        /// <summary>
        /// The finally re-attaches the listener even if the save throws; without it, this presenter
        /// would silently stop reacting to later settings changes.
        /// </summary>
        void SaveSettingsWithoutUpdateView(Action saveSettingsOperation)
        {
            try
            {
                //Unregister event to prevent detected new settings write to view in the presenter level
                Settings.Instance.PropertyChanged -= OnPropertyChanged;
                saveSettingsOperation();
            }
            finally
            {
                Settings.Instance.PropertyChanged += OnPropertyChanged;
            }
        }

        void PanesHeightChanged(PanesHeight panesHeight)
        {
            SaveSettingsWithoutUpdateView(delegate
            {
                Settings.Instance.EspaceTreeHeight = panesHeight.treeHeight;
                Settings.Instance.PropertiesHeightWhenOpen = panesHeight.propertiesHeight;
            });
        }

        PanesHeight GetPanesHeight()
        {
            return new PanesHeight { treeHeight = Settings.Instance.EspaceTreeHeight, propertiesHeight = Settings.Instance.PropertiesHeightWhenOpen };
        }
        
        /// <summary>
        /// Only the two resource-looked-up property names trigger a refresh; every other settings
        /// change is ignored.
        /// </summary>
        void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == StringResources.LookupString(39181) || e.PropertyName == StringResources.LookupString(39196))
            {
                _view.RefreshPanesHeight();
            }
        }
    }
}
