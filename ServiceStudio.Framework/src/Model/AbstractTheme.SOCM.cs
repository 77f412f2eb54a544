/*
 * Supplies the theme's fixed display colors and its attribute object, and exposes referers through
 * two methods that forward to ObjReferers and BaseThemeReferers.
 */
namespace ServiceStudio.Model
{
    using System.Collections.Generic;

    using BridaNia.ObjectKeys;
    using ServiceStudio.Model.Interfaces;

    public abstract partial class AbstractTheme
    {
        #region Logical attributes

        public RGB SocBackgroundColor => UIElementsPalette.DefaultUIElementBackgroundColor;
        public RGB SocBorderColor => WorkflowUIElementsPalette.WorkflowBorderColor;
        public RGB SocForegroundColor => WorkflowUIElementsPalette.WorkflowTextColor;
        public SOCElementAttributes SocElementAttributes { get; } = new SOCElementAttributes();
        #endregion
        public IEnumerable<IObject> SelfReferers()
        {
            return ObjReferers();
        }
        /// <summary>
        /// Returns exactly what BaseThemeReferers yields; nothing is added here.
        /// </summary>
        public IEnumerable<IObject> SelfAndBaseThemesReferers()
        {
            return BaseThemeReferers();
        }
    }
}
