/*
 * Gives the EmailLink widget, which renders as an "a" tag, its save and load, merge, visitor,
 * scope and property-descriptor behaviour. Name and Style are always attributes. Visible is either
 * an attribute, handled in the attribute pass, or a child element, handled in the child pass,
 * decided by the same serializer test on both sides. Merging first copies Name and Style and then
 * the Visible expression from the matched foreign EmailLink, recording every skipped property.
 * CallEventsForMergedProperties then raises updates only for the properties the merge set. The
 * descriptor lists are static, built lazily on first use and shared by every EmailLink instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Model.API;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ILinkWidget = ServiceStudio.Model.Interfaces.ILinkWidget;
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class EmailLink : AbstractTopLevelWidget, IEmailLink, ILinkWidget, INonReferenceLinkWidget,
            INonReferenceSubmitWidget, IHtmlElementWidget, IObjectWithWritableName, IBuiltinWidget
        {
            /// <summary>
            /// Filled on first read of SpecificPropertyCollection and then reused.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Created empty under the type lock in PropertyCollection and copied ahead of the
            /// specific descriptors.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Combined list built once under the type lock; after that the cached list is returned
            /// as is, so later changes to the other lists do not reach it.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                _name = loader.GetString(NamePropertyMetadata);
                _style = loader.GetString(StylePropertyMetadata);
                // When Visible was stored as an element, InnerLoadChildren reads it instead.
                // Otherwise the attribute string is passed to SetVisible through
                // ExecuteDuringLoadOrImport rather than set inline.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(VisiblePropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() => { SetVisible(loader.GetString(VisiblePropertyMetadata)); });
                }
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata))
                {
                    saver.AddAttribute(NamePropertyMetadata, _name);
                }

                if (saver.ShouldSave(this, StylePropertyMetadata))
                {
                    saver.AddAttribute(StylePropertyMetadata, _style);
                }

                // This is the same test SaveChildren makes, so Visible is written as an attribute
                // here only when it is not written as a child element there.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(VisiblePropertyMetadata))
                {
                    if (saver.ShouldSave(this, VisiblePropertyMetadata))
                    {
                        saver.AddAttribute(VisiblePropertyMetadata, _visible);
                    }
                }
            }

            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                // Element form of Visible, loaded into the collection slot of its descriptor.
                if (loader.LoadExpressionOrSQLExpressionAsElement(VisiblePropertyMetadata))
                {
                    loader.LoadChildren(this, VisiblePropertyDescriptor.CollectionIndex);
                }

                // The remaining collections load in the order child widgets, OnClick, extended
                // properties, each only if the loader reports it present.
                if (loader.ShouldLoad(ChildWidgetsCollectionMetadata))
                {
                    loader.LoadChildren(this, ChildWidgetsCollectionIndex);
                }

                if (loader.ShouldLoad(OnClickCollectionMetadata))
                {
                    loader.LoadChildren(this, OnClickCollectionIndex);
                }

                if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata))
                {
                    loader.LoadChildren(this, ExtendedPropertiesCollectionIndex);
                }
            }

            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                // Element form of Visible, still subject to ShouldSave.
                if (saver.SaveExpressionOrSQLExpressionAsElement(VisiblePropertyMetadata))
                {
                    if (saver.ShouldSave(this, VisiblePropertyMetadata))
                    {
                        saver.SaveChild(VisiblePropertyMetadata, VisiblePropertyDescriptor.CollectionIndex, Visible);
                    }
                }

                if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata))
                {
                    saver.SaveChildren(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
                }

                if (saver.ShouldSave(this, OnClickCollectionMetadata))
                {
                    // OnClick is a single event object, so it is saved with SaveChild rather than
                    // SaveChildren.
                    saver.SaveChild(this, OnClickCollectionMetadata, OnClick);
                }

                if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata))
                {
                    saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, ExtendedProperties,
                        ExtendedProperties.Count);
                }
            }

            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }

            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }
            
            public string HtmlTag => "a";

            /// <summary>
            /// Splits Style on spaces, so a Style of "btn primary" yields ["btn", "primary"].
            /// </summary>
            public string[] CssClasses => Style.SafeSplit(' ');

            /// <summary>
            /// Adds nothing to the dictionary.
            /// </summary>
            public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }

            internal override void OnAfterChildMoved(AbstractObject child, int oldIndexInParent, int newIndexInParent)
            {
                base.OnAfterChildMoved(child, oldIndexInParent, newIndexInParent);

                // The grid layout is told about moves only for widget children that are not
                // grid-child widgets, using their old and new indexes.
                if (child is Interfaces.IWidget && !(child is Interfaces.IGridChildWidget))
                {
                    GridLayout.OnAfterChildWidgetMoved(oldIndexInParent, newIndexInParent);
                }
            }

            protected override void OnAfterChildRemoved(AbstractObject child, int oldIndexInParent)
            {
                base.OnAfterChildRemoved(child, oldIndexInParent);

                // Same filter as for moves; the grid layout gets the index the removed widget had.
                if (child is Interfaces.IWidget && !(child is Interfaces.IGridChildWidget))
                {
                    GridLayout.OnAfterChildWidgetRemoved(oldIndexInParent);
                }
            }

            public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }

            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                // Only changes to the child-widget collection notify the widget collection. Every
                // update of any collection still clears the verify cache of each direct
                // ExtendedProperty child.
                if (collection == ChildWidgetsCollectionMetadata)
                {
                    this.OnWidgetCollectionUpdated(reason);
                }

                this.GetDirectChildrenOfType<ExtendedProperty>().Apply(extProp => { extProp.InvalidateSelfVerifyCache(); });
            }

            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                // Updates are raised only for properties the merge reported as set, through
                // wasSet.
                if (wasSet(NamePropertyMetadata))
                    OnPropertyUpdate(NamePropertyMetadata);
                if (wasSet(StylePropertyMetadata))
                    OnPropertyUpdate(StylePropertyMetadata);
                if (wasSet(VisiblePropertyMetadata))
                    OnPropertyUpdate(VisiblePropertyMetadata);
            }

            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // The matched foreign object supplies the values. A property Match says to skip is
                // added to skippedProperties for the caller, and the others are set with
                // SetReason.Merge.
                EmailLink emailLinkForeignObject = (EmailLink)Match.ForeignObject;

                if (Match.SkipProperty(NamePropertyMetadata))
                {
                    skippedProperties.Add(NamePropertyMetadata);
                }
                else
                {
                    SetName(emailLinkForeignObject.Name, SetReason.Merge);
                }

                if (Match.SkipProperty(StylePropertyMetadata))
                {
                    skippedProperties.Add(StylePropertyMetadata);
                }
                else
                {
                    SetStyle(emailLinkForeignObject.Style, SetReason.Merge);
                }
            }

            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);

                WebWidgets.EmailLink foreignEmailLink = (WebWidgets.EmailLink) Match.ForeignObject;

                // The foreign Visible value is passed to SkipProperty, and the null-conditional
                // lets this call run even without a foreign object.
                if (Match.SkipProperty(VisiblePropertyMetadata, foreignEmailLink?.Visible))
                {
                    skippedProperties.Add(VisiblePropertyMetadata);
                }
                else
                {
                    // Copies the foreign expression into the Visible slot, mapping objects it
                    // refers to through MatchTree.ForeignToLocal.
                    AbstractExpression.SetExpression(this, VisiblePropertyDescriptor, foreignEmailLink.Visible,
                        obj => MatchTree.ForeignToLocal(obj));

                    // When a foreign expression exists, its Match is carried onto the new local
                    // Visible and pointed back at it, so the match links to the local copy.
                    if (foreignEmailLink.Visible != null)
                    {
                        Visible.Match = foreignEmailLink.Visible.Match;
                        Visible.Match.LocalObject = Visible;
                    }
                }
            }

            internal override void ApplyToTextResources(VisitTextResource action)
            {
                base.ApplyToTextResources(action);

                // Visible takes part only when it exists and the kind reports translation
                // resources for the "Visible" property.
                if (Visible != null &&
                    AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Visible", Visible))
                {
                    Visible.ApplyToTextResources(action);
                }
            }
            
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new WebWidgets.EmailLink.EmailLinkScopeCache(this);
            }

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new WebWidgets.EmailLink.EmailLinkScopeEntry(parent, context, this);
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                // After an import or a merge, a default EmailLinkOnClick event is created for this
                // widget when none exists, before the base refresh runs.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    if (OnClick == null)
                    {
                        new WebWidgetEvents.EmailLinkOnClick(this);
                    }
                }

                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                // A Style change advances the preview generation of this widget and of the objects
                // that refer to it.
                if (wasSet(StylePropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }

            /// <summary>
            /// The widget may be left unnamed.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional => true;
            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // The ChildrenWrapper entries expose the child widgets, OnClick and
                    // extended-property collections by collection index and name.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                            { NamePropertyDescriptor, StylePropertyDescriptor, VisiblePropertyDescriptor, new ChildrenWrapperPropertyDescriptor(ChildWidgetsCollectionMetadata.Index, "ChildWidgets"), new ChildrenWrapperPropertyDescriptor(OnClickCollectionMetadata.Index, "OnClick"), new ChildrenWrapperPropertyDescriptor(ExtendedPropertiesCollectionMetadata.Index, "ExtendedProperties") };
                    }

                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object serialises the first build of the shared static
                    // lists across instances.
                    lock (typeof(EmailLink))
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

                            // Reorders the combined list once, at build time.
                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            public override PropertyDescriptor GetStyleProperty()
            {
                return StylePropertyDescriptor;
            }

            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

                // A rename clears the verify cache of each AjaxRefresh node referring to this
                // widget whose WidgetOrWebBlock is this widget.
                if (metadata == NamePropertyMetadata)
                {
                    ReferersOfType<Nodes.AjaxRefresh>().Where(e => e.WidgetOrWebBlock == this).Apply(o => { o.InvalidateSelfVerifyCache(); });
                }
            }
            /// <summary>
            /// Returns the OnClick event typed as the submit-widget click event.
            /// </summary>
            public WebWidgetEvents.AbstractSubmitWidgetOnClickEvent GetOnClickEvent()
            {
                return OnClick;
            }
            
            public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
            {
                return this.InnerGetBasicExtendedPropertiesPredefinedValues();
            }

            /// <summary>
            /// Shared kind singleton for the EmailLink kind.
            /// </summary>
            IBuiltinWidgetKind IBuiltinWidget.Kind => AbstractTopLevelWidgetKind<EmailLink.Kind>.Instance;
        }
    }
}
