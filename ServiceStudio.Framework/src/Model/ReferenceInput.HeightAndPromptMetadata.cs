namespace ServiceStudio.Model
{
    using C5;
    using BridaNia.Internal.Db;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Expressions;
    using ServiceStudio.Model.HtmlModel;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.ProcessWatcher;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.UserSettings;
    using ServiceStudio.WeakReferences;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static partial class WebWidgets
    {
        public sealed partial class ReferenceInput : AbstractReferenceInput, BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInput
        {
            #region Load from source code

            /// <summary>
            /// Metadata for @Height.
            /// </summary>
            public static readonly PropertyMetadata HeightPropertyMetadata = new PropertyMetadata(BridaNia.MetaModel.Enumerations.PropertyType.NullableInteger, (Func<ReferenceInput, global::System.Nullable<int>>)(obj => obj._height), false, (Action<ReferenceInput, global::System.Nullable<int>>)((obj, val) => obj._height = val), true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            /// <summary>
            /// Metadata for @Prompt.
            /// </summary>
            public static readonly PropertyMetadata PromptPropertyMetadata = new PropertyMetadata(BridaNia.MetaModel.Enumerations.PropertyType.Expression, typeof(global::ServiceStudio.ExpressionParser.ExpressionElements.StringExpressionElement), false, (Func<ReferenceInput, ServiceStudio.Expressions.AbstractExpression>)(obj => obj._prompt), true, false, false, false, false, false, false, false, false, false, false, false, false, false, (Action<ReferenceInput, ServiceStudio.Expressions.AbstractExpression>)((obj, val) => obj._prompt = val));

            #endregion

            #region Generated code (do not change)


            #region SetHeight

            /// <summary>
            /// Sets the value for the property @Height, Height
            /// </summary>
            /// <param name="value">The value to be assigned.</param>
            /// <param name="options">The options for setting the value.</param>
            public void SetHeight(global::System.Nullable<int> value, ObjectSetOptions options = default)
            {
                // A null Nullable<int> is accepted here and leaves the property unset, the same as
                // UnsetHeight. No range check is made, so zero or negative heights pass through.
                SetPropertyValue(ref this._height, value, options);
            }

            #endregion
            #region UnsetHeight

            /// <summary>
            /// Unsets the value of @Height attribute. If the @Height attribute is not set, this does nothing.
            /// </summary>
            /// <param name="options">The options for setting the value.</param>
            public void UnsetHeight(ObjectSetOptions options = default)
            {
                SetPropertyValue(ref this._height, null, options);
            }

            #endregion
            #region SetPrompt

            /// <summary>
            /// Sets the value for the property @Prompt, Prompt
            /// </summary>
            /// <param name="value">The value to be assigned.</param>
            /// <param name="options">The options for setting the value.</param>
            public void SetPrompt(ServiceStudio.Expressions.AbstractExpression value, ObjectSetOptions options = default)
            {
                // Null is accepted and leaves Prompt unset, so HasPrompt becomes false.
                SetPropertyValue(ref this._prompt, value, options);
            }

            #endregion
            #region UnsetPrompt

            /// <summary>
            /// Unsets the value of @Prompt attribute. If the @Prompt attribute is not set, this does nothing.
            /// </summary>
            /// <param name="options">The options for setting the value.</param>
            public void UnsetPrompt(ObjectSetOptions options = default)
            {
                SetPropertyValue(ref this._prompt, null, options);
            }

            #endregion



            #endregion
        }
    }
}
