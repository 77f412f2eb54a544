/*
 * Two model widgets are defined here. InlineExpression verifies its Value expression in one of two
 * ways, chosen by EscapeContent; it refreshes its preview when Value changes and no Example is
 * set, and passes preview changes on to an owning WebBlock. Input maps the BridaNia widget
 * interfaces onto its own members and guards five properties with private setters. Each setter
 * compares the new value with the old one, takes the write lock, records an undo entry, writes the
 * field, raises a property update and then releases the lock. Input also caches its descriptor
 * list, resolves descriptors by name, enforces numeric ranges and reports which child collections
 * can hold a given type.
 */
#pragma warning disable 1591

namespace ServiceStudio.Model {

public static partial class WebWidgets {

public sealed partial class InlineExpression : WebWidgets.AbstractTopLevelWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IExpressionWidget, BridaNia.Model.UI.Web.Widgets.IExpressionWidgetSignature, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IInlineExpressionWidget, ServiceStudio.Model.Interfaces.INonReferenceInlineExpressionWidget, ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInlineExpression, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.PluginAPI.Model.UI.Legacy.IInlineExpression, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget {
    // Collects verification messages for this widget. The base checks run first, so their messages
    // come before the ones added here. After that, exactly one of two checks runs, picked by
    // EscapeContent.
    internal override void InnerVerify(global::System.Action<global::ServiceStudio.Verify.VerifyMessage> addMessage)
    {
        base.InnerVerify(addMessage);

        // Unescaped content goes out as raw markup, so this branch looks for script and HTML
        // injection risks instead of looking for tags.
        if (!this.EscapeContent)
        {
            // The interface cast reaches the extension method. That method examines the property
            // returned by PropertyThatMayContainJavaScript below, which is Value.
            global::ServiceStudio.Model.Interfaces.ObjectThatMayContainJavaScriptExtensions.VerifyJavaScript((global::ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript)this, addMessage);

            // If there is no Value, or it has no parsed root element, the HTML danger check is
            // skipped and no injection message is added.
            if (this.Value != null && this.Value.RootExpressionElement != null)
            {
                // HTMLInjection is reported once at most, against the Value property, when the
                // expression tree counts as dangerous for HTML output.
                if (this.Value.RootExpressionElement.IsDangerousFor(global::ServiceStudio.Expressions.ExpressionElements.ExpressionElement.InlineLanguage.HTML))
                {
                    addMessage.Invoke(new global::ServiceStudio.Verify.VerifyMessage(this, ValuePropertyDescriptor, global::ServiceStudio.Verify.VerifyMessageId.HTMLInjection));
                }
            }
        }
        else
        {
            // Escaped branch: the raw source text of the expression is read, or null when there is
            // no Value. Null and empty text both skip the tag search.
            var expressionText = this.Value == null ? null : this.Value.GetText();
            if (!global::BridaNia.RuntimeCommon.StringUtils.IsEmpty(expressionText))
            {
                // The pattern matches '<', an optional '/', one or more word characters, optional
                // whitespace, any characters other than '>', and then '>'. In the text "<b>" +
                // Name it matches "<b>". In "a < b" there is no match, because a space follows the
                // '<'.
                var match = new global::System.Text.RegularExpressions.Regex(@"\</?\w+\s*[^>]*>").Match(expressionText);
                // Only the first match is used, so a single message is raised even when the text
                // holds several tags.
                if (match.Success)
                {
                    // The message carries the matched tag text and the display name of the
                    // EscapeContent property, as shown for this widget.
                    addMessage.Invoke(new global::ServiceStudio.Verify.VerifyMessage(this, ValuePropertyDescriptor, global::ServiceStudio.Verify.VerifyMessageId.ExpressionShouldBeEscaped, match.Value, EscapeContentPropertyDescriptor.GetDisplayName(this)));
                }
            }
        }
    }
    // Names Value as the property the shared JavaScript verification inspects for this widget.
    global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor global::ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript.PropertyThatMayContainJavaScript
    {
        get
        {
            return ValuePropertyDescriptor;
        }
    }

