/*
 * Describes a new-runtime theme property that is referred to by name. SetValue stores the new
 * theme and then redirects references from the old theme's images and layouts to the new theme's
 * ones. It does this under the object itself, or, when a theme's base theme changes, under the web
 * flows that theme affects. Layouts are resolved through the base-theme chain, but images are read
 * directly. The choice list leaves out direct base-theme loops and, for optional properties, ends
 * with an empty entry labelled "(Module Default Theme)" or "(None)".
 */
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model.PropertyDescriptors
{
    // The new-runtime theme: ServiceStudio.Model.AbstractTheme (the legacy one) would otherwise shadow the using above.
    using AbstractTheme = ServiceStudio.Model.NewRuntime.AbstractTheme;

    public class ThemeNewRuntimePropertyDescriptor<ObjectType> : ReferedByNamePropertyDescriptor<ObjectType, AbstractTheme>
        where ObjectType : AbstractObject, IObjectWithPropertiesReferedByName
    {
        public ThemeNewRuntimePropertyDescriptor(PropertyDescriptorInfo info,
                                                 Func<ObjectType, PropertyMetadata> metadataGetter,
                                                 Func<ObjectType, AbstractTheme> propertyGetter,
                                                 Action<ObjectType, AbstractTheme> propertySetter,
                                                 Func<ObjectType, PreviousValue> previousValueGetter,
                                                 Action<ObjectType, PreviousValue> previousValueSetter)
            : base(info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter)
        {
        }

        protected override CommandResult SetValue(ObjectType obj, AbstractTheme newTheme)
        {
            // Read before base.SetValue overwrites it. An unset theme falls back to the module's
            // default theme, so replacements start from the theme that was actually in effect.
            AbstractTheme oldTheme = GetValue(obj) ?? obj.OwnerESpace.DefaultThemeNewRuntime;
            var res = base.SetValue(obj, newTheme);

            // Clearing the theme makes no replacements, so references to the old images and
            // layouts stay as they are.
            if (newTheme == null)
            {
                return res;
            }

            // Do replacements
            var layoutProps = newTheme.Properties.Where(prop => prop is LayoutWebBlockPropertyDescriptor<IWebBlock>);

            // Layout properties are picked by descriptor type and image properties by C# type.
            // Both are lazy queries that run again each time they are iterated.
            var imageProps = newTheme.Properties.Where(prop => prop.PropertyCSharpType == typeof(AbstractImage));

            // By default only the changed object and its children are touched.
            var roots = ((AbstractObject)obj).ToEnumerable();

            var theme = obj as AbstractTheme;
            // This case covers setting a theme's own base theme.
            if (theme != null && Name == AbstractTheme.BaseThemePropertyDescriptor.Name)
            {
                // Layouts the theme sets itself override inherited ones, so only those it leaves
                // null can change.
                layoutProps = layoutProps.Where(l => l.GetValue(theme) == null);
                // Widgets using the theme live in its web flows, not under the theme object, so
                // those web flows become the roots.
                roots = theme.GetAffectedWebFlows().Cast<AbstractObject>();
            }

            if (oldTheme != null && newTheme != null)
            {
                // handle images
                foreach (var prop in imageProps)
                {
                    AbstractImage oldImage = (AbstractImage)prop.GetValue(oldTheme);
                    AbstractImage newImage = (AbstractImage)prop.GetValue(newTheme);

                    // Example: if the old theme's image is A and the new one is B, every reference
                    // to A under the roots becomes B. If both are A, or either is null, nothing is
                    // replaced.
                    if (oldImage != null && newImage != null && oldImage != newImage)
                    {
                        roots.Apply(root => LocalizedReplaceAllReferences(root, oldImage, newImage));       // Only replace in widgets and properties of the affected Web Flows
                    }
                }

                // handle layouts
                foreach (var prop in layoutProps)
                {
                    // Unlike images, a layout the theme leaves null is taken from its base themes.
                    IWebBlock oldWebBlock = GetEffectiveLayout(prop, oldTheme);
                    IWebBlock newWebBlock = GetEffectiveLayout(prop, newTheme);

                    if (oldWebBlock != null && newWebBlock != null && oldWebBlock != newWebBlock)
                    {
                        roots.Apply(root => LocalizedReplaceAllReferences(root, oldWebBlock.AsAbstractObject, newWebBlock.AsAbstractObject));       // Only replace in widgets and properties of the affected Web Flows
                    }
                }
            }

            return res;
        }

        // Returns the first non null property value in the chain of extended themes
        private static IWebBlock GetEffectiveLayout(PropertyDescriptor prop, AbstractTheme theme)
        {
            IWebBlock layout = null;
            // Stops at the first non-null layout, at the end of the chain, or at a theme that
            // reports HasLoop, so a cyclic chain cannot keep the walk going.
            while (layout == null && theme != null && !theme.HasLoop)
            {
                layout = (IWebBlock)prop.GetValue(theme);
                theme = theme.BaseTheme;
            }
            return layout;
        }

        private static void LocalizedReplaceAllReferences(AbstractObject root, AbstractObject obj, AbstractObject toObject)
        {
            // The target must be set and belong to the same eSpace as the object being replaced.
            toObject.MustBeSet();
            toObject.OwnerESpace.MustBe(obj.OwnerESpace);           // I can only make this method ignore AbstractThemes if I can be sure that they are not the current instance. So to be careful, test this

            // Each pass fetches a fresh referer instead of looping over Referers, because
            // ReplaceReferences changes that collection. It ends when no matching referer under
            // root still points at obj. The checks around the call confirm that each pass removes
            // the reference, which is what lets the loop finish.
            while (true)
            {
                var referer = (IReferer)obj.Referers.FirstOrDefault(r => r.IsChildOf(root) && !(r is AbstractTheme));                                    // Only touch the specified root elements and their children; Except AbstractTheme, for the extended Themes case

                if (referer == null)
                {
                    break;
                }

                DebugExtensions.MustBeTrue(referer.ReferedObjects.Contains(obj));
                referer.ReplaceReferences(obj, toObject);
                DebugExtensions.MustBeFalse(referer.ReferedObjects.Contains(obj));
            }
        }

        protected override bool ExcludeFromPredefinedValues(ObjectType obj, AbstractTheme value)
        {
            // The current theme, and a theme whose base theme is already the current theme, are
            // left out of the base theme choices, so no direct loop is offered.
            if (AsPropertyDescriptor == AbstractTheme.BaseThemePropertyDescriptor)
            {
                AbstractTheme currentTheme = (AbstractTheme)obj.AsAbstractObject;
                // Example: while editing theme T, T itself and any theme whose base theme is T are
                // left out.
                return value.BaseTheme == currentTheme || value == currentTheme;
            }
            return false;
        }

        protected override string GetStringRepresentation(IObject obj, object propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo)
        {
            // NoValue with no previous name means the property is truly empty, so a placeholder is
            // shown. If a previous name exists, the base formatting handles it.
            if (propValue == NoValue.Object && GetPreviousValue((IObjectWithPropertiesReferedByName)obj) == null)
            {
                return GetEmptyValue(obj);
            }
            return base.GetStringRepresentation(obj, propValue, context, forPredefinedValue, withExtraInfo);
        }

        private string GetEmptyValue(IObject obj)
        {
            // A web flow with no theme falls back to the module's default theme when there is one,
            // so the label says so.
            if (obj is IWebFlow && obj.AsAbstractObject.OwnerESpace.DefaultThemeNewRuntime != null)
            {
                return "(Module Default Theme)";
            }
            return "(None)";
        }

        protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(ObjectType obj, global::ServiceStudio.PluginAPI.Model.IContext context)
        {
            // The empty entry is added after sorting, so it always appears last.
            IEnumerable<PredefinedValue> predefined = SortPredefinedValues(InnerGetPredefinedValues(obj).Select(value => ToPresenter(obj, value, null)));
            // Only optional properties offer the empty choice.
            if (obj.AsAbstractObject.PropertyIsOptional(this))
            {
                PredefinedValue empty = new PredefinedValue(GetEmptyValue(obj), Icon.Empty, null);
                predefined = predefined.Concat(new[] { empty });
            }
            return predefined;
        }
    }
}
