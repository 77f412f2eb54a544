/*
 * A string property that holds CSS class names. Its pick list is built from the classes in the
 * owner's applicable style sheet, leaving out a fixed exclusion set and the default. When a
 * default exists it comes first and a "no value" entry comes last; otherwise the "no value" entry
 * comes first. Validate checks each space-separated token against a class-name pattern, and a null
 * object reads as null and counts as read-only.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class StylePropertyDescriptor<ObjectType> : StringPropertyDescriptor<ObjectType> where ObjectType : ServiceStudio.Model.Interfaces.IObject
    {
        /// <summary>
        /// Class names kept out of the pick list. They are matched exactly and case-sensitively by
        /// the default string comparer.
        /// </summary>
        private static readonly HashSet<string> exclusions = new HashSet<string>() {
            "Mandatory",
            "MandatoryCaption",
            "MandatoryValue",
            "Is_Default",
            "Not_Valid",
            "ValidationMessage",
            "ValidationIcon",
            "InputMandatorySymbol",
            "Empty",
            "TableRecords",
            "TableRecords_EvenLine",
            "TableRecords_OddLine",
            "TableRecords_Header",
            "ShowRecord",
            "ShowRecord_Caption",
            "ShowRecord_Value",
            "EditRecord",
            "EditRecord_Caption",
            "EditRecord_Value",
            "Button",
            "Prompt",
            "ListRecords"
        };

        /// <summary>
        /// Created lazily on the first Validate call that has a non-empty value. As a static field
        /// of a generic class, there is one per closed ObjectType.
        /// </summary>
        private static Regex cssClassNameRegex;

        /// <summary>
        /// Resolves the widget owner whose ApplicableStyleSheet supplies the candidate classes. It
        /// is only invoked while predefined values are being built.
        /// </summary>
        private readonly Func<ObjectType, ServiceStudio.Model.Interfaces.IWidgetOwner> GetOwnerWithStyleSheet;

        /// <summary>
        /// The default owner getter casts the object through IHtmlElementWidget to IWidget and
        /// reads Owner. With this constructor, an ObjectType that is not an IHtmlElementWidget
        /// throws InvalidCastException when the pick list is built, not here.
        /// </summary>
        public StylePropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, string> propertyGetter, Action<ObjectType, string> propertySetter)
            : this(info, metadataGetter, propertyGetter, propertySetter, (Func<ObjectType, ServiceStudio.Model.Interfaces.IWidgetOwner>)(obj => ((ServiceStudio.Model.Interfaces.IWidget)(ServiceStudio.Model.Interfaces.IHtmlElementWidget)(object)obj).Owner))
        {
        }

        public StylePropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, string> propertyGetter, Action<ObjectType, string> propertySetter, Func<ObjectType, ServiceStudio.Model.Interfaces.IWidgetOwner> getOwnerWithStyleSheet)
            : base(info, metadataGetter, propertyGetter, propertySetter, false)
        {
            this.GetOwnerWithStyleSheet = getOwnerWithStyleSheet;
        }

        /// <summary>
        /// Always reports a pick list, so the property gets one even with no provider.
        /// </summary>
        protected override bool HasPredefinedValuesIgnoringProviders(ObjectType obj)
        {
            return true;
        }

        public override object GetDefaultValue(IObject obj)
        {
            // Buttons default to "Button", so their first entry reads "Button (Default)". The same
            // name is in the exclusions and is not repeated in the list.
            if (obj is WebWidgets.Button)
            {
                return "Button";
            }
            return base.GetDefaultValue(obj);
        }

        protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(ObjectType obj, global::ServiceStudio.PluginAPI.Model.IContext context)
        {
            // ToArray runs the lazy iterator now, so the context cast and the style sheet read
            // happen on this call rather than whenever the caller enumerates.
            return InnerGetPredefinedValues(obj, context).ToArray();
        }

        private IEnumerable<PredefinedValue> InnerGetPredefinedValues(ObjectType obj, global::ServiceStudio.PluginAPI.Model.IContext context)
        {
            // A null context is allowed and stays null through the cast below. A non-null context
            // that is not an IHtmlElementContext is checked with MustBe, and the cast would throw
            // in any case.
            if (context != null)
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBe<ServiceStudio.Model.HtmlModel.IHtmlElementContext>((object)context, "context");
            }
            ServiceStudio.Model.HtmlModel.IHtmlElementContext htmlContext = (ServiceStudio.Model.HtmlModel.IHtmlElementContext)(object)context;

            // Trace: for a Button the default is "Button", giving the entries "Button (Default)",
            // then each style sheet class except the exclusions, then the no-value entry. For a
            // widget whose default is empty, the no-value entry comes first and the classes
            // follow.
            string defaultValue = (string)GetDefaultValue(obj);
            if (!BridaNia.RuntimeCommon.StringUtils.IsEmpty(defaultValue))
            {
                yield return new PredefinedValue(
                    defaultValue + " (Default)",
                    ServiceStudio.Model.Icon.Empty,
                    defaultValue,
                    true,
                    GetCustomLook(htmlContext, defaultValue),
                    false,
                    null
                );
            }
            else
            {
                yield return new PredefinedValue(
                    NoValue.StringRepresentation,
                    NoValue.Icon,
                    NoValue.Object,
                    NoValue.IsRealValue,
                    GetCustomLook(htmlContext, null), // no particular class, we want to show the look of parent state
                    false,
                    null
                );
            }

            // Classes appear in the order AllCssClasses gives them. A class equal to the default
            // is skipped so it is not listed twice.
            foreach (string cssClass in GetOwnerWithStyleSheet(obj).ApplicableStyleSheet.AllCssClasses)
            {
                if (!exclusions.Contains(cssClass) && cssClass != defaultValue)
                {
                    yield return new PredefinedValue(
                        cssClass,
                        ServiceStudio.Model.Icon.Empty,
                        cssClass,
                        true,
                        GetCustomLook(htmlContext, cssClass),
                        false,
                        null
                    );
                }
            }

            // The no-value entry goes last only when it was not already emitted at the top.
            if (!BridaNia.RuntimeCommon.StringUtils.IsEmpty(defaultValue))
            {
                yield return new PredefinedValue(
                    NoValue.StringRepresentation,
                    NoValue.Icon,
                    NoValue.Object,
                    NoValue.IsRealValue,
                    GetCustomLook(htmlContext, null), // no particular class, we want to show the look of parent state
                    false,
                    null
                );
            }
        }

        private static IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.HtmlModel.CssProperty, string>> GetCustomLook(ServiceStudio.Model.HtmlModel.IHtmlElementContext context, string cssClass)
        {
            yield break;
        }

        /// <summary>
        /// Splits the value on single spaces only, so runs of spaces give empty tokens, which are
        /// skipped. A token is reported when the leftmost regex match is not the whole token.
        /// Example: "btn my.class my.class" gives one message for "my.class", because the match is
        /// "my" and Distinct removes the repeat, while "btn" passes.
        /// </summary>
        public void Validate(ObjectType obj, Action<ServiceStudio.Verify.VerifyMessage> addMessage)
        {
            string value = GetValue(obj);
            if (!BridaNia.RuntimeCommon.StringUtils.IsEmpty(value))
            {
                if (cssClassNameRegex == null)
                {
                    cssClassNameRegex = new Regex(@"-?[_a-zA-Z0-9\-]+", RegexOptions.Compiled);
                }
                IEnumerable<string> cssClassNames = value.Split(' ')
                    .Where(str => !BridaNia.RuntimeCommon.StringUtils.IsEmpty(str) && cssClassNameRegex.Match(str).Value != str)
                    .Distinct();
                foreach (string incorrectCSSStyle in cssClassNames)
                {
                    addMessage(
                        new ServiceStudio.Verify.VerifyMessage(obj, this, ServiceStudio.Verify.VerifyMessageId.InvalidCSSStyle, incorrectCSSStyle, Name)
                    );
                }
            }
        }

        public override string GetValue(ObjectType obj)
        {
            // A null object yields null without calling the base getter.
            if (obj != null)
            {
                return base.GetValue(obj);
            }
            return null;
        }

        public override bool IsReadOnly(ServiceStudio.Model.Interfaces.IObject obj)
        {
            // With no object there is nothing to write to, so the property is read-only.
            return obj == null || base.IsReadOnly(obj);
        }

        public override bool NeedsExtraContext
        {
            get { return true; }
        }
    }
}