    // After the base refresh, the preview may need a bump. That happens only when Value was among
    // the properties set during this refresh.
    internal override void RefreshState(global::ServiceStudio.Model.RefreshReason reason, global::System.Func<global::ServiceStudio.Model.PropertyMetadata, bool> wasSet, global::System.Func<string, global::ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
    {
        base.RefreshState(reason, wasSet, additionalDataGetter);
        
        if (wasSet.Invoke(ValuePropertyMetadata))
        {
            // The preview of a legacy widget is its text representation, if no Example is set.
            // We set it manually in the case where only the expression that defines the property changes.
            if (global::BridaNia.RuntimeCommon.StringUtils.IsEmpty(Example))
            {
                this.IncreasePreviewGeneration(global::ServiceStudio.Model.ContentObjectChangeType.Self);
            }
        }
    }

    // Overrides the preview bump so that an owning web block hears about it too. The notification
    // goes out only when the base reports that the generation actually increased, and the base
    // result is returned unchanged.
    public override bool InnerIncreasePreviewGeneration(ContentObjectChangeType changeType)
    {
        if (base.InnerIncreasePreviewGeneration(changeType))
        {
            // also notify the owner block, if it is a webblock
            if (this.Owner is Nodes.WebBlock block)
            {
                // The eSpace is told the block changed. A fresh empty set is passed on every call,
                // so nothing is shared between calls.
                OwnerESpace.OnTopLevelReferenceableElementChanged(block, new global::System.Collections.Generic.HashSet<global::ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement>());
            }
            return true;
        }
        return false;
    }

    // Plugin API view of Value. It is read-only through this interface, while Style and Example
    // below can also be written.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    global::ServiceStudio.PluginAPI.Model.IExpression global::ServiceStudio.PluginAPI.Model.UI.Legacy.IInlineExpression.Value
    {
        get { return this.Value; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    string global::ServiceStudio.PluginAPI.Model.UI.Legacy.IInlineExpression.Style
    {
        get { return this.Style; }
        set { this.Style = value; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    string global::ServiceStudio.PluginAPI.Model.UI.Legacy.IInlineExpression.Example
    {
        get { return this.Example; }
        set { this.Example = value; }
    }

    // Hands back the predefined extended-property values through the shared ModelExtensions
    // helper, with this widget as the source.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    public global::System.Collections.Generic.IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
    { return global::ServiceStudio.Model.ModelExtensions.InnerGetBasicExtendedPropertiesPredefinedValues(this); }

    // The kind of a built-in widget, as the IBuiltinWidget.Kind below hands it to descriptors.
    public sealed partial class Kind : global::ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind
    {
    }

    // Returns the shared kind instance held by AbstractTopLevelWidgetKind for
    // InlineExpression.Kind, so every InlineExpression reports the same kind object.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    global::ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind global::ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget.Kind
    {
        get { return WebWidgets.AbstractTopLevelWidgetKind<WebWidgets.InlineExpression.Kind>.Instance; }
    }

    // Private helpers that expose the Metadata and ExtendedProperties collections as plain
    // sequences.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    private global::System.Collections.Generic.IEnumerable<AbstractMetadata> GetMetadataObjects()
    { return this.Metadata; }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    private global::System.Collections.Generic.IEnumerable<ExtendedProperty> GetExtendedPropertyObjects()
    { return this.ExtendedProperties; }

    // Maps an object from a foreign tree to its local counterpart through this widget's MatchTree.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    private AbstractObject MapForeignToLocal(AbstractObject @obj)
    { return this.MatchTree.ForeignToLocal(@obj); }

    // An AjaxRefresh targets this widget only when its WidgetOrWebBlock is this exact instance.
    // The test is by reference, so an equal but different object does not count.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    private bool IsAjaxRefreshOfThis(Nodes.AjaxRefresh @e)
    { return object.ReferenceEquals(@e.WidgetOrWebBlock, this); }
}

public sealed partial class Input : WebWidgets.AbstractInput, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IInputWidget, BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInput, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractInput, ServiceStudio.Model.Interfaces.ISubmittableWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.IWidgetWithMandatory, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecordAndValidation, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecordAndValidation, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.IWidgetWithVisibility, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.PluginAPI.Model.UI.Legacy.IGenericInput, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName {
    // Cache for the Properties getter. It stays null until the first read and then holds the
    // concatenated descriptor array.
    private System.Collections.Generic.IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
    // Each read builds a new wrapper over the live Metadata collection. The lambda reads the
    // collection at use time, and the conversion passes each item through unchanged.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    global::BridaNia.Model.ISequence<global::BridaNia.Model.IMetadata> global::BridaNia.Model.UI.IWidget.Metadata
    { get { return new ServiceStudio.Model.API.SequenceOfModelObjects<global::BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c); } }

    // Creates metadata of the requested type with this widget as the first argument and null as
    // the second, together with the given name and managedBy.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    T global::BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
    { return global::ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy); }

    // Gives an empty sequence, never null, when TextResources or its Resources is null.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    global::System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
    { get { return (this.TextResources?.Resources) ?? global::System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>(); } }

    // Converts the API culture value to a CultureInfo before delegating to the internal
    // translation update.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(global::BridaNia.Model.Enumerations.Culture culture, string id, string value)
    { this.CreateOrUpdateTranslation(global::BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value); }

    // Maps the API's translation behavior setter onto CreateOrUpdateTranslationBehavior.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
    { this.CreateOrUpdateTranslationBehavior(id, behavior); }

    // Casts between the API enum and the implementation enum of the same name. Enum casts convert
    // by underlying value, so both enums must keep the same numbering for these mappings to hold.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    BridaNia.Model.Enumerations.EffectiveMarginLeftType BridaNia.Model.UI.Web.Widgets.IInputWidget.EffectiveMarginLeft
    { get { return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)this.EffectiveMarginLeft; } set { this.EffectiveMarginLeft = (BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType)value; } }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.IInputWidget.EffectiveWidth
    { get { return (BridaNia.Model.Enumerations.EffectiveWidthType)this.EffectiveWidth; } set { this.EffectiveWidth = (BridaNia.Model.Implementation.Enumerations.EffectiveWidthType)value; } }

    // Expression properties are read-only through the API. Writes go through the matching Set
    // methods, which take the expression as a string.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IInputWidget.Enabled
    { get { return this.Enabled; } }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    void BridaNia.Model.UI.Web.Widgets.IInputWidget.SetEnabled(string value)
    { this.SetEnabled(value); }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IInputWidget.Mandatory
    { get { return this.Mandatory; } }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    void BridaNia.Model.UI.Web.Widgets.IInputWidget.SetMandatory(string value)
    { this.SetMandatory(value); }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    string BridaNia.Model.UI.Web.Widgets.IInputWidget.MarginLeft
    { get { return this.MarginLeft; } set { this.MarginLeft = value; } }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    string BridaNia.Model.UI.Web.Widgets.IInputWidget.MarginTop
    { get { return this.MarginTop; } set { this.MarginTop = value; } }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    global::System.Nullable<int> BridaNia.Model.UI.Web.Widgets.IInputWidget.MaxLength
    { get { return this.MaxLength; } set { this.MaxLength = value; } }

    // Writes to Name go through SetName rather than assigning the property directly.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    string BridaNia.Model.UI.Web.Widgets.IInputWidget.Name
    { get { return this.Name; } set { this.SetName(value); } }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IInputWidget.NullValue
    { get { return this.NullValue; } }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    void BridaNia.Model.UI.Web.Widgets.IInputWidget.SetNullValue(string value)
    { this.SetNullValue(value); }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IInputWidget.Prompt
    { get { return this.Prompt; } }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    void BridaNia.Model.UI.Web.Widgets.IInputWidget.SetPrompt(string value)
    { this.SetPrompt(value); }

    // The API's StyleClasses maps onto this widget's Style property.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    string BridaNia.Model.UI.Web.Widgets.IInputWidget.StyleClasses
    { get { return this.Style; } set { this.Style = value; } }

    // TextLines maps onto Height, so the Height range rules in ValidateProperties (1 to 500) also
    // apply to values set as TextLines.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    global::System.Nullable<int> BridaNia.Model.UI.Web.Widgets.IInputWidget.TextLines
    { get { return this.Height; } set { this.Height = value; } }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    BridaNia.Model.Enumerations.InputType BridaNia.Model.UI.Web.Widgets.IInputWidget.Type
    { get { return (BridaNia.Model.Enumerations.InputType)this.Type; } set { this.Type = (BridaNia.Model.Implementation.Enumerations.InputType)value; } }

    // The getter casts ParentEditRecord to the API object type. The setter passes the value
    // through TryCast to IValidationWidget, naming ValidationParent so that the property can be
    // identified if the cast fails.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    BridaNia.Model.IObject BridaNia.Model.UI.Web.Widgets.IInputWidget.ValidationParent
    { get { return (BridaNia.Model.IObject)this.ParentEditRecord; } set { this.ParentEditRecord = global::ServiceStudio.Model.API.V1.ModelExtensions.TryCast<Interfaces.IValidationWidget>(this, value, nameof(BridaNia.Model.UI.Web.Widgets.IInputWidget.ValidationParent)); } }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IInputWidget.Variable
    { get { return this.Variable; } }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    void BridaNia.Model.UI.Web.Widgets.IInputWidget.SetVariable(string value)
    { this.SetVariable(value); }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IInputWidget.Visible
    { get { return this.Visible; } }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    void BridaNia.Model.UI.Web.Widgets.IInputWidget.SetVisible(string value)
    { this.SetVisible(value); }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    string BridaNia.Model.UI.Web.Widgets.IInputWidget.Width
    { get { return this.Width; } set { this.Width = value; } }

    // Like Metadata above, this builds a fresh wrapper over the live ExtendedProperties collection
    // on every read.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    global::BridaNia.Model.ISequence<global::BridaNia.Model.IExtendedProperty> global::BridaNia.Model.UI.Web.Widgets.IInputWidget.ExtendedProperties
    { get { return new ServiceStudio.Model.API.SequenceOfModelObjects<global::BridaNia.Model.IExtendedProperty, ExtendedProperty>(() => this.ExtendedProperties, c => c); } }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    global::BridaNia.Model.UI.Web.Events.IOnChange global::BridaNia.Model.UI.Web.Widgets.IInputWidget.OnChange
    { get { return this.OnChange; } }

    // Constructs a new ExtendedProperty with this widget passed to its constructor.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    global::BridaNia.Model.IExtendedProperty global::BridaNia.Model.UI.Web.Widgets.IInputWidget.CreateExtendedProperty()
    { return new ExtendedProperty(this); }

    // The signature interface repeats several members as read-only views, with the same casts and
    // mappings as the IInputWidget members above.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    global::BridaNia.Model.Enumerations.EffectiveMarginLeftType global::BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature.EffectiveMarginLeft
    { get { return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)this.EffectiveMarginLeft; } }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    global::BridaNia.Model.Enumerations.EffectiveWidthType global::BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature.EffectiveWidth
    { get { return (BridaNia.Model.Enumerations.EffectiveWidthType)this.EffectiveWidth; } }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    global::BridaNia.Model.IExpression global::BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature.Mandatory
    { get { return this.Mandatory; } }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    string global::BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature.MarginLeft
    { get { return this.MarginLeft; } }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    string global::BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature.MarginTop
    { get { return this.MarginTop; } }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    global::BridaNia.Model.IExpression global::BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature.Prompt
    { get { return this.Prompt; } }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    string global::BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature.StyleClasses
    { get { return this.Style; } }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    global::System.Nullable<int> global::BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature.TextLines
    { get { return this.Height; } }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    global::BridaNia.Model.IExpression global::BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature.Visible
    { get { return this.Visible; } }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    string global::BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature.Width
    { get { return this.Width; } }

    // OfType keeps only the extended properties that implement the signature interface and drops
    // any others.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    global::System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> global::BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature.ExtendedProperties
    { get { return global::System.Linq.Enumerable.OfType<global::BridaNia.Model.IExtendedPropertySignature>(this.ExtendedProperties); } }

    // Every Input shares the single kind instance held by AbstractInputKind for Input.Kind.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    public sealed override WebWidgets.AbstractInputKind AbstractInputKind
    { get { return WebWidgets.AbstractInputKind<WebWidgets.Input.Kind>.Instance; } }

    // Setter for NullValue. Sameness is tested by reference, so assigning a different but
    // equivalent expression object still counts as a change and is recorded.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    private void SetNullValue(global::ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
    {
        if(!object.ReferenceEquals(this._nullValue, value))
        {
            // The write lock covers the undo record, the field write and the notification, so all
            // three happen as one step.
            this.EnterWriteLock();
            try
            {
                // The undo entry is created before the field is written. Because the getter is
                // passed in, the entry can still read the value that is about to be replaced.
                global::ServiceStudio.Undo.Operations.CreateChangeField<Input, global::ServiceStudio.Expressions.AbstractExpression>(this, _nullValueGetter, _nullValueSetter, NullValuePropertyDescriptor.PropertyCSharpType);
                this._nullValue = value;
                // The property update is raised unless SkipPropertyUpdate says to suppress it for
                // this value. Undo is still recorded either way.
                if (!this.SkipPropertyUpdate(value))
                {
                    this.OnPropertyUpdate(NullValuePropertyMetadata);
                }
            }
            finally
            {
                // Putting this in finally releases the lock even when recording undo or notifying
                // throws.
                this.ExitWriteLock();
            }
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    private void SetMaxLength(global::System.Nullable<int> value, SetReason reason)
    {
        // Nullable comparison: null against null counts as unchanged and does nothing, while null
        // against 5 counts as a change.
        if(this._maxLength != value)
        {
            this.EnterWriteLock();
            try
            {
                global::ServiceStudio.Undo.Operations.CreateChangeField<Input, global::System.Nullable<int>>(this, _maxLengthGetter, _maxLengthSetter, MaxLengthPropertyDescriptor.PropertyCSharpType);
                this._maxLength = value;
                // Unlike the expression setters, the integer and enum setters always raise the
                // update once the value has changed.
                this.OnPropertyUpdate(MaxLengthPropertyMetadata);
            }
            finally
            {
                this.ExitWriteLock();
            }
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    private void SetHeight(global::System.Nullable<int> value, SetReason reason)
    {
        // Same nullable check as MaxLength, so setting Height to null when it is already null
        // records no undo entry.
        if(this._height != value)
        {
            this.EnterWriteLock();
            try
            {
                global::ServiceStudio.Undo.Operations.CreateChangeField<Input, global::System.Nullable<int>>(this, _heightGetter, _heightSetter, HeightPropertyDescriptor.PropertyCSharpType);
                this._height = value;
                this.OnPropertyUpdate(HeightPropertyMetadata);
            }
            finally
            {
                this.ExitWriteLock();
            }
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    private void SetType(BridaNia.Model.Implementation.Enumerations.InputType value, SetReason reason)
    {
        // Enum values are compared by value, so writing the current Type again is a no-op.
        if(this._type != value)
        {
            this.EnterWriteLock();
            try
            {
                global::ServiceStudio.Undo.Operations.CreateChangeField<Input, BridaNia.Model.Implementation.Enumerations.InputType>(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
                this._type = value;
                this.OnPropertyUpdate(TypePropertyMetadata);
            }
            finally
            {
                this.ExitWriteLock();
            }
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    private void SetPrompt(global::ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
    {
        // Same pattern as SetNullValue: a reference check, then undo, then a possibly skipped
        // notification for the Prompt expression.
        if(!object.ReferenceEquals(this._prompt, value))
        {
            this.EnterWriteLock();
            try
            {
                global::ServiceStudio.Undo.Operations.CreateChangeField<Input, global::ServiceStudio.Expressions.AbstractExpression>(this, _promptGetter, _promptSetter, PromptPropertyDescriptor.PropertyCSharpType);
                this._prompt = value;
                if (!this.SkipPropertyUpdate(value))
                {
                    this.OnPropertyUpdate(PromptPropertyMetadata);
                }
            }
            finally
            {
                this.ExitWriteLock();
            }
        }
    }

    // Public writes pass SetReason.PropertyChanged and go through the setter, so they are recorded
    // for undo and raise the update.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    public global::System.Nullable<int> MaxLength
    {
        get
        {
            return this._maxLength;
        }
        set
        {
            this.SetMaxLength(value, SetReason.PropertyChanged);
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    public global::System.Nullable<int> Height
    {
        get
        {
            return this._height;
        }
        set
        {
            this.SetHeight(value, SetReason.PropertyChanged);
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    public global::BridaNia.Model.Implementation.Enumerations.InputType Type
    {
        get
        {
            return this._type;
        }
        set
        {
            this.SetType(value, SetReason.PropertyChanged);
        }
    }

    // Double dispatch: the visitor's overload for Input is the one that gets called.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    public sealed override void Accept(Visitor visitor)
    { visitor.Visit(this); }

    // Used by recursive traversal when it enters and leaves this node. The value OnEnter returns
    // is passed back to the traversal.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    protected sealed override global::ServiceStudio.Model.VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
    { return visitor.OnEnter(this); }

    [global::System.Diagnostics.DebuggerNonUserCode()]
    protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
    { visitor.OnExit(this); }

    // Built once per instance. The base descriptors come first, followed by this widget's five in
    // a fixed order: NullValue, MaxLength, Height, Type and Prompt. ToArray fixes the combined
    // list, so later reads return the same array.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    public override global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
    {
        get
        {
            if (this.properties == null)
            {
                this.properties = global::System.Linq.Enumerable.ToArray(global::BridaNia.RuntimeCommon.CollectionsExtensions.Concat(base.Properties, new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] { NullValuePropertyDescriptor, MaxLengthPropertyDescriptor, HeightPropertyDescriptor, TypePropertyDescriptor, PromptPropertyDescriptor }));
            }
            return this.properties;
        }
    }

    // The five own descriptors are checked first using exact, case-sensitive string equality. Any
    // other name falls through to the base lookup, which returns its result as is.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    public override global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
    {
        if ((name == NullValuePropertyDescriptor.Name)) return NullValuePropertyDescriptor;
        if ((name == MaxLengthPropertyDescriptor.Name)) return MaxLengthPropertyDescriptor;
        if ((name == HeightPropertyDescriptor.Name)) return HeightPropertyDescriptor;
        if ((name == TypePropertyDescriptor.Name)) return TypePropertyDescriptor;
        if ((name == PromptPropertyDescriptor.Name)) return PromptPropertyDescriptor;
        return base.GetPropertyByName(name);
    }

    // Base validation runs first, then this widget's checks. MaxLength must be at least 1, and
    // Height must be between 1 and 500. For example, a Height of 0 fails the minimum check and 600
    // fails the maximum check.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    protected override void ValidateProperties(global::System.Action<global::ServiceStudio.Verify.VerifyMessage> addMessage)
    {
        base.ValidateProperties(addMessage);
        NullValuePropertyDescriptor.Validate(this, addMessage);
        MaxLengthPropertyDescriptor.ValidateMinValue(this, 1, addMessage);
        HeightPropertyDescriptor.ValidateMinValue(this, 1, addMessage);
        HeightPropertyDescriptor.ValidateMaxValue(this, 500, addMessage);
        PromptPropertyDescriptor.Validate(this, addMessage);
    }

    // Lists the child collections that may hold items of the requested type. Inside this method,
    // Type is the generic parameter, not the Type property. Matching is on the exact type, so a
    // class derived from Argument does not hit the first branch.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    public sealed override global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
        if (typeof(Type) == typeof(Argument)) {
            yield return OnChangeCollectionMetadata; 
            yield break;
        }
        if (typeof(Type) == typeof(ExtendedProperty)) {
            yield return ExtendedPropertiesCollectionMetadata; 
            yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
            yield return OnChangeCollectionMetadata; 
            yield break;
        }
        // IIntermediateObject is the one type found in all three collections, so it yields
        // Metadata, ExtendedProperties and OnChange, in that order.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
            yield return MetadataCollectionMetadata; 
            yield return ExtendedPropertiesCollectionMetadata; 
            yield return OnChangeCollectionMetadata; 
            yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands)) {
            yield return OnChangeCollectionMetadata; 
            yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript)) {
            yield return ExtendedPropertiesCollectionMetadata; 
            yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
            yield return OnChangeCollectionMetadata; 
            yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
            yield return ExtendedPropertiesCollectionMetadata; 
            yield return OnChangeCollectionMetadata; 
            yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
            yield return OnChangeCollectionMetadata; 
            yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
            yield return OnChangeCollectionMetadata; 
            yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
            yield return ExtendedPropertiesCollectionMetadata; 
            yield return OnChangeCollectionMetadata; 
            yield break;
        }
        // A type that matches none of the branches reaches this call. If the call returns, the
        // enumeration yields nothing.
        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }
}

}

}

#pragma warning restore 1591
