/*
 * Lists the values offered for an expression property that picks a style: the default value or "no
 * value" first, then each CSS class from the stylesheet that applies to the widget's owner, and
 * finally "no value" again when a default exists. A delegate passed in at construction finds the
 * owner whose stylesheet is used. The values are built by a lazy iterator and then turned into an
 * array. Reading the value gives null for a null object, and a null object is treated as
 * read-only.
 */
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using System.Linq;
using System.Collections;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Templates;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class ExpressionStylePropertyDescriptor<ObjectType> : ExpressionPropertyDescriptor<ObjectType>
        where ObjectType : IObject
    {
        private bool needsExtraContext;
        private readonly Func<ObjectType, IWidgetOwner> GetOwnerWithStyleSheet;

        /// <summary>
        /// The owner comes from casting the object to IHtmlElementWidget and reading its Owner, so
        /// objects of any other type throw InvalidCastException when predefined values are built.
        /// </summary>
        public ExpressionStylePropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, AbstractExpression> propertyGetter, System.Action<ObjectType, AbstractExpression> propertySetter, Func<ObjectType, TypeConversion> typeConversionGetter, BridaNia.Model.Implementation.CollectionIndex collectionIndex, PropertyMetadata propertyMetadata) : this(info, metadataGetter, propertyGetter, propertySetter, typeConversionGetter, collectionIndex, propertyMetadata, obj => ((IHtmlElementWidget) obj).Owner)
        {
        }

        public ExpressionStylePropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, AbstractExpression> propertyGetter, System.Action<ObjectType, AbstractExpression> propertySetter, Func<ObjectType, TypeConversion> typeConversionGetter, BridaNia.Model.Implementation.CollectionIndex collectionIndex, PropertyMetadata propertyMetadata, Func<ObjectType, IWidgetOwner> getOwnerWithStyleSheet) : base(info, metadataGetter, propertyGetter, propertySetter, typeConversionGetter, collectionIndex, propertyMetadata, false)
        {
            this.needsExtraContext = true;
            this.GetOwnerWithStyleSheet = getOwnerWithStyleSheet;
            this.needsExtraContext = false;
        }

        protected override bool HasPredefinedValuesIgnoringProviders(ObjectType obj)
        {
            return true;
        }

        protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(ObjectType obj, global::ServiceStudio.PluginAPI.Model.IContext context)
        {
            // ToArray runs the iterator at once, so the context check, the owner lookup and the
            // stylesheet listing happen during this call and not when a caller later enumerates
            // the result.
            return InnerGetPredefinedValues(obj, context).ToArray();
        }

        private IEnumerable<PredefinedValue> InnerGetPredefinedValues(ObjectType obj, global::ServiceStudio.PluginAPI.Model.IContext context)
        {
            // A null context is allowed and leaves htmlContext null; any other context must be an
            // IHtmlElementContext.
            if (context != null) context.MustBe<IHtmlElementContext>("context");
            var htmlContext = (IHtmlElementContext) context;
            var defaultValue = (string) this.GetDefaultValue(obj);
            if (!defaultValue.IsEmpty())
                yield return new PredefinedValue(defaultValue + " (Default)", Icon.Empty, defaultValue, true, GetCustomLook(htmlContext, defaultValue), false);
            else
                yield return new PredefinedValue(PropertyDescriptor.NoValue.StringRepresentation, PropertyDescriptor.NoValue.Icon, PropertyDescriptor.NoValue.Object, PropertyDescriptor.NoValue.IsRealValue, GetCustomLook(htmlContext, null), false);
            var ownerWithStyleSheet = this.GetOwnerWithStyleSheet(obj);
            // Each class is shown by its bare name, but its value is wrapped in double quotes, so
            // choosing Card stores the string literal expression "Card".
            foreach (var cssClass in ownerWithStyleSheet.ApplicableStyleSheet.AllCssClasses)
                yield return new PredefinedValue(cssClass, Icon.Empty, "\"" + cssClass + "\"", true, GetCustomLook(htmlContext, cssClass), false);
            // "No value" goes last only when it was not already first. For example, default Btn
            // with classes A and B gives: "Btn (Default)", A, B, no value.
            if (!defaultValue.IsEmpty())
                yield return new PredefinedValue(PropertyDescriptor.NoValue.StringRepresentation, PropertyDescriptor.NoValue.Icon, PropertyDescriptor.NoValue.Object,
                    PropertyDescriptor.NoValue.IsRealValue,  GetCustomLook(htmlContext, null), false);
        }

        private static IEnumerable<Pair<CssProperty, string>> GetCustomLook(IHtmlElementContext context, string cssClass)
        {
            yield break;
        }

        public override AbstractExpression GetValue(ObjectType obj)
        {
            return obj == null ? null : base.GetValue(obj);
        }


        public override bool IsReadOnly(IObject obj)
        {
            return obj == null || base.IsReadOnly(obj);
        }

        public override bool NeedsExtraContext
        {
            get { return this.needsExtraContext; }
        }
    }
}
