using BridaNia.MetaModel;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Conversions
{
    public abstract class ConversionFromExpressionWidgetToTextWidget<ConcreteConversionType> : AutoRegistryKindConversion<ConcreteConversionType>
        where ConcreteConversionType : ConversionFromExpressionWidgetToTextWidget<ConcreteConversionType>, new()
    {
        /// <summary>
        /// Maps the old Example value of the Expression widget onto the Text widget's Value.
        /// </summary>
        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            //the second parameter of function calls below need to be the original (v1) property
            //because the source property belongs to the kind that is being converted
            //e.g. Expression widgets
            converter.MapProperty(Text.ValuePropertyMetadata, InlineExpression.ExamplePropertyMetadata);            
            // The mapping must be registered before base conversion copies the properties.
            base.Convert(obj, converter, sourceAdditionalData, warnings);
        }
    }
}
