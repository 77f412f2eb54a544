/*
 * Presents the theme through the plugin and model theme interfaces: the plugin layout block is the
 * normal page layout from GetLayout, and the object kind is whatever kind the concrete theme
 * reports.
 */
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;

namespace ServiceStudio.Model
{
    partial class AbstractTheme : IThemeSignature, IWebThemeSignature
    {
        #region Interfaces.ITheme Implementation

        PluginAPI.Model.UI.IWebBlock PluginAPI.Model.UI.ITheme.LayoutBlock => (PluginAPI.Model.UI.IWebBlock)GetLayout();

        bool PluginAPI.Model.UI.ITheme.IsMobile => Mobile;

        Interfaces.ITheme Interfaces.ITheme.BaseTheme => BaseTheme;
        public abstract AbstractThemeKind AbstractThemeKind { get; }

        public sealed override AbstractObjectKind AbstractObjectKind => AbstractThemeKind;
        #endregion
    }
}
