namespace BridaNia.MetaModel.Enumerations
{
    /// <summary>
    /// Values are implicit from position, so insert new members only at the end if numbers are
    /// persisted or compared.
    /// </summary>
    public enum PropertyType
    {
        /// <summary>
        /// None is 0 and is therefore the default for an unset property type.
        /// </summary>
        None,
        Boolean,
        ActionIsFunction,
        Integer,
        Numeric,
        AttributeLength,
        AttributeDecimals,
        Binary,
        Icon,
        Guid,
        Hash,
        ObjectKey,
        AnyObject,
        Name,
        LabelBasedOnName,
        ReferenceOriginalName,
        ESpaceName,
        Identifier,
        Text,
        MultilineText,
        JSON,
        PasswordText,
        Description,
        OriginalDescription,
        JavaScript,
        StyleSheet,
        XML,
        InteractionScript,
        CSharp,
        CreatedBy,
        LastModifiedBy,
        LastModifiedDate,
        LastMergedBy,
        LastMergedDate,
        PreviousValue,
        Expression,
        VariableExpression,
        DefaultValue,
        TestValue,
        SiteOrSessionDefaultValue,
        WidgetSourceRecord,
        WidgetSourceRecordList,
        WidgetNullValue,
        SQLExpression,
        JsExpression,
        LightweightExpression,
        Enumeration,
        ObjectReference,
        Style,
        ExpressionStyle,
        CultureInfo,
        Schedule,
        Width,
        NonGridSize,
        WebBlockDefaultWidth,
        HorizontalMargin,
        VerticalMargin,
        LambdaExpression,
        CSSAttribute,
        DateTime,
        LongInteger
    }
}
