/*
 * Moves and rewrites a widget's inline custom style. PromoteCustomStyleToClass writes the widget's
 * CustomStyle text into the theme stylesheet under a selector built from a class name, clears the
 * inline style, and adds that class to the widget through SetWidgetStyleClasses. UpdateCustomStyle
 * takes width, left margin and text alignment out of a CSS property dictionary into dedicated
 * widget properties, then passes what remains to StylesGenerator. GetCustomStyle parses the inline
 * style back into a dictionary. Every method is static, holds no state and acts only on the widget
 * it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.BuiltInBehaviors.Styles;

namespace ServiceStudio.Presenter.StylesEditor
{
    public class WidgetStylesApplier
    {
        public static void PromoteCustomStyleToClass(AbstractWidget widget, string className)
        {
            // With no inline style there is nothing to promote, so neither the stylesheet nor the
            // class list is touched.
            if (widget.CustomStyle.IsEmpty())
            {
                return;
            }

            var styleSheet = GetThemeStyleSheet(widget);
            // Without a theme stylesheet the method returns before clearing CustomStyle, so the
            // inline style is kept rather than lost.
            if (styleSheet is null)
            {
                return;
            }

            var widgetStyleClassNames = widget.GetWidgetStyleClasses();

            // The selector starts with an element matching the new class alone. When the widget
            // already has classes, a second element lists those classes followed by the new one.
            // For example, existing "card" and new "x" give the elements [x] and [card, x].
            var allClassNames = new List<CssSelectorElement>{
                new CssSelectorElement(null, new [] {className}, null, CssPseudoClass.None, null)
            };
            if(widgetStyleClassNames.Any()){
                allClassNames.Add(new CssSelectorElement(null, widgetStyleClassNames.Concat(className.ToEnumerable()).ToArray(), null, CssPseudoClass.None, null));
            }
            var cssSelector = new ServiceStudio.Model.HtmlModel.CssSelector(allClassNames);

            // The stylesheet is rewritten before CustomStyle is cleared, because the old inline
            // text is the input to PromoteCustomStyle.
            styleSheet.EffectiveValue =  StylesGenerator.PromoteCustomStyle(styleSheet.EffectiveValue, cssSelector, widget.CustomStyle);
            widget.CustomStyle = string.Empty;
            // The class is appended only when it is missing, so promoting twice with the same name
            // keeps a single entry in the class list.
            if (!widgetStyleClassNames.Contains(className))
            {
                SetWidgetStyleClasses(widget, widgetStyleClassNames.Concat(new string[] { className }));
            }
        }

        /// <summary>
        /// Each handled property is removed from styles, which the caller sees mutated, so it does
        /// not also land in the inline style. With mergeWithExistingStyles false, even an empty
        /// value is written and clears the widget property. With it true, an empty value leaves the
        /// current value alone.
        /// </summary>
        public static void UpdateCustomStyle(AbstractWidget widget, CssPropertyDictionary styles, CssPropertyDictionaryWithSource? appliedStyles = null, bool mergeWithExistingStyles = false)
        {
            if (widget is IGridChildWidget widgetSupportsDimensions)
            {
                if (Dimension.Horizontal.IsSetIn(widgetSupportsDimensions.SupportedGridDimensions))
                {
                    var width = styles.GetValueOrDefault(CssProperty.BOX_WIDTH.ToHtml());
                    styles.Remove(CssProperty.BOX_WIDTH);
                    if (!mergeWithExistingStyles || !width.IsEmpty())
                    {
                        // One specific width value is swapped for another looked-up value before
                        // it is stored on the widget.
                        if (width == StringResources.LookupString(181421))
                        {
                            width = StringResources.LookupString(181408);
                        }
                        widgetSupportsDimensions.Width = width;
                    }
                }

                // Only a horizontal grid dimension controls the left margin, not a vertical one.
                if (Dimension.Horizontal.IsSetIn(widgetSupportsDimensions.SupportedGridDimensions))
                {
                    var marginLeft = styles.GetValueOrDefault(CssProperty.MarginLeft.ToHtml());
                    styles.Remove(CssProperty.MarginLeft);
                    if (!mergeWithExistingStyles || !marginLeft.IsEmpty())
                    {
                        if (marginLeft == StringResources.LookupString(181426))
                        {
                            marginLeft = StringResources.LookupString(181451);
                        }
                        widgetSupportsDimensions.MarginLeft = marginLeft;
                    }
                }
            }

            if (widget is IWidgetWithAlignment widgetWithAlignment)
            {
                var align = styles.GetValueOrDefault(CssProperty.TextAlign.ToHtml());
                styles.Remove(CssProperty.TextAlign);
                if (!mergeWithExistingStyles || !align.IsEmpty())
                {
                    // The raw text-align string is converted to the widget's alignment model
                    // before it is assigned.
                    widgetWithAlignment.Align = WidgetAlignmentProvider.ToModel(align);
                }
            }

            // Only the properties not consumed above reach the generator, and it gets the same
            // merge flag.
            widget.CustomStyle = StylesGenerator.UpdateCustomStyle(widget.CustomStyle, styles, mergeWithExistingStyles);
        }

        public static void SetWidgetStyleClasses(AbstractWidget widget, IEnumerable<string> styleClasses)
        {
            var classPropertyDescriptor = widget.GetStyleProperty();
            if (classPropertyDescriptor == null)
            {
                return;
            }

            // An expression-typed property gets the joined class list wrapped in quotes, so the
            // value is a string literal rather than bare text.
            string classString = classPropertyDescriptor.IsExpressionDescriptor
                ? styleClasses.StrCat(StringResources.LookupString(181442)).SurroundedInQuotes()
                : styleClasses.StrCat(StringResources.LookupString(181442));

            classPropertyDescriptor.SetValue(widget, classString);
        }

        /// <summary>
        /// The cast result is null-conditional, so a flow with no theme yields a null stylesheet
        /// instead of throwing at this point.
        /// </summary>
        private static AbstractStyleSheet GetThemeStyleSheet(AbstractWidget widget)
        {
            return ((IObjectWithWebStyleSheet)widget.FindParent<IWebFlow>().GetThemeBeingUsed())?.StyleSheet;
        }

        public static CssPropertyDictionary GetCustomStyle(AbstractWidget widget)
        {
            // Null or empty style text returns a fresh empty dictionary instead of going to the
            // parser.
            if(widget.CustomStyle.IsNullOrEmpty())
            {
                return new CssPropertyDictionary();
            }

            return SimpleCssRulesParser.ParseRule(widget.CustomStyle);
        }

    }
}
