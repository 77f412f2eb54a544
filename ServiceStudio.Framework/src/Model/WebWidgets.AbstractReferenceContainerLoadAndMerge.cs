/*
 * Loads, saves and merges the layout properties (Align, Style, Width, margins, effective width and
 * margin, Height) and the Display expression of a reference container widget, and lists its
 * property descriptors. Plain properties travel as XML attributes, while Display is written either
 * as an attribute or as a child element, depending on what the serializer reports for
 * DisplayPropertyMetadata; the attribute pass and the children pass must agree on that choice.
 * Child widgets and extended properties are saved as child collections. During a merge, each
 * property is either copied from the matched foreign object or recorded as skipped. Any change to
 * these properties bumps the preview generation of the widget and of its referers.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Merge;
using BridaNia.RuntimeCommon;
namespace ServiceStudio.Model;
#nullable enable
public static partial class WebWidgets
{
    public abstract partial class AbstractReferenceContainer
    {
        /// <summary>
        /// Shared by every instance: the widget-specific descriptors, built lazily on first access
        /// by SpecificPropertyCollection.
        /// </summary>
        private static List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Shared by every instance: always an empty list here, so the combined collection holds
        /// only the specific descriptors.
        /// </summary>
        private static List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Shared combined descriptor list, built once under a lock on the type and then returned
        /// as the same instance on every call.
        /// </summary>
        private static List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Calls base first, then reads each attribute straight into its backing field, bypassing
        /// the setters. Display is read here only when the loader does not report it as an element;
        /// the element form is read later by InnerLoadChildren.
        /// </summary>
        public override void LoadPropertyAttributes(global::ServiceStudio.Serialization.IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _align = loader.GetEnum<global::BridaNia.Model.Implementation.Enumerations.Align>(AlignPropertyMetadata);
            _style = loader.GetString(StylePropertyMetadata);
            _width = loader.GetString(WidthPropertyMetadata);
            _marginLeft = loader.GetString(MarginLeftPropertyMetadata);
            _marginTop = loader.GetString(MarginTopPropertyMetadata);
            _effectiveWidth = loader.GetEnum<global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(EffectiveWidthPropertyMetadata);
            _effectiveMarginLeft = loader.GetEnum<global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);
            _height = loader.GetString(HeightPropertyMetadata);
            
            if (!loader.LoadExpressionOrSQLExpressionAsElement(DisplayPropertyMetadata))
            {
                // The string value is applied through SetDisplay inside ExecuteDuringLoadOrImport
                // rather than by assigning _display directly.
                ExecuteDuringLoadOrImport(delegate
                {
                    SetDisplay(loader.GetString(DisplayPropertyMetadata));
                });
            }
        }

        /// <summary>
        /// Writes only the attributes that ShouldSave accepts. This mirrors LoadPropertyAttributes,
        /// so any attribute added here needs a matching read there.
        /// </summary>
        public override void SavePropertyAttributes(global::ServiceStudio.Serialization.IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            
            if (saver.ShouldSave(this, AlignPropertyMetadata))
            {
                saver.AddAttribute(AlignPropertyMetadata, _align);
            }
            if (saver.ShouldSave(this, StylePropertyMetadata))
            {
                saver.AddAttribute(StylePropertyMetadata, _style);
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
                saver.AddAttribute(EffectiveWidthPropertyMetadata, _effectiveWidth);
            }
            if (saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata))
            {
                saver.AddAttribute(EffectiveMarginLeftPropertyMetadata,  _effectiveMarginLeft);
            }
            if (saver.ShouldSave(this, HeightPropertyMetadata))
            {
                saver.AddAttribute(HeightPropertyMetadata, _height);
            }

            // Display is written as an attribute only when it is not written as an element;
            // SaveChildren handles the element case under the opposite condition, so Display is
            // never written in both forms.
            if (!saver.SaveExpressionOrSQLExpressionAsElement(DisplayPropertyMetadata))
            {
                if (saver.ShouldSave(this, DisplayPropertyMetadata))
                {
                    saver.AddAttribute(DisplayPropertyMetadata, _display);
                }
            }
        }

        /// <summary>
        /// Loads Display from its child collection when it was saved as an element, then loads the
        /// ChildWidgets and ExtendedProperties collections when the loader accepts their metadata.
        /// </summary>
        protected override void InnerLoadChildren(global::ServiceStudio.Serialization.IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            if (loader.LoadExpressionOrSQLExpressionAsElement(DisplayPropertyMetadata))
            {
                loader.LoadChildren(this, DisplayPropertyDescriptor.CollectionIndex);
            }
            if (loader.ShouldLoad(ChildWidgetsCollectionMetadata))
            {
                loader.LoadChildren(this, global::BridaNia.Model.Implementation.CollectionIndex.ChildWidgets);
            }
            if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata))
            {
                loader.LoadChildren(this, global::BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties);
            }
        }

        /// <summary>
        /// Counterpart of InnerLoadChildren. Display is saved as a child only when
        /// SaveExpressionOrSQLExpressionAsElement is true, and child collections are written
        /// together with their counts.
        /// </summary>
        public override void SaveChildren(global::ServiceStudio.Serialization.IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            
            if (saver.SaveExpressionOrSQLExpressionAsElement(DisplayPropertyMetadata))
            {
                if (saver.ShouldSave(this, DisplayPropertyMetadata))
                {
                    saver.SaveChild(DisplayPropertyMetadata, DisplayPropertyDescriptor.CollectionIndex, Display);
                }
            }
            if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata))
            {
                saver.SaveChildren(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
            }
            if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata))
            {
                saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, ExtendedProperties, ExtendedProperties.Count);
            }
        }

        //Construct properties.
        #region Construct Properties
        [global::System.Diagnostics.DebuggerNonUserCode]
        public string HtmlTag
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                // Every instance renders as a div, whatever its properties.
                return "div";
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        public virtual string[] CssClasses
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                // Each space-separated token of Style becomes one CSS class; for example, "card
                // wide" yields two classes, "card" and "wide".
                return Style.SafeSplit(' ');
            }
        }

        //Methods for obtaining the CSS properties that belong to the widget properties. Needed by CssPropertyDictionary
        #region CSS properties functions

        void ExtraGetCssPropertiesFromWidgetProperties(global::ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary)
        {
            // Adds the CSS properties that come from the widget's visibility to the same
            // dictionary.
            this.FillCssPropertiesFromWidgetVisibility(dictionary);
        }

        /// <summary>
        /// Fills the dictionary in a fixed order: grid layout values first, then text-align from
        /// Align, then height from Height, and finally the visibility-derived entries.
        /// </summary>
        public virtual void GetCssPropertiesFromWidgetProperties(global::ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary)
        {
            GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);
            HtmlModel.CssParser.ParseTextAlign(Align.ToCssProperty(), dictionary);
            HtmlModel.CssParser.ParseHeight(Height.ToCssProperty(), dictionary);
            ExtraGetCssPropertiesFromWidgetProperties(dictionary);
        }
        #endregion

        #region Events

        /// <summary>
        /// Recomputing during the MergeProperties merge step is rejected unless the eSpace is upgrading,
        /// because the effective values are then taken from the foreign copy by
        /// MergeRegularProperties.
        /// </summary>
        public void InvalidateLayoutCacheProperties()
        {
            if (!OwnerESpace.IsUpgrading && OwnerESpace.MergeStep == ServiceStudio.Merge.MergeStep.MergeProperties)
            {
                throw new InvalidOperationException();
            }
            // Both effective values are recomputed from the grid layout helper, width first and
            // then the left margin.
            EffectiveWidth = GridLayout.ComputeEffectiveWidth();
            EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
        }

        /// <summary>
        /// The grid layout is told about the index change only after the base class has handled the
        /// move.
        /// </summary>
        protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent)
        {
            base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
            GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
        }

        /// <summary>
        /// The grid layout is told about the removal only after the base class has handled it, and
        /// it receives the old index.
        /// </summary>
        protected override void OnAfterRemovedFromParent(int oldIndexInParent)
        {
            base.OnAfterRemovedFromParent(oldIndexInParent);
            GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
        }

        /// <summary>
        /// Empty hook; by default this widget adds no inherited CSS properties.
        /// </summary>
        public virtual void GetInheritedCssPropertiesFromWidgetProperties(global::ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary)
        {
        }

        #endregion
        #endregion

        /// <summary>
        /// Of all collection updates, only changes to ChildWidgets trigger
        /// OnWidgetCollectionUpdated.
        /// </summary>
        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.InnerOnAfterCollectionUpdate(collection, reason);
            if (collection == ChildWidgetsCollectionMetadata)
            {
                this.OnWidgetCollectionUpdated(reason);
            }
        }

        /// <summary>
        /// After a merge, raises OnPropertyUpdate once for each of this class's properties that
        /// wasSet reports, including Display.
        /// </summary>
        protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(AlignPropertyMetadata))
            {
                OnPropertyUpdate(AlignPropertyMetadata);
            }
            if (wasSet(StylePropertyMetadata))
            {
                OnPropertyUpdate(StylePropertyMetadata);
            }
            if (wasSet(DisplayPropertyMetadata))
            {
                OnPropertyUpdate(DisplayPropertyMetadata);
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
        /// For each regular property, either adds its metadata to skippedProperties or copies the
        /// foreign value with SetReason.Merge. Display is not handled here but in
        /// MergeExpressionsAndSQLExpressions. Match must be non-null, and foreign must be non-null
        /// whenever a property is not skipped. The effective width and margin are copied rather
        /// than recomputed.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            AbstractReferenceContainer? foreign = (AbstractReferenceContainer?)Match!.ForeignObject;

            if (Match!.SkipProperty(AlignPropertyMetadata))
            {
                skippedProperties.Add(AlignPropertyMetadata);
            }
            else
            {
                SetAlign(foreign!.Align, SetReason.Merge);
            }
            if (Match!.SkipProperty(StylePropertyMetadata))
            {
                skippedProperties.Add(StylePropertyMetadata);
            }
            else
            {
                SetStyle(foreign!.Style, SetReason.Merge);
            }
            if (Match!.SkipProperty(WidthPropertyMetadata))
            {
                skippedProperties.Add(WidthPropertyMetadata);
            }
            else
            {
                SetWidth(foreign!.Width, SetReason.Merge);
            }
            if (Match!.SkipProperty(MarginLeftPropertyMetadata))
            {
                skippedProperties.Add(MarginLeftPropertyMetadata);
            }
            else
            {
                SetMarginLeft(foreign!.MarginLeft, SetReason.Merge);
            }
            if (Match!.SkipProperty(MarginTopPropertyMetadata))
            {
                skippedProperties.Add(MarginTopPropertyMetadata);
            }
            else
            {
                SetMarginTop(foreign!.MarginTop, SetReason.Merge);
            }
            if (Match!.SkipProperty(EffectiveWidthPropertyMetadata))
            {
                skippedProperties.Add(EffectiveWidthPropertyMetadata);
            }
            else
            {
                // Taking the effective width from the foreign copy fits the rule in
                // InvalidateLayoutCacheProperties, which throws if a recompute is attempted during
                // the MergeProperties step outside an upgrade.
                SetEffectiveWidth(foreign!.EffectiveWidth, SetReason.Merge);
            }
            if (Match!.SkipProperty(EffectiveMarginLeftPropertyMetadata))
            {
                skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
            }
            else
            {
                SetEffectiveMarginLeft(foreign!.EffectiveMarginLeft, SetReason.Merge);
            }
            if (Match!.SkipProperty(HeightPropertyMetadata))
            {
                skippedProperties.Add(HeightPropertyMetadata);
            }
            else
            {
                SetHeight(foreign!.Height, SetReason.Merge);
            }
        }

        /// <summary>
        /// Merges Display separately from the plain properties. The skip check also receives the
        /// foreign expression, which may be null.
        /// </summary>
        internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeExpressionsAndSQLExpressions(skippedProperties);

            AbstractReferenceContainer? foreign = (AbstractReferenceContainer?)Match!.ForeignObject;

            if (Match!.SkipProperty(DisplayPropertyMetadata, foreign?.Display))
            {
                skippedProperties.Add(DisplayPropertyMetadata);
            }
            else
            {
                // The foreign expression is set on this widget through SetExpression, with every
                // object it refers to mapped to its local counterpart through
                // MatchTree.ForeignToLocal.
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, DisplayPropertyDescriptor, foreign!.Display, obj => MatchTree.ForeignToLocal(obj));
                // When the foreign Display exists, the local Display takes over the foreign
                // expression's Match, and that Match is pointed back at the local expression so
                // both sides of the pairing agree. When the foreign Display is null, no relinking
                // happens.
                if (foreign!.Display != null)
                {
                    Display!.Match = foreign.Display.Match;
                    Display!.Match.LocalObject = Display;
                }

            }
        }

        /// <summary>
        /// If any of the nine properties handled in this file changed, the preview generation of
        /// this widget is increased, and so is that of every object that refers to it.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, global::ServiceStudio.Import.IImportAdditionalData?> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            if (wasSet(AlignPropertyMetadata) ||
                wasSet(StylePropertyMetadata) ||
                wasSet(DisplayPropertyMetadata) ||
                wasSet(WidthPropertyMetadata) ||
                wasSet(MarginLeftPropertyMetadata) ||
                wasSet(MarginTopPropertyMetadata) ||
                wasSet(EffectiveWidthPropertyMetadata) ||
                wasSet(EffectiveMarginLeftPropertyMetadata) ||
                wasSet(HeightPropertyMetadata))
            {
                IncreasePreviewGeneration(ContentObjectChangeType.Self);
                this.IncreaseReferersPreviewGeneration();
            }
        }

        //Get list of Widget specific properties
        protected override List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
        {
            // Built on first access with the six layout descriptors plus wrappers for the
            // ChildWidgets and ExtendedProperties collections.
            get {
                if (specificProperties is null)
                {
                    specificProperties = new() {
                        WidthPropertyDescriptor,
                        MarginLeftPropertyDescriptor,
                        MarginTopPropertyDescriptor,
                        EffectiveWidthPropertyDescriptor,
                        EffectiveMarginLeftPropertyDescriptor,
                        HeightPropertyDescriptor,
                new global::ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ChildWidgets, nameof(ChildWidgets)),
                new global::ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, nameof(ExtendedProperties)),
                    };
                }
                return specificProperties;
            }
        }//End Get list of Widget specific properties

        protected override List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
        {
            get {
                // Locks on the type object so that concurrent first callers build the shared list
                // only once. Because inheritedProperties is empty, the result is the specific
                // descriptors, reordered in place by CustomizePropertiesOrder.
                lock (typeof(AbstractReferenceContainer))
                {
                    if (inheritedProperties is null)
                    {
                        inheritedProperties = new();
                    }

                    if (propertyCollection is null)
                    {
                        propertyCollection = new();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                CustomizePropertiesOrder (propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }

        #region Structure calculations

        // Cant be defined by interface members.
        global::ServiceStudio.Expressions.AbstractExpression global::ServiceStudio.Model.Interfaces.IWidgetWithVisibility.Visible => Display;

        #endregion

    }
}
