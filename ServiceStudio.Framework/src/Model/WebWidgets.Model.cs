/*
 * Models an inline expression widget placed inside web screen containers, holding a name, an
 * expression Value, an example text, style classes, an escape-content flag and a collection of
 * extended properties. Every public constructor funnels into one initializer that sets the name
 * and defaults under the write lock, while the undo constructor restores the fields in the same
 * order Serialize writes them. XML persistence is split between attribute and child-element
 * methods, and Value may go through either path depending on the serializer. Merging copies each
 * property from the matched foreign object unless it is skipped, and property descriptors live in
 * static lists shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model {

public static partial class WebWidgets {
  public sealed partial class InlineExpression : AbstractTopLevelWidget,
      ILegacyWidgetWithFormatting,
      PluginAPI.Model.IModelObjectWithName,
      PluginAPI.Model.UI.Legacy.IInlineExpression,
      IAbstractServerWebWidget,
      Interfaces.WebWidgetInterfaces.IInlineExpression,
      Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget,
      IServerWidget,
      IInlineExpressionWidget,
      INonReferenceInlineExpressionWidget,
      IObjectThatMayContainJavaScript,
      IObjectWithExtendedProperties,
      IWidget,
      IObjectWithWritableName {
    /// <summary>
    /// Static caches shared by every instance: specificProperties is filled lazily by
    /// SpecificPropertyCollection, and propertyCollection is built once inside PropertyCollection;
    /// inheritedProperties is only ever set to an empty list here.
    /// </summary>
    private static List<IPropertyDescriptor> specificProperties;
    private static List<IPropertyDescriptor> inheritedProperties;
    private static List<IPropertyDescriptor> propertyCollection;

    /// <summary>
    /// Hides the base member so the constructors below call this version; it changes EscapeContent
    /// only when the flag is currently false, replacing it with EscapeContentDefaultValue, so a
    /// flag that is already true is kept.
    /// </summary>
    private new void InitializeDefaultValues() {
      if (!EscapeContent) {
        EscapeContent = EscapeContentDefaultValue;
      }
    }

    #region Contructors

    /// <summary>
    /// Each typed-parent overload only casts its parent to IParent&lt;AbstractTopLevelWidget&gt;
    /// and delegates, so these overloads fix which parent kinds callers can pass directly.
    /// </summary>
    public InlineExpression(Nodes.AbstractWebContentNode parent, string name) : this((Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
    {
    }

    public InlineExpression(WebWidgets.CustomPlaceholderWidget parent, string name) : this((Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
    {
    }

    public InlineExpression(WebWidgets.AbstractCell parent, string name) : this((Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
    {
    }

    public InlineExpression(WebWidgets.AbstractContainer parent, string name) : this((Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
    {
    }

    public InlineExpression(WebWidgets.IfBranch parent, string name) : this((Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
    {
    }

    public InlineExpression(WebWidgets.ListRecords parent, string name) : this((Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
    {
    }

    public InlineExpression(WebWidgets.Link parent, string name) : this((Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
    {
    }

    public InlineExpression(WebWidgets.EmailLink parent, string name) : this((Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
    {
    }

    public InlineExpression(WebWidgets.Placeholder parent, string name) : this((Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
    {
    }

    public InlineExpression(WebWidgets.PlaceholderArgument parent, string name) : this((Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
    {
    }

    /// <summary>
    /// Runs the base setup first, then sets the name, applies defaults and calls OnAfterInit while
    /// holding the write lock, so OnAfterInit sees the final name and default flag.
    /// </summary>
    public InlineExpression(ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget> parent, string name) : base(parent)
    {
      EnterWriteLock();
      try
      {
        SetName(name);
        InitializeDefaultValues();
        OnAfterInit();
      }
      finally
      {
        // Releasing in finally keeps the lock balanced even if SetName or OnAfterInit throws.
        ExitWriteLock();
      }
    }

    /// <summary>
    /// Key-only construction skips the name, default and OnAfterInit steps that the other
    /// constructors perform.
    /// </summary>
    private InlineExpression(BridaNia.ObjectKeys.ObjectKey key) : base(key)
    {
    }

    /// <summary>
    /// Same initialization sequence as the public general constructor, but the object key is
    /// supplied by the caller instead of being created by the base.
    /// </summary>
    [ModelAPIConstructor]
    internal InlineExpression(ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key)
    {
      EnterWriteLock();
      try
      {
        SetName(name);
        InitializeDefaultValues();
        OnAfterInit();
      }
      finally
      {
        ExitWriteLock();
      }
    }

    /// <summary>
    /// Undo restore reads name, value, example, style, escape flag and extended properties in
    /// exactly the order Serialize writes them, so any change to one method's field order must be
    /// made in the other too.
    /// </summary>
    public InlineExpression(Undo.IUndoDeserializer reader) : base(reader)
    {
      reader.Read(out _name);
      reader.Read(out _value);
      reader.Read(out _example);
      reader.Read(out _style);
      reader.Read(out _escapeContent);
      reader.Read(out _extendedProperties);
      // A null collection from the reader is replaced by an empty sequence so later enumeration
      // and Count calls on ExtendedProperties have a collection to work with.
      if (_extendedProperties == null)
      {
        _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
      }
    }

    #endregion Contructors

    #region Serialization

    /// <summary>
    /// Base fields are written first, then each local field only when the writer's ShouldSerialize
    /// accepts its metadata; extended properties go through the ExtendedProperties property rather
    /// than the raw field.
    /// </summary>
    public override void Serialize(Serialization.IBinarySerializer writer)
    {
      base.Serialize(writer);
      if (writer.ShouldSerialize(NamePropertyMetadata))
      {
        writer.Write(_name);
      }
      if (writer.ShouldSerialize(ValuePropertyMetadata))
      {
        writer.Write(_value);
      }
      if (writer.ShouldSerialize(ExamplePropertyMetadata))
      {
        writer.Write(_example);
      }
      if (writer.ShouldSerialize(StylePropertyMetadata))
      {
        writer.Write(_style);
      }
      if (writer.ShouldSerialize(EscapeContentPropertyMetadata))
      {
        writer.Write(_escapeContent);
      }
      if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata))
      {
        writer.Write(this.ExtendedProperties);
      }
    }

    #endregion Serialization

    #region LoadAndSave
    /// <summary>
    /// Name, example, style and the escape flag are read straight into their fields, bypassing
    /// setters and change events; Value is read here only when the loader does not keep expressions
    /// as child elements.
    /// </summary>
    public override void LoadPropertyAttributes(Serialization.IObjectAttributeReader loader)
    {
      base.LoadPropertyAttributes(loader);
      _name = loader.GetString(NamePropertyMetadata);
      _example = loader.GetString(ExamplePropertyMetadata);
      _style = loader.GetString(StylePropertyMetadata);
      _escapeContent = loader.GetBoolean(EscapeContentPropertyMetadata);
      if (!loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
      {
        // Setting Value from its string form is deferred through ExecuteDuringLoadOrImport instead
        // of being assigned immediately like the plain string fields.
        ExecuteDuringLoadOrImport(delegate {
          SetValue(loader.GetString(ValuePropertyMetadata));
        });
      }
    }

    /// <summary>
    /// Mirrors LoadPropertyAttributes: each attribute is added only when ShouldSave approves it for
    /// this object.
    /// </summary>
    public override void SavePropertyAttributes(Serialization.IXmlSerializer saver)
    {
      base.SavePropertyAttributes(saver);
      if (saver.ShouldSave(this, NamePropertyMetadata))
      {
        saver.AddAttribute(NamePropertyMetadata, _name);
      }
      if (saver.ShouldSave(this, ExamplePropertyMetadata))
      {
        saver.AddAttribute(ExamplePropertyMetadata, _example);
      }
      if (saver.ShouldSave(this, StylePropertyMetadata))
      {
        saver.AddAttribute(StylePropertyMetadata, _style);
      }
      if (saver.ShouldSave(this, EscapeContentPropertyMetadata))
      {
        saver.AddAttribute(EscapeContentPropertyMetadata, _escapeContent);
      }
      // Value is written as an attribute only when the saver does not store expressions as
      // elements; SaveChildren runs the opposite test, so Value is emitted in at most one place.
      if (!saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata) &&
          saver.ShouldSave(this, ValuePropertyMetadata))
      {
        saver.AddAttribute(ValuePropertyMetadata, _value);
      }
    }

    /// <summary>
    /// Loads the Value child collection only in element mode, matching the attribute branch skipped
    /// in LoadPropertyAttributes, and loads extended properties when the loader asks for them.
    /// </summary>
    protected override void InnerLoadChildren(Serialization.IXmlDeserializer loader)
    {
      base.InnerLoadChildren(loader);
      if (loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
      {
        loader.LoadChildren(this, ValuePropertyDescriptor.CollectionIndex);
      }
      if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata))
      {
        loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties);
      }
    }

    public override void SaveChildren(Serialization.IXmlSerializer saver)
    {
      base.SaveChildren(saver);
      // Element-mode counterpart of the attribute branch in SavePropertyAttributes; it saves the
      // Value expression under the Value collection index.
      if (saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata) &&
          saver.ShouldSave(this, ValuePropertyMetadata))
      {
        saver.SaveChild(ValuePropertyMetadata, ValuePropertyDescriptor.CollectionIndex, Value);
      }
      if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata))
      {
        // The collection and its Count are passed together so the saver knows how many extended
        // properties to write.
        saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, this.ExtendedProperties, this.ExtendedProperties.Count);
      }
    }

    #endregion

    #region RecursiveVisitors

    /// <summary>
    /// Double dispatch: the visitor's Visit overload for InlineExpression is picked at compile time
    /// from the type of this.
    /// </summary>
    [DebuggerNonUserCode]
    public sealed override void Accept(global::ServiceStudio.Model.WidgetVisitor visitor)
    {
      visitor.Visit(this);
    }

    /// <summary>
    /// Enter and exit hooks let a recursive visitor handle this widget type specifically; the
    /// VisitorResult returned on enter is passed back to the base traversal.
    /// </summary>
    protected override VisitorResult CallOnEnterOfVisitor(global::ServiceStudio.Model.RecursiveWidgetVisitor visitor)
    {
      return visitor.OnEnter(this);
    }

    protected override void CallOnExitOfVisitor(global::ServiceStudio.Model.RecursiveWidgetVisitor visitor)
    {
      visitor.OnExit(this);
    }
    #endregion RecursiveVisitors

    #region AbstractWebWidget

    /// <summary>
    /// The widget is always represented by a span element, whatever its properties hold.
    /// </summary>
    [DebuggerNonUserCode]
    public string HtmlTag
    {
      [DebuggerNonUserCode]
      get
      {
        return "span";
      }
    }

    /// <summary>
    /// Class names come from splitting the Style string on spaces through StringUtils.SafeSplit;
    /// nothing is cached, so each read re-splits the current Style.
    /// </summary>
    [DebuggerNonUserCode]
    public string[] CssClasses
    {
      [DebuggerNonUserCode]
      get
      {
        return StringUtils.SafeSplit(Style, ' ');
      }
    }

    public void GetCssPropertiesFromWidgetProperties(HtmlModel.CssPropertyDictionary dictionary)
    {
      // This function was left empty on purpose
    }

    public void GetInheritedCssPropertiesFromWidgetProperties(HtmlModel.CssPropertyDictionary dictionary)
    {
      // This function was left empty on purpose
    }

    /// <summary>
    /// After any collection update, whichever collection changed, every direct ExtendedProperty
    /// child drops its cached self-verification result so it is checked again.
    /// </summary>
    protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
    {
      base.InnerOnAfterCollectionUpdate(collection, reason);
      foreach (ExtendedProperty extProp in this.GetDirectChildrenOfType<ExtendedProperty>())
      {
        extProp.InvalidateSelfVerifyCache();
      }
    }

    /// <summary>
    /// Raises a property update for each of the five scalar properties that the merge actually set;
    /// extended properties are not covered by this method.
    /// </summary>
    protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
    {
      base.CallEventsForMergedProperties(wasSet);
      if (wasSet(NamePropertyMetadata))
      {
        OnPropertyUpdate(NamePropertyMetadata);
      }
      if (wasSet(ValuePropertyMetadata))
      {
        OnPropertyUpdate(ValuePropertyMetadata);
      }
      if (wasSet(ExamplePropertyMetadata))
      {
        OnPropertyUpdate(ExamplePropertyMetadata);
      }
      if (wasSet(StylePropertyMetadata))
      {
        OnPropertyUpdate(StylePropertyMetadata);
      }
      if (wasSet(EscapeContentPropertyMetadata))
      {
        OnPropertyUpdate(EscapeContentPropertyMetadata);
      }
    }

    /// <summary>
    /// Copies name, example, style and escape flag from the matched foreign object with
    /// SetReason.Merge, or records the property in skippedProperties when the match says to skip
    /// it; Value is merged separately below.
    /// </summary>
    internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
    {
      base.MergeRegularProperties(skippedProperties);
      InlineExpression foreignObject = (InlineExpression) Match.ForeignObject;
      if(this.Match.SkipProperty(NamePropertyMetadata)) {
        skippedProperties.Add(NamePropertyMetadata);
      } else {
        SetName(foreignObject.Name, SetReason.Merge);
      } 
      if(this.Match.SkipProperty(ExamplePropertyMetadata)) {
        skippedProperties.Add(ExamplePropertyMetadata);
      } else {
        SetExample(foreignObject.Example, SetReason.Merge);
      } 
      if(this.Match.SkipProperty(StylePropertyMetadata)) {
        skippedProperties.Add(StylePropertyMetadata);
      } else {
        SetStyle(foreignObject.Style, SetReason.Merge);
      } 
      if(this.Match.SkipProperty(EscapeContentPropertyMetadata)) {
        skippedProperties.Add(EscapeContentPropertyMetadata);
      } else {
        SetEscapeContent(foreignObject.EscapeContent, SetReason.Merge);
      }
    }

    /// <summary>
    /// Value is merged apart from the scalar properties because it is an expression object whose
    /// references must be translated from the foreign model to the local one.
    /// </summary>
    internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
    {
      base.MergeExpressionsAndSQLExpressions(skippedProperties);
      InlineExpression foreignObject = (InlineExpression) Match.ForeignObject;
      if (Match.SkipProperty(ValuePropertyMetadata, foreignObject?.Value))
      {
        skippedProperties.Add(ValuePropertyMetadata);
      }
      else
      {
        // SetExpression is given the ForeignToLocal mapping of the match tree so the copied
        // expression is bound to local objects.
        AbstractExpression.SetExpression(this, ValuePropertyDescriptor, foreignObject.Value, MatchTree.ForeignToLocal);
        if (foreignObject.Value != null)
        {
          // The local Value takes over the foreign value's match and that match is repointed to
          // the local Value, linking the two expressions for later merge steps.
          Value.Match = foreignObject.Value.Match;
          Value.Match.LocalObject = Value;
        }
      }
    }

    /// <summary>
    /// Text resources of Value are visited only when Value exists and HasTranslationResources
    /// reports translatable property resources under the name Value.
    /// </summary>
    internal override void ApplyToTextResources(VisitTextResource action)
    {
      base.ApplyToTextResources(action);
      if (Value != null &&
        AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "Value", Value))
      {
        Value.ApplyToTextResources(action);
      }
    }

    /// <summary>
    /// Widgets with an empty name are left out of scope, which pairs with NameIsOptional being
    /// true: an unnamed inline expression can exist but cannot be referenced.
    /// </summary>
    protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
    {
      return StringUtils.IsEmpty(Name);
    }

    /// <summary>
    /// Scope lookups wrap this widget in an InlineExpressionScopeEntry, and
    /// CreateTopLevelScopeEntriesCache below supplies the matching cache type.
    /// </summary>
    public sealed override Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context)
    {
      return new InlineExpressionScopeEntry(parent, context, this);
    }

    protected override Scope.ScopeCache CreateTopLevelScopeEntriesCache()
    {
      return new InlineExpressionScopeCache(this);
    }

    /// <summary>
    /// Only changes to Value, Example or Style bump the preview generation of this widget and of
    /// its referrers; a change to Name or EscapeContent alone does not.
    /// </summary>
    protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
    {
      base.InnerRefreshState(reason, wasSet, additionalDataGetter);
      if (wasSet(ValuePropertyMetadata) || wasSet(ExamplePropertyMetadata) || wasSet(StylePropertyMetadata))
      {
        IncreasePreviewGeneration(ContentObjectChangeType.Self);
        IncreaseReferersPreviewGeneration();
      }
    }
    #endregion

    #region IWidgetWrapper

    /// <summary>
    /// Explicit interface implementations expose the static name descriptor and optional-name rule
    /// to generic naming code without adding public members.
    /// </summary>
    PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }

    #endregion IWidgetWrapper

    #region IAbstractTopLevelWidget

    bool IObjectWithWritableName.NameIsOptional { get { return true; } }
    #endregion IAbstractTopLevelWidget

    #region Properties
    /// <summary>
    /// These getter and setter delegates read and write the backing fields directly, with no events
    /// or validation.
    /// </summary>
    private new readonly static Func<WebWidgets.InlineExpression, string> _nameGetter = obj => obj._name;
    private readonly static Action<WebWidgets.InlineExpression, string> _nameSetter = (obj, val) => obj._name = val;
    public readonly static PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, String.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);
    /// <summary>
    /// Unlike the raw setter above, the descriptor's setter goes through SetName.
    /// </summary>
    public readonly static NamePropertyDescriptor<WebWidgets.InlineExpression> NamePropertyDescriptor = new NamePropertyDescriptor<WebWidgets.InlineExpression>(new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, null), o => NamePropertyMetadata, obj => obj.Name, (obj, val) => obj.SetName(val));

    private readonly static Func<WebWidgets.InlineExpression, string> _exampleGetter = obj => obj._example;
    private readonly static Action<WebWidgets.InlineExpression, string> _exampleSetter = (obj, val) => obj._example = val;
    public readonly static PropertyMetadata ExamplePropertyMetadata = new PropertyMetadata("Example", "Example", false, String.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
    /// <summary>
    /// The descriptor setters for Example, Style and EscapeContent assign through the public
    /// properties, not the raw field setters.
    /// </summary>
    public readonly static StringPropertyDescriptor<WebWidgets.InlineExpression> ExamplePropertyDescriptor = new StringPropertyDescriptor<WebWidgets.InlineExpression>(new PropertyDescriptorInfo(PropertyType.String, "Example", "Example", null, null, false, false, false, true, true, true, false, null), Metadata => ExamplePropertyMetadata, obj => obj.Example, (obj, val) => obj.Example = val, false);

    private readonly static Func<WebWidgets.InlineExpression, string> _styleGetter = obj => obj._style;
    private readonly static Action<WebWidgets.InlineExpression, string> _styleSetter = (obj, val) => obj._style = val;
    public readonly static PropertyMetadata StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
    public readonly static StylePropertyDescriptor<WebWidgets.InlineExpression> StylePropertyDescriptor = new StylePropertyDescriptor<WebWidgets.InlineExpression>(new PropertyDescriptorInfo(PropertyType.Style, "Style", "Style Classes", null, null, false, false, false, true, true, true, false, null), Metadata => StylePropertyMetadata, obj => obj.Style, (obj, val) => obj.Style = val);

    private readonly static Func<WebWidgets.InlineExpression, bool> _escapeContentGetter = obj => obj._escapeContent;
    private readonly static Action<WebWidgets.InlineExpression, bool> _escapeContentSetter = (obj, val) => obj._escapeContent = val;
    /// <summary>
    /// The metadata default is the text true, while the descriptor takes its default from the
    /// instance's EscapeContentDefaultValue.
    /// </summary>
    public readonly static PropertyMetadata EscapeContentPropertyMetadata = new PropertyMetadata("EscapeContent", "EscapeContent", false, "true", true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
    public readonly static BooleanPropertyDescriptor<WebWidgets.InlineExpression> EscapeContentPropertyDescriptor = new BooleanPropertyDescriptor<WebWidgets.InlineExpression>(new PropertyDescriptorInfo(PropertyType.Boolean, "EscapeContent", "Escape Content", null, null, false, false, false, true, true, false, false, o => ((InlineExpression)o).EscapeContentDefaultValue), o => EscapeContentPropertyMetadata, obj => obj.EscapeContent, (obj, val) => obj.EscapeContent = val);

    /// <summary>
    /// Starts as an empty sequence so ExtendedProperties has a collection before any load or undo
    /// restore assigns one.
    /// </summary>
    private ISSSequence<ExtendedProperty> _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
    private readonly static Func<WebWidgets.InlineExpression, ISSSequence<ExtendedProperty>> _extendedPropertiesGetter = obj => obj._extendedProperties;
    private readonly static Action<WebWidgets.InlineExpression, ISSSequence<ExtendedProperty>> _extendedPropertiesSetter = (obj, val) => obj._extendedProperties = val;
    public readonly static CollectionMetadata ExtendedPropertiesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, "ExtendedProperties", false, false, true, false, false, false, false, null, "All", false, typeof(ExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);

    /// <summary>
    /// Has no initializer, so Value is null until loaded, merged or set; ApplyToTextResources and
    /// the merge code check for null before using it.
    /// </summary>
    private AbstractExpression _value;
    private readonly static Func<WebWidgets.InlineExpression, AbstractExpression> _valueGetter = obj => obj._value;
    private readonly static Action<WebWidgets.InlineExpression, AbstractExpression> _valueSetter = (obj, val) => obj._value = val;
    public readonly static PropertyMetadata ValuePropertyMetadata = new PropertyMetadata("Value", "Expression", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
    /// <summary>
    /// Uses CollectionIndex.Value, the same index that ValuePropertyDescriptor is built with and
    /// that child loading and saving use.
    /// </summary>
    public readonly static CollectionMetadata ValueCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Value, "Expression", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
    /// <summary>
    /// No setter is given. The value is changed through AbstractExpression.SetExpression on
    /// collection Value.
    /// </summary>
    public new readonly static ExpressionPropertyDescriptor<WebWidgets.InlineExpression> ValuePropertyDescriptor = new ExpressionPropertyDescriptor<WebWidgets.InlineExpression>(new PropertyDescriptorInfo(PropertyType.Expression, "Value", "Value", null, null, false, false, false, true, true, false, false, null), Metadata => ValuePropertyMetadata, obj => obj.Value, null, null, BridaNia.Model.Implementation.CollectionIndex.Value, ValuePropertyMetadata, false);
    #endregion Properties

    #region Specific Properties
    /// <summary>
    /// Built once on first access; the list order is the base order that CustomizePropertiesOrder
    /// then rearranges, and the wrapper descriptor exposes the ExtendedProperties child collection
    /// as a property.
    /// </summary>
    protected override List<IPropertyDescriptor> SpecificPropertyCollection
    {
      get
      {
        if (specificProperties == null)
        {
          specificProperties = new List<IPropertyDescriptor> {
            NamePropertyDescriptor,
            ValuePropertyDescriptor,
            ExamplePropertyDescriptor,
            StylePropertyDescriptor,
            EscapeContentPropertyDescriptor,
            new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, "ExtendedProperties")
          };
        }
        return specificProperties;
      }
    }

    /// <summary>
    /// Locks on the type so concurrent first readers build the shared list only once; because
    /// inheritedProperties is empty, the result is the specific list reordered by
    /// CustomizePropertiesOrder.
    /// </summary>
    protected override List<IPropertyDescriptor> PropertyCollection
    {
      get
      {
        lock (typeof(WebWidgets.InlineExpression))
        {
          if (inheritedProperties == null)
          {
            inheritedProperties = new List<IPropertyDescriptor>();
          }
          if (propertyCollection == null)
          {
            propertyCollection = new List<IPropertyDescriptor>();
            propertyCollection.AddRange(inheritedProperties);
            propertyCollection.AddRange(SpecificPropertyCollection);
            CustomizePropertiesOrder(propertyCollection);
          }
          return propertyCollection;
        }
      }
    }

    /// <summary>
    /// Points style-related code at the Style descriptor, the same one that backs CssClasses.
    /// </summary>
    public override PropertyDescriptor GetStyleProperty()
    {
      return StylePropertyDescriptor;
    }

    #endregion Specific Properties

    #region Events

    /// <summary>
    /// A name change invalidates the cached verification of each AjaxRefresh node referring to this
    /// widget whose WidgetOrWebBlock is this widget, so those nodes are checked again.
    /// </summary>
    protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
    {
      base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
      if (metadata == NamePropertyMetadata)
      {
        this.ReferersOfType<Nodes.AjaxRefresh>().Where(e => e.WidgetOrWebBlock == this).Apply((Nodes.AjaxRefresh o) => o.InvalidateSelfVerifyCache());
      }
    }
    #endregion Events

  }

}
}
