/*
 * Exposes a property of the given WebStyleSheet on a theme under the name "GeneratedCssSource",
 * using the CSS icon and the ThemeEditor model feature. The wrapped property does the reading and
 * writing, and the wrapper only decides visibility.
 */
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public sealed class ThemeGeneratedCssWrapperPropertyDescriptor : WrapperPropertyDescriptor<ITheme, WebStyleSheet, ServiceStudio.LightweightExpressions.AbstractLightweightExpression>
    {
        public ThemeGeneratedCssWrapperPropertyDescriptor(WebStyleSheet wrappedStyleSheet, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor wrappedProp, string displayName)
            : base(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Custom, "GeneratedCssSource", displayName, "ServiceStudio.Framework/Images/CSS.ico", null, true, false, true, true, true, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, ServiceStudio.ModelFeatures.ModelFeatures.ThemeEditor), wrappedProp, wrappedStyleSheet)
        {
        }

        public override bool ShowInProperties(bool visibleWrapper, bool visibleWrapped)
        {
            // Shown when either the wrapper or the wrapped property is visible.
            return visibleWrapper || visibleWrapped;
        }
    }
}
