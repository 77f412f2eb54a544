/*
 * Defines the behaviour of the Placeholder widget: reading it back from an undo stream, binary
 * writing, XML attribute and child loading and saving, merging against a matched foreign copy,
 * visitor dispatch, grid layout caching, scope lookup and the property lists shown for it. Scalar
 * fields are read and written in one fixed sequence: name, description, align, style, width,
 * margins, effective width and margin, height, then the child widget, extended property and
 * extended event collections. Style gets special handling because it can be stored either as an
 * XML attribute or as a child element, and it is merged apart from the plain properties. The
 * static descriptor lists are shared by every Placeholder instance and are built on first use.
 */
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using PluginModel = ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using HelpId = ServiceStudio.HelpWindow.HelpId;


namespace ServiceStudio.Model
{
  public static partial class NRWebWidgets
  {
    public sealed partial class Placeholder : AbstractTopLevelWidget, Interfaces.NRWebWidgetInterfaces.IPlaceholder, Interfaces.IClientPlaceholderWidget, Interfaces.IPlaceholderWidget, Interfaces.IArgumentParameter, IGridChildWidgetWithHeight, IObjectWithExtendedEvents, IObjectWithDescription, IObjectWithWritableName, IBuiltinWidget
    {
      /// <summary>
      /// Static caches shared by all Placeholder instances. They stay null until PropertyCollection
      /// or SpecificPropertyCollection first builds them.
      /// </summary>
      private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
      private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
      private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
      /// <summary>
      /// Rebuilds a Placeholder from an undo stream. Fields are read unconditionally in the same
      /// sequence that Serialize writes them, so the two methods must change together.
      /// </summary>
      public Placeholder(IUndoDeserializer reader) :
        base(reader)
      {
        // Collections start as empty sequences. Each collection read below that yields null is
        // reset to an empty sequence again, so later code such as ChildWidgets.Count in
        // SaveChildren never sees null.
        _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
        _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
        _extendedEvents = Collections.EmptySequence<ExtendedEvent>();
        {
          reader.Read(out _name);
        }
        {
          reader.Read(out _description);
        }
        {
          reader.Read(out _align);
        }
        {
          reader.Read(out _style);
        }
        {
          reader.Read(out _width);
        }
        {
          reader.Read(out _marginLeft);
        }
        {
          reader.Read(out _marginTop);
        }
        {
          reader.Read(out _effectiveWidth);
        }
        {
          reader.Read(out _effectiveMarginLeft);
        }
        {
          reader.Read(out _height);
        }
        {
          // The three collections come last in the stream, after all scalar fields.
          reader.Read(out _childWidgets);
          if (_childWidgets == null)
          {
            _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
          }
        }
        {
          reader.Read(out _extendedProperties);
          if (_extendedProperties == null)
          {
            _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
          }
        }
        {
          reader.Read(out _extendedEvents);
          if (_extendedEvents == null)
          {
            _extendedEvents = Collections.EmptySequence<ExtendedEvent>();
          }
        }
      }
      /// <summary>
      /// Writes the base object first, then each field in the order the undo constructor reads it.
      /// Each write happens only when writer.ShouldSerialize accepts that property or collection's
      /// metadata.
      /// </summary>
      public override void Serialize(IBinarySerializer writer)
      {
        base.Serialize(writer);
        if (writer.ShouldSerialize(NamePropertyMetadata))
        {
          writer.Write(_name);
        }
        if (writer.ShouldSerialize(DescriptionPropertyMetadata))
        {
          writer.Write(_description);
        }
        if (writer.ShouldSerialize(AlignPropertyMetadata))
        {
          // Enum-typed fields are cast to their enumeration types, so the writer receives the enum
          // rather than a raw number.
          writer.Write((BridaNia.Model.Implementation.Enumerations.Align)_align);
        }
        if (writer.ShouldSerialize(StylePropertyMetadata))
        {
          writer.Write(_style);
        }
        if (writer.ShouldSerialize(WidthPropertyMetadata))
        {
          writer.Write(_width);
        }
        if (writer.ShouldSerialize(MarginLeftPropertyMetadata))
        {
          writer.Write(_marginLeft);
        }
        if (writer.ShouldSerialize(MarginTopPropertyMetadata))
        {
          writer.Write(_marginTop);
        }
        if (writer.ShouldSerialize(EffectiveWidthPropertyMetadata))
        {
          writer.Write((BridaNia.Model.Implementation.Enumerations.EffectiveWidthType)_effectiveWidth);
        }
        if (writer.ShouldSerialize(EffectiveMarginLeftPropertyMetadata))
        {
          writer.Write((BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType)_effectiveMarginLeft);
        }
        if (writer.ShouldSerialize(HeightPropertyMetadata))
        {
          writer.Write(_height);
        }
        // Collections are written through their public properties rather than the backing fields.
        if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata))
        {
          writer.Write(ChildWidgets);
        }
        if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata))
        {
          writer.Write(this.ExtendedProperties);
        }
        if (writer.ShouldSerialize(ExtendedEventsCollectionMetadata))
        {
          writer.Write(ExtendedEvents);
        }
      }
      /// <summary>
      /// Reads plain attributes straight into the backing fields, which bypasses the setters. Style
      /// is the exception, because it may be stored as a child element instead.
      /// </summary>
      public override void LoadPropertyAttributes(IObjectAttributeReader loader)
      {
        base.LoadPropertyAttributes(loader);
        _name = loader.GetString(NamePropertyMetadata);
        _description = loader.GetString(DescriptionPropertyMetadata);
        _align = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.Align>(AlignPropertyMetadata);
        _width = loader.GetString(WidthPropertyMetadata);
        _marginLeft = loader.GetString(MarginLeftPropertyMetadata);
        _marginTop = loader.GetString(MarginTopPropertyMetadata);
        _effectiveWidth = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(EffectiveWidthPropertyMetadata);
        _effectiveMarginLeft = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);
        _height = loader.GetString(HeightPropertyMetadata);
        // When Style is not stored as an element, its attribute text goes through SetStyle, but
        // that call is handed to ExecuteDuringLoadOrImport instead of being run here. When Style
        // is stored as an element, InnerLoadChildren loads it instead.
        if (!loader.LoadExpressionOrSQLExpressionAsElement(StylePropertyMetadata))
        {
          ExecuteDuringLoadOrImport(() => {
            SetStyle(loader.GetString(StylePropertyMetadata));
          });
        }
      }
      /// <summary>
      /// Writes each plain property as an XML attribute, but only where saver.ShouldSave allows it
      /// for this object.
      /// </summary>
      public override void SavePropertyAttributes(IXmlSerializer saver)
      {
        base.SavePropertyAttributes(saver);
        if (saver.ShouldSave(this, NamePropertyMetadata))
        {
          saver.AddAttribute(NamePropertyMetadata, _name);
        }
        if (saver.ShouldSave(this, DescriptionPropertyMetadata))
        {
          saver.AddAttribute(DescriptionPropertyMetadata, _description);
        }
        if (saver.ShouldSave(this, AlignPropertyMetadata))
        {
          saver.AddAttribute(AlignPropertyMetadata, (BridaNia.Model.Implementation.Enumerations.Align)_align);
        }
        if (saver.ShouldSave(this, WidthPropertyMetadata))
        {
          saver.AddAttribute(WidthPropertyMetadata, _width);
        }
        if (saver.ShouldSave(this, MarginLeftPropertyMetadata))
        {
          saver.AddAttribute(MarginLeftPropertyMetadata, _marginLeft);
        }
        if (saver.ShouldSave(this, MarginTopPropertyMetadata))
        {
          saver.AddAttribute(MarginTopPropertyMetadata, _marginTop);
        }
        if (saver.ShouldSave(this, EffectiveWidthPropertyMetadata))
        {
          saver.AddAttribute(EffectiveWidthPropertyMetadata, (BridaNia.Model.Implementation.Enumerations.EffectiveWidthType)_effectiveWidth);
        }
        if (saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata))
        {
          saver.AddAttribute(EffectiveMarginLeftPropertyMetadata, (BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType)_effectiveMarginLeft);
        }
        if (saver.ShouldSave(this, HeightPropertyMetadata))
        {
          saver.AddAttribute(HeightPropertyMetadata, _height);
        }
        // The attribute form of Style is written only when the element form is not used.
        // SaveChildren writes the element form under the reverse condition, so Style is saved at
        // most once.
        if (!saver.SaveExpressionOrSQLExpressionAsElement(StylePropertyMetadata) && saver.ShouldSave(this, StylePropertyMetadata))
        {
          saver.AddAttribute(StylePropertyMetadata, _style);
        }
      }
      /// <summary>
      /// Loads child elements after the base class. The Style element, if used, goes into the style
      /// descriptor's collection slot, and then the three widget collections load where
      /// loader.ShouldLoad permits.
      /// </summary>
      protected override void InnerLoadChildren(IXmlDeserializer loader)
      {
        base.InnerLoadChildren(loader);
        if(loader.LoadExpressionOrSQLExpressionAsElement(StylePropertyMetadata))
        {
          loader.LoadChildren(this, StylePropertyDescriptor.CollectionIndex);
        }
        if (loader.ShouldLoad(ChildWidgetsCollectionMetadata))
        {
          loader.LoadChildren(this, CollectionIndex.ChildWidgets);
        }
        if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata))
        {
          loader.LoadChildren(this, CollectionIndex.ExtendedProperties);
        }
        if (loader.ShouldLoad(ExtendedEventsCollectionMetadata))
        {
          loader.LoadChildren(this, CollectionIndex.ExtendedEvents);
        }
      }
      /// <summary>
      /// Mirror of InnerLoadChildren: Style as an element first, then child widgets, extended
      /// properties and extended events, each passed with its current count.
      /// </summary>
      public override void SaveChildren(IXmlSerializer saver)
      {
        base.SaveChildren(saver);
        if (saver.SaveExpressionOrSQLExpressionAsElement(StylePropertyMetadata) && saver.ShouldSave(this, StylePropertyMetadata))
        {
          saver.SaveChild(StylePropertyMetadata, StylePropertyDescriptor.CollectionIndex, Style);
        }
        if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata))
        {
          saver.SaveChildren(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
        }
        if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata))
        {
          saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, this.ExtendedProperties, this.ExtendedProperties.Count);
        }
        if (saver.ShouldSave(this, ExtendedEventsCollectionMetadata))
        {
          saver.SaveChildren(this, ExtendedEventsCollectionMetadata, ExtendedEvents, ExtendedEvents.Count);
        }
      }
      /// <summary>
      /// Double dispatch. The visitor's Visit overload for Placeholder is chosen at compile time by
      /// the type of this.
      /// </summary>
      [DebuggerNonUserCode]
      public sealed override void Accept(WidgetVisitor visitor)
      {
        visitor.Visit(this);
      }
      /// <summary>
      /// Enter and exit hooks let a recursive visitor bracket this widget's subtree. The value from
      /// OnEnter is passed back to the caller unchanged.
      /// </summary>
      protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
      {
        return visitor.OnEnter(this);
      }
      protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
      {
        visitor.OnExit(this);
      }
      /// <summary>
      /// A Placeholder always renders as a div element.
      /// </summary>
      [DebuggerNonUserCode]
      public string HtmlTag
      {
        [DebuggerNonUserCode]
        get
        {
          return "div";
        }
      }
      /// <summary>
      /// The grid layout adds its CSS entries first. Then text alignment from Align and height from
      /// Height are parsed into the same dictionary.
      /// </summary>
      public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
      {
        GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);
        CssParser.ParseTextAlign(WidgetExtensions.ToCssProperty(Align), dictionary);
        CssParser.ParseHeight(WidgetExtensions.ToCssProperty(Height), dictionary);
      }
      /// <summary>
      /// Recomputes the cached effective width and effective left margin from the grid layout.
      /// These go through the properties, not the fields, so normal update handling runs.
      /// </summary>
      public void InvalidateLayoutCacheProperties()
      {
        EffectiveWidth = GridLayout.ComputeEffectiveWidth();
        EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
      }
      /// <summary>
      /// After a move within the parent, the grid layout is told the old and new index so it can
      /// adjust the affected widgets.
      /// </summary>
      protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent)
      {
        base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
        GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
      }
      /// <summary>
      /// Removal reports only the former index to the grid layout, after the base handling has run.
      /// </summary>
      protected override void OnAfterRemovedFromParent(int oldIndexInParent)
      {
        base.OnAfterRemovedFromParent(oldIndexInParent);
        GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
      }
      /// <summary>
      /// Adds no inherited CSS properties, so callers get the dictionary back unchanged.
      /// </summary>
      public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
      {
      }
      /// <summary>
      /// An update to the child widget collection also triggers OnWidgetCollectionUpdated. Every
      /// collection update, whichever collection it is, clears the self-verify cache of each direct
      /// ExtendedProperty and ExtendedEvent child.
      /// </summary>
      protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
      {
        base.InnerOnAfterCollectionUpdate(collection, reason);
        if (collection == ChildWidgetsCollectionMetadata)
        {
          this.OnWidgetCollectionUpdated(reason);
        }
        this.GetDirectChildrenOfType<ExtendedProperty>().Apply(extProp => extProp.InvalidateSelfVerifyCache());
        this.GetDirectChildrenOfType<ExtendedEvent>().Apply(extEvent => extEvent.InvalidateSelfVerifyCache());
      }
      /// <summary>
      /// After a merge, raises a property update for each property the wasSet callback reports.
      /// Style is included here even though it is merged in MergeExpressionsAndSQLExpressions.
      /// </summary>
      protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
      {
        base.CallEventsForMergedProperties(wasSet);
        if (wasSet(NamePropertyMetadata))
        {
          OnPropertyUpdate(NamePropertyMetadata);
        }
        if (wasSet(DescriptionPropertyMetadata))
        {
          OnPropertyUpdate(DescriptionPropertyMetadata);
        }
        if (wasSet(AlignPropertyMetadata))
        {
          OnPropertyUpdate(AlignPropertyMetadata);
        }
        if (wasSet(StylePropertyMetadata))
        {
          OnPropertyUpdate(StylePropertyMetadata);
        }
        if (wasSet(WidthPropertyMetadata))
        {
          OnPropertyUpdate(WidthPropertyMetadata);
        }
        if (wasSet(MarginLeftPropertyMetadata))
        {
          OnPropertyUpdate(MarginLeftPropertyMetadata);
        }
        if (wasSet(MarginTopPropertyMetadata))
        {
          OnPropertyUpdate(MarginTopPropertyMetadata);
        }
        if (wasSet(EffectiveWidthPropertyMetadata))
        {
          OnPropertyUpdate(EffectiveWidthPropertyMetadata);
        }
        if (wasSet(EffectiveMarginLeftPropertyMetadata))
        {
          OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
        }
        if (wasSet(HeightPropertyMetadata))
        {
          OnPropertyUpdate(HeightPropertyMetadata);
        }
      }
      /// <summary>
      /// For each plain property, the match either marks it as skipped, recording it in
      /// skippedProperties, or copies the foreign value through its setter with SetReason.Merge.
      /// Style and the child collections are not handled here.
      /// </summary>
      internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
      {
        base.MergeRegularProperties(skippedProperties);
        // The explicit cast throws if the matched foreign object is not a Placeholder.
        Placeholder foreignOther = (Placeholder) Match.ForeignObject;
        if (Match.SkipProperty(NamePropertyMetadata))
        {
          skippedProperties.Add(NamePropertyMetadata);
        }
        else
        {
          SetName(foreignOther.Name, SetReason.Merge);
        }
        if (Match.SkipProperty(DescriptionPropertyMetadata))
        {
          skippedProperties.Add(DescriptionPropertyMetadata);
        }
        else
        {
          SetDescription(foreignOther.Description, SetReason.Merge);
        }
        if (Match.SkipProperty(AlignPropertyMetadata))
        {
          skippedProperties.Add(AlignPropertyMetadata);
        }
        else
        {
          SetAlign(foreignOther.Align, SetReason.Merge);
        }
        if (Match.SkipProperty(WidthPropertyMetadata))
        {
          skippedProperties.Add(WidthPropertyMetadata);
        }
        else
        {
          SetWidth(foreignOther.Width, SetReason.Merge);
        }
        if (Match.SkipProperty(MarginLeftPropertyMetadata))
        {
          skippedProperties.Add(MarginLeftPropertyMetadata);
        }
        else
        {
          SetMarginLeft(foreignOther.MarginLeft, SetReason.Merge);
        }
        if (Match.SkipProperty(MarginTopPropertyMetadata))
        {
          skippedProperties.Add(MarginTopPropertyMetadata);
        }
        else
        {
          SetMarginTop(foreignOther.MarginTop, SetReason.Merge);
        }
        if (Match.SkipProperty(EffectiveWidthPropertyMetadata))
        {
          skippedProperties.Add(EffectiveWidthPropertyMetadata);
        }
        else
        {
          SetEffectiveWidth(foreignOther.EffectiveWidth, SetReason.Merge);
        }
        if (Match.SkipProperty(EffectiveMarginLeftPropertyMetadata))
        {
          skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
        }
        else
        {
          SetEffectiveMarginLeft(foreignOther.EffectiveMarginLeft, SetReason.Merge);
        }
        if (Match.SkipProperty(HeightPropertyMetadata))
        {
          skippedProperties.Add(HeightPropertyMetadata);
        }
        else
        {
          SetHeight(foreignOther.Height, SetReason.Merge);
        }
      }
      /// <summary>
      /// Merges Style, the only expression-valued property. The foreign Style is passed to
      /// SkipProperty through a null-conditional, so a null foreign style is accepted at that
      /// point.
      /// </summary>
      internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
      {
        base.MergeExpressionsAndSQLExpressions(skippedProperties);
        Placeholder foreignOther = (Placeholder) Match.ForeignObject;
        if (Match.SkipProperty(StylePropertyMetadata, foreignOther?.Style))
        {
          skippedProperties.Add(StylePropertyMetadata);
        }
        else
        {
          // Copies the foreign expression onto this widget, mapping each object it refers to from
          // the foreign tree to the local one with MatchTree.ForeignToLocal.
          AbstractExpression.SetExpression(this, StylePropertyDescriptor, foreignOther.Style, obj => MatchTree.ForeignToLocal(obj));
          // The foreign Style's match record is moved onto the new local Style, and its
          // LocalObject is pointed back at that local Style. This keeps the match tree linked to
          // the object that now exists locally.
          if (foreignOther.Style != null)
          {
            Style.Match = foreignOther.Style.Match;
            Style.Match.LocalObject = Style;
          }
        }
      }
      /// <summary>
      /// Style's text resources are visited only when Style is set and the object kind reports
      /// translation resources for the property named "Style".
      /// </summary>
      internal override void ApplyToTextResources(VisitTextResource action)
      {
        base.ApplyToTextResources(action);
        if (Style != null && AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "Style", Style))
        {
          Style.ApplyToTextResources(action);
        }
      }
      /// <summary>
      /// A Placeholder is never excluded from scope, whatever the context or property being edited.
      /// </summary>
      sealed protected override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptors.PropertyDescriptor propertyInEdition)
      {
        return false;
      }
      sealed public override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
      {
        return new PlaceholderScopeEntry(parent, context, this);
      }
      protected override ScopeCache CreateTopLevelScopeEntriesCache()
      {
        return new PlaceholderScopeCache(this);
      }
      /// <summary>
      /// Imported or merged objects recompute both cached layout values. A newly loaded object
      /// recomputes only what its set properties affect. For example, a new Width recomputes both
      /// values and relayouts siblings, while a new left margin recomputes only the effective left
      /// margin.
      /// </summary>
      protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
      {
        if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
        {
          InvalidateLayoutCacheProperties();
        }
        if (reason == RefreshReason.NewlyLoadedObject)
        {
          if (wasSet(WidthPropertyMetadata))
          {
            InvalidateLayoutCacheProperties();
            GridLayout.InvalidateSiblingsLayout();
          }
          if (wasSet(MarginLeftPropertyMetadata))
          {
            EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
          }
        }
        // The base refresh runs after the layout caches are brought up to date.
        base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        // Any layout or appearance property change bumps the preview generation of this widget and
        // of its referers. Name and Description are not in this list, so changing them alone
        // triggers no preview update here.
        if (wasSet(AlignPropertyMetadata) || wasSet(StylePropertyMetadata) || wasSet(WidthPropertyMetadata) || wasSet(MarginLeftPropertyMetadata) || wasSet(MarginTopPropertyMetadata) || wasSet(EffectiveWidthPropertyMetadata) || wasSet(EffectiveMarginLeftPropertyMetadata) || wasSet(HeightPropertyMetadata))
        {
          IncreasePreviewGeneration(ContentObjectChangeType.Self);
          IncreaseReferersPreviewGeneration();
        }
      }

      /// <summary>
      /// The name is required, not optional.
      /// </summary>
      bool IObjectWithWritableName.NameIsOptional
      {
        get { return false; }
      }
      PropertyDescriptors.PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
      {
        get { return NamePropertyDescriptor; }
      }
      PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
      {
        get { return DescriptionPropertyMetadata; }
      }
      /// <summary>
      /// The complete description is just Description, with nothing added.
      /// </summary>
      string IObjectWithDescription.CompleteDescription
      {
        get { return Description; }
      }
      /// <summary>
      /// Builds the specific descriptor list once and shares it across instances. The listed order
      /// is not final, because PropertyCollection passes it through CustomizePropertiesOrder.
      /// </summary>
      protected override System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
      {
        get
        {
          if (specificProperties == null)
          {
            specificProperties = new List<PropertyDescriptors.IPropertyDescriptor>()
            {
              NamePropertyDescriptor, DescriptionPropertyDescriptor, AlignPropertyDescriptor, WidthPropertyDescriptor, HeightPropertyDescriptor, MarginTopPropertyDescriptor, MarginLeftPropertyDescriptor, StylePropertyDescriptor, new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.ExtendedProperties, "ExtendedProperties"), new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.ExtendedEvents, "ExtendedEvents"), EffectiveWidthPropertyDescriptor, EffectiveMarginLeftPropertyDescriptor, new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.ChildWidgets, "ChildWidgets")
            };
          }
          return specificProperties;
        }
      }
      /// <summary>
      /// Locks on the Placeholder type object so that only one thread builds the shared list at a
      /// time. inheritedProperties is always an empty list here, so the result is the specific
      /// properties reordered by CustomizePropertiesOrder.
      /// </summary>
      protected override System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
      {
        get
        {
          lock (typeof(Placeholder))
          {
            if (inheritedProperties == null)
            {
              inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>();
            }
            if (propertyCollection == null)
            {
              propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
              propertyCollection.AddRange(inheritedProperties);
              propertyCollection.AddRange(SpecificPropertyCollection);
              CustomizePropertiesOrder(propertyCollection);
            }
            return propertyCollection;
          }
        }
      }
      public override PropertyDescriptors.PropertyDescriptor GetStyleProperty()
      {
        return StylePropertyDescriptor;
      }
      /// <summary>
      /// The property help topic is the Placeholder property page, given as an int.
      /// </summary>
      public override int PropertyHelpId
      {
        get { return (int) ServiceStudio.HelpWindow.HelpId.WNPlaceholderProperty; }
      }
      /// <summary>
      /// A Placeholder is always accepted as an argument parameter.
      /// </summary>
      bool Interfaces.IArgumentParameter.IsValidParameter
      {
        get { return true; }
      }
      /// <summary>
      /// The custom view groups this widget under its owner.
      /// </summary>
      public override AbstractObject CustomViewParent
      {
        get { return Owner.AsAbstractObject; }
      }
      public override bool ShowPermanentHighlight
      {
        get { return true; }
      }
      /// <summary>
      /// Only when the base class reports that the generation increased, each referer implementing
      /// IPlaceholderArgumentWidget is bumped with the same change type. The base result is then
      /// returned unchanged.
      /// </summary>
      public override bool InnerIncreasePreviewGeneration(ContentObjectChangeType changeType)
      {
        if (base.InnerIncreasePreviewGeneration(changeType))
        {
          this.ReferersOfType<Interfaces.IPlaceholderArgumentWidget>().Apply(placeholderArgument =>
                                                                               placeholderArgument.IncreasePreviewGeneration(changeType));
          return true;
        }
        return false;
      }
      /// <summary>
      /// Explicit interface access that exposes the ExtendedEvents collection.
      /// </summary>
      IEnumerable<ExtendedEvent> IObjectWithExtendedEvents.ExtendedEvents
      {
        get { return ExtendedEvents; }
      }
    }
  }
}
