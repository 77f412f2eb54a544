/*
 * Gives the Link widget its URL property and carries it through binary undo serialization, XML
 * load and save, merge and text-resource visits. In XML the URL is written either as an attribute
 * or as a child element. Each load/save pair asks the same expression-as-element question, so the
 * attribute path and the child-element path are used in turn and never both. Merge copies the
 * foreign URL expression and ties the two URL objects together as matches. The lazily built
 * descriptor lists put the inherited Value descriptor ahead of URL before any custom reordering.
 */
using C5;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class TutorialWidgets
    {
        public sealed partial class Link : TutorialWidgets.AbstractLink
        {
            /// <summary>
            /// Cache of the descriptors this class adds itself; filled on first read of
            /// SpecificPropertyCollection and then reused.
            /// </summary>
            private List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Cache of the descriptors taken from AbstractLink; built inside PropertyCollection
            /// under the type lock.
            /// </summary>
            private List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Combined, reordered descriptor list returned by PropertyCollection; built once and
            /// then returned as is.
            /// </summary>
            private List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Creates a Link under a parent with a known key, then runs OnAfterInit while holding
            /// the write lock.
            /// </summary>
            [ModelAPIConstructor]
            internal Link(ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key)
            {
                // The lock is taken after the base constructor has run, and the finally block
                // releases it even if OnAfterInit throws.
                EnterWriteLock();
                try
                {
                    this.OnAfterInit();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
            /// <summary>
            /// Key-only constructor that neither attaches a parent nor runs OnAfterInit.
            /// </summary>
            private Link(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
            }
            /// <summary>
            /// Rebuilds a Link from the undo stream; the base fields are read first and _url last,
            /// matching the order Serialize writes them.
            /// </summary>
            public Link(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {
                reader.Read(out this._url);
            }

            /// <summary>
            /// Writes base state first and then the URL, so the undo reader constructor reads them
            /// in the same order.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);
                // The URL is written only when the writer asks for this property.
                if (writer.ShouldSerialize(URLPropertyMetadata))
                {
                    writer.Write(this._url);
                }
            }

            /// <summary>
            /// Attribute path of XML loading: this is used only when the URL was not stored as an
            /// element; the element case is read in InnerLoadChildren.
            /// </summary>
            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                if (!loader.LoadExpressionOrSQLExpressionAsElement(URLPropertyMetadata))
                {
                    // SetURL is handed to ExecuteDuringLoadOrImport instead of being run at once,
                    // so the load or import machinery decides when the string value is applied.
                    this.ExecuteDuringLoadOrImport(() =>
                    {
                        this.SetURL(loader.GetString(URLPropertyMetadata));
                    });
                }
            }

            /// <summary>
            /// Writes the URL as an XML attribute only when it is not saved as an element and the
            /// saver wants this property; SaveChildren covers the opposite case.
            /// </summary>
            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (!saver.SaveExpressionOrSQLExpressionAsElement(URLPropertyMetadata) && saver.ShouldSave(this, URLPropertyMetadata))
                {
                    saver.AddAttribute(URLPropertyMetadata, this._url);
                }
            }

            /// <summary>
            /// Element path of XML loading: when the URL is stored as an element, it is loaded as a
            /// child into the URL descriptor's collection slot.
            /// </summary>
            protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.LoadExpressionOrSQLExpressionAsElement(URLPropertyMetadata))
                {
                    loader.LoadChildren(this, URLPropertyDescriptor.CollectionIndex);
                }
            }

            /// <summary>
            /// Writes the URL as a child element when the element form applies and the saver wants
            /// the property. This mirrors the attribute test in SavePropertyAttributes.
            /// </summary>
            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.SaveExpressionOrSQLExpressionAsElement(URLPropertyMetadata) && saver.ShouldSave(this, URLPropertyMetadata))
                {
                    saver.SaveChild(URLPropertyMetadata, URLPropertyDescriptor.CollectionIndex, this.URL);
                }
            }

            /// <summary>
            /// Double dispatch: it picks the visitor's overload that takes a Link.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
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
            /// <summary>
            /// A Link adds no CSS classes of its own; the shared empty array is returned, so no
            /// allocation is made per call.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override string[] CssClasses
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return BridaNia.RuntimeCommon.EmptyArray<string>.Instance;
                }
            }
            /// <summary>
            /// After a merge, it raises a property update for URL only if the wasSet callback
            /// reports that the merge wrote it.
            /// </summary>
            protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if ((wasSet(URLPropertyMetadata) == true))
                {
                    this.OnPropertyUpdate(URLPropertyMetadata);
                }
            }
            /// <summary>
            /// Merges the URL expression from the matched foreign Link, or records URL in
            /// skippedProperties when the merge says to skip it, so the caller can tell which
            /// properties were left alone.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(System.Collections.Generic.HashSet<ServiceStudio.Model.PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                // The foreign side of this object's match is cast to Link; this step depends on
                // the match pairing two Links.
                ServiceStudio.Model.TutorialWidgets.Link linkMatch = (ServiceStudio.Model.TutorialWidgets.Link)this.Match.ForeignObject;
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(this.Match, URLPropertyMetadata, linkMatch?.URL))
                {
                    skippedProperties.Add(URLPropertyMetadata);
                }
                else
                {
                    // It copies the foreign URL expression into this object. The lambda maps each
                    // foreign object the expression refers to onto its local counterpart through
                    // MatchTree, so the copy points at local objects.
                    ServiceStudio.Expressions.AbstractExpression.SetExpression(this, URLPropertyDescriptor, linkMatch.URL, ((System.Func<global::ServiceStudio.Model.AbstractObject, global::ServiceStudio.Model.AbstractObject>)((global::ServiceStudio.Model.AbstractObject obj) =>
                 {
                     return this.MatchTree.ForeignToLocal(obj);
                 })));
                    // When a URL was copied, the new local URL takes over the foreign URL's match,
                    // and that match's LocalObject is pointed back at it so both sides refer to
                    // each other.
                    if ((linkMatch.URL != null))
                    {
                        this.URL.Match = linkMatch.URL.Match;
                        this.URL.Match.LocalObject = this.URL;
                    }
                }
            }

            /// <summary>
            /// Visits text resources, and descends into the URL only when one exists and the object
            /// kind reports translation resources for the property named "URL".
            /// </summary>
            internal override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action)
            {
                base.ApplyToTextResources(action);
                if (((this.URL != null)
                            && this.AbstractObjectKind.HasTranslationResources(this, default(BridaNia.Model.Implementation.TextResourceType), "URL", this.URL)))
                {
                    this.URL.ApplyToTextResources(action);
                }
            }
            /// <summary>
            /// Wraps this Link in its own scope-entry type under the given parent entry and
            /// context.
            /// </summary>
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, global::ServiceStudio.Model.AbstractObject context)
            {
                return new ServiceStudio.Model.TutorialWidgets.Link.LinkScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Supplies the Link-specific cache for this widget's top-level scope entries.
            /// </summary>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ServiceStudio.Model.TutorialWidgets.Link.LinkScopeCache(this);
            }
            /// <summary>
            /// Lazily built list that holds only the URL descriptor; later reads return the same
            /// list instance.
            /// </summary>
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if ((this.specificProperties == null))
                    {
                        this.specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>(new ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor[1] {
                                    URLPropertyDescriptor});
                    }
                    return this.specificProperties;
                }
            }
            /// <summary>
            /// Builds inherited plus specific descriptors once and returns the cached result; for
            /// example [Value, URL] before CustomizePropertiesOrder runs.
            /// </summary>
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lock object is the Link type, so every Link instance shares one lock for
                    // this lazy build.
                    lock (typeof(ServiceStudio.Model.TutorialWidgets.Link))
                    {
                        if ((this.inheritedProperties == null))
                        {
                            this.inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>(new ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor[1] {
                                        TutorialWidgets.AbstractLink.ValuePropertyDescriptor});
                        }
                        if ((this.propertyCollection == null))
                        {
                            this.propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            this.propertyCollection.AddRange(this.inheritedProperties);
                            this.propertyCollection.AddRange(this.SpecificPropertyCollection);
                            // The reordering is applied once, to the cached list, so later reads
                            // see the order that CustomizePropertiesOrder produced.
                            this.CustomizePropertiesOrder(this.propertyCollection);
                        }
                        return this.propertyCollection;
                    }
                }
            }
        }
    }
}
