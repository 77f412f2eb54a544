            /// <summary>
            /// Metadata for @Value.
            /// </summary>
            public static readonly PropertyMetadata ValuePropertyMetadata = new PropertyMetadata(
                BridaNia.MetaModel.Enumerations.PropertyType.Expression
                , typeof(global::ServiceStudio.ExpressionParser.ExpressionElements.StringExpressionElement)
                , (Func<ReferenceInlineExpression, ServiceStudio.Expressions.AbstractExpression>)(obj => obj._value)
                , (Action<ReferenceInlineExpression, ServiceStudio.Expressions.AbstractExpression>)((obj, val) => obj._value = val)
            );
            /// <summary>
            /// Metadata for @example.
            /// </summary>
            public static readonly PropertyMetadata ExamplePropertyMetadata = new PropertyMetadata(
                BridaNia.MetaModel.Enumerations.PropertyType.StringResource
                , (Func<ReferenceInlineExpression, global::System.String>)(obj => obj._example)
                , (Action<ReferenceInlineExpression, global::System.String>)((obj, val) => obj._example = val)
            );
            /// <summary>
            /// Metadata for @style.
            /// </summary>
            public static readonly PropertyMetadata StylePropertyMetadata = new PropertyMetadata(
                BridaNia.MetaModel.Enumerations.PropertyType.StringResource
                , (Func<ReferenceInlineExpression, global::System.String>)(obj => obj._style)
                , (Action<ReferenceInlineExpression, global::System.String>)((obj, val) => obj._style = val)
            );
            /// <summary>
            /// Metadata for @ExtendedProperties.
            /// </summary>
            public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata = new CollectionMetadata(
                getFromModel: (ReferenceInlineExpression obj) => obj._extendedProperties
              , setInModel: (ReferenceInlineExpression obj, ISSSequence<ReferenceExtendedProperty> val) => obj._extendedProperties = val
            );

            }

            #endregion
            #region SetExample

            /// <summary>
            /// Sets the value for the property @Example, Example
            /// </summary>
            /// <param name="value">The value to be assigned.</param>
            /// <param name="options">The options for setting the value.</param>
            public void SetExample(global::System.String value, ObjectSetOptions options = default)
            {
                // Null is rejected here because null is the unset state that HasExample tests;
                // clearing the example must go through UnsetExample, so a null passed by mistake
                // fails loudly instead of silently unsetting.
                if (value == null)
                    throw new ArgumentNullException(nameof(value));

                // Goes through SetPropertyValue rather than assigning the field, so the change
                // passes through the shared setter with the caller's options, like every other
                // property write on this widget.
                SetPropertyValue(ref this._example, value, options);
            }

            #endregion
            #region UnsetExample

            /// <summary>
            /// Unsets the value of @Example attribute. If the @Example attribute is not set, this does nothing.
            /// </summary>
            /// <param name="options">The options for setting the value.</param>
            public void UnsetExample(ObjectSetOptions options = default)
            {
                // Writing null is what makes HasExample false again; the unset state and the null
                // field are the same thing.
                SetPropertyValue(ref this._example, null, options);
            }

            }

            #endregion
            #region SetStyle

            /// <summary>
            /// Sets the value for the property @Style, Style
            /// </summary>
            /// <param name="value">The value to be assigned.</param>
            /// <param name="options">The options for setting the value.</param>
            public void SetStyle(global::System.String value, ObjectSetOptions options = default)
            {
                // Same rule as SetExample: null means unset, so it is only reachable through
                // UnsetStyle and is refused here.
                if (value == null)
                    throw new ArgumentNullException(nameof(value));

                // The field is passed by ref so the shared setter both writes it and applies the
                // options; assigning _style directly would skip that path.
                SetPropertyValue(ref this._style, value, options);
            }

            #endregion
            #region UnsetStyle

            /// <summary>
            /// Unsets the value of @Style attribute. If the @Style attribute is not set, this does nothing.
            /// </summary>
            /// <param name="options">The options for setting the value.</param>
            public void UnsetStyle(ObjectSetOptions options = default)
            {
                // After this, Style returns null and HasStyle is false.
                SetPropertyValue(ref this._style, null, options);
            }


            #region Visitor/Transformer/Loader related

            /// <summary>
            /// Gets the impacted scopes while saving
            /// </summary>
            /// <param name="impactAnalyzer">The impact analyzer instance.</param>
            public override void GetImpactedScopes(ImpactAnalyzer impactAnalyzer)
            {
                // Adds nothing to the base analysis; the override only forwards to it.
                base.GetImpactedScopes(impactAnalyzer);
            }

            /// <summary>
            /// Acceptance for an object visitor.
            /// </summary>
            /// <typeparam name="ParameterType">The type of parameter to visitor takes.</typeparam>
            /// <typeparam name="ResultType">The type of result to visitor returns.</typeparam>
            /// <param name="visitor">The visitor.</param>
            /// <param name="parameter">The parameter from caller to visitor.</param>
            /// <returns>An instance of the result type sent by visitor.</returns>
            public override ResultType Accept<ParameterType, ResultType>(BridaNia.Model.TopLevelViewVisitor<ParameterType, ResultType> visitor, ParameterType parameter)
            {
                // Double dispatch: the visitor picks its inline-expression handler from this call,
                // not from a type test.
                return visitor.VisitInlineExpression(this, parameter);
            }

            public override AbstractWidget Transform(Transformer transformer)
            {
                return transformer.VisitInlineExpression(this);
            }

            /// <summary>
            /// Returns a clone of this object, to be used on new ESpaces.
            /// </summary>
            public override IReferenceElement CloneForEspace(CloneCache cloneCache, IParent<IReferenceElement> parent, EntityLoader loader)
            {
                // The clone is built from this instance and the shared clone cache under the new
                // parent; the loader argument is not used here.
                return new ReferenceInlineExpression(parent, this, cloneCache);
            }
            #endregion

            #region Others

            /// <summary>
            /// Sets the expression for the property @Value, Value
            /// </summary>
            /// <param name="value">The expression to be assigned.</param>
            /// <param name="options">The ObjectSetOptions for setting value in model and notify back for events</param>
            public void SetValue(ServiceStudio.Expressions.AbstractExpression value, ObjectSetOptions options = default)
            {
                // Unlike SetExample and SetStyle, null is not rejected here, so passing null has
                // the same result as UnsetValue.
                SetPropertyValue(ref this._value, value, options);
            }

            /// <summary>
            /// Unsets the value of @Value attribute. If the @Value attribute is not set, this does nothing.
            /// </summary>
            /// <param name="options">The options for setting the value.</param>
            public void UnsetValue(ObjectSetOptions options = default)
            {
                SetPropertyValue(ref this._value, null, options);
            }

            /// <summary>
            /// Initializes the collections.
            /// </summary>
            private void InitializeCollections()
            {
                // The sequence is tied to this owner and to the extended-properties metadata,
                // whose getter and setter read and write this same field.
                this._extendedProperties = new ChildSequence<ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata);
            }

            #endregion

            #endregion

        }
    }
}
