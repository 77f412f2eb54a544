/*
 * Declares tutorial widgets: Image, InlineExpression, Link, List and ListItem, plus a scope-entry
 * override for HighlightContainer. Each widget's constructor only forwards its Kind and optional
 * HTML tag to the base widget. Each nested Kind describes its widget by extending what its base
 * kind reports. PropertyDescriptors puts the base descriptors first and then the widget's own, and
 * Collections puts the base collections first and then the shared metadata collection, with a
 * child collection as well for List and ListItem. Each property builds its sequence on first read
 * and keeps it in a field, so the base member is consulted only once per Kind object.
 */
#region Auto Generated Code

using ServiceStudio.Telemetry;
using ServiceStudio.UserSettings;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Versioning;

using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio;
using BridaNia.RuntimeCommon;

using RuntimeCommon = BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class TutorialWidgets
    {
        // Moved from HighlightContainer.generated.cs: a scope-entry override of this design (ScopeEntryStructure over a Self property, declared nowhere).
        public sealed partial class HighlightContainer
        {
            private new partial class HighlightContainerScopeEntry
            {
                /// <summary>
                /// Converts the object into an Entry structure.
                /// </summary>
                public override ServiceStudio.Scope.ScopeEntryStructure GetScopeEntryStructure() 
                {
                    // Pairs the entry's Self value with the fixed label "HighlightContainer", so
                    // every entry built here carries that same label whatever container it wraps.
                    return new ServiceStudio.Scope.ScopeEntryStructure(this.Self, "HighlightContainer");
                }
            }
        }

        /// <summary>
        /// An image.
        /// </summary>
        public sealed partial class Image : TutorialWidgets.AbstractTopLevelWidget, IImageWidget
        {
            #region Constructors Definition
            /// <summary>
            /// Custom Constructor. Used by Import/Factories.
            /// </summary>
            /// <param name="kind">
            /// Object with information about the widget kind.
            /// </param>
            /// <param name="tag">
            /// [Optional] Widget's HTML tag.
            /// </param>
            public Image(TutorialWidgets.Image.Kind kind, HTMLTags? tag)
                : 
                base(kind, tag)
            {
            }
            #endregion
            #region Widget information
            public sealed partial class Kind : TutorialWidgets.AbstractTopLevelWidgetKind<TutorialWidgets.Image.Kind>
            {
                #region Fields Definition
                /// <summary>
                /// Cache for PropertyDescriptors. It is null until the first read fills it and is
                /// never reset here, so the descriptor sequence stays fixed for the lifetime of
                /// this Kind object.
                /// </summary>
                private IEnumerable<PropertyDescriptor> _propertyDescriptors;
                private IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> _properties;
                #endregion
                #region IWidgetKind Implementation
                /// <summary>
                /// These attributes only silence static code-analysis rules. They change nothing at
                /// run time, so adding or removing them affects analysis warnings alone.
                /// </summary>
                [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Code generated")] 
                public override IEnumerable<PropertyDescriptor> PropertyDescriptors
                {
                    [SuppressMessage("Microsoft.Performance", "CA1818:DoNotConcatenateStringsInsideLoops", Justification = "Code generated")]
                    get
                    {
                        // On first read, base.PropertyDescriptors is passed first, followed by
                        // ActualImage, Width and Height. For example, if the base yields 5
                        // descriptors, the stored sequence is built from those 5 plus these 3. The
                        // ?? assignment stores the result, so later reads skip both the base call
                        // and the array allocation and return the same instance.
                        return this._propertyDescriptors ?? (this._propertyDescriptors = CollectionUtils.Concat(
                            base.PropertyDescriptors,
                            new PropertyDescriptor[] 
                            {
                                TutorialWidgets.Image.ActualImagePropertyDescriptor,
                                TutorialWidgets.Image.WidthPropertyDescriptor,
                                TutorialWidgets.Image.HeightPropertyDescriptor
                            }
                        ));
                    }
                }
                #endregion
            }
            #endregion
        }

        /// <summary>
        /// An inline expression (a value containing an expression).
        /// </summary>
        public sealed partial class InlineExpression : TutorialWidgets.AbstractTopLevelWidget, IInlineExpressionWidget
        {
            #region Constructors Definition
            /// <summary>
            /// Custom Constructor. Used by Import/Factories.
            /// </summary>
            /// <param name="kind">
            /// Object with information about the widget kind.
            /// </param>
            /// <param name="tag">
            /// [Optional] Widget's HTML tag.
            /// </param>
            public InlineExpression(TutorialWidgets.InlineExpression.Kind kind, HTMLTags? tag)
                : 
                base(kind, tag)
            {
            }
            #endregion
            #region Widget information
            public sealed partial class Kind : TutorialWidgets.AbstractTopLevelWidgetKind<TutorialWidgets.InlineExpression.Kind>
            {
                #region Fields Definition
                /// <summary>
                /// Filled on the first read of PropertyDescriptors and kept unchanged afterwards.
                /// </summary>
                private IEnumerable<PropertyDescriptor> _propertyDescriptors;
                private IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> _properties;
                /// <summary>
                /// Filled on the first read of Collections. It is independent of the descriptor
                /// cache, so either property may be read first without affecting the other.
                /// </summary>
                private IEnumerable<CollectionMetadata> _collections;
                #endregion
                #region IWidgetKind Implementation
                [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Code generated")] 
                public override IEnumerable<PropertyDescriptor> PropertyDescriptors
                {
                    [SuppressMessage("Microsoft.Performance", "CA1818:DoNotConcatenateStringsInsideLoops", Justification = "Code generated")]
                    get
                    {
                        // Uses the same once-only pattern as Image: base descriptors first, then
                        // Value, Style and Example. Because the first result is kept, anything the
                        // base kind would report differently on later reads is not picked up here.
                        return this._propertyDescriptors ?? (this._propertyDescriptors = CollectionUtils.Concat(
                            base.PropertyDescriptors,
                            new PropertyDescriptor[] 
                            {
                                TutorialWidgets.InlineExpression.ValuePropertyDescriptor,
                                TutorialWidgets.InlineExpression.StylePropertyDescriptor,
                                TutorialWidgets.InlineExpression.ExamplePropertyDescriptor
                            }
                        ));
                    }
                }
                /// <summary>
                /// Information about the widget's collections.
                /// </summary>        
                public override IEnumerable<CollectionMetadata> Collections 
                {
                    get 
                    {
                        // The explicit null test gives the same once-only initialization as the ??
                        // form used for PropertyDescriptors. No lock is taken around the check and
                        // the assignment.
                        if (this._collections == null) 
                        {
                            // Appends the shared
                            // AbstractNonReferenceWidget.MetadataCollectionMetadata after whatever
                            // collections the base kind declares. With an empty base, the stored
                            // sequence is built from that single entry.
                            this._collections = CollectionUtils.Concat(
                                base.Collections,
                                AbstractNonReferenceWidget.MetadataCollectionMetadata
                            );
                        } 
                        // Returns the stored sequence, which is the same instance on every read
                        // after the first.
                        return this._collections;
                    }
                }
                #endregion
            }
            #endregion
        }

        /// <summary>
        /// A link.
        /// </summary>
        public sealed partial class Link : TutorialWidgets.AbstractLink
        {
            #region Constructors Definition
            /// <summary>
            /// Custom Constructor. Used by Import/Factories.
            /// </summary>
            /// <param name="kind">
            /// Object with information about the widget kind.
            /// </param>
            /// <param name="tag">
            /// [Optional] Widget's HTML tag.
            /// </param>
            public Link(TutorialWidgets.Link.Kind kind, HTMLTags? tag)
                : 
                base(kind, tag)
            {
            }
            #endregion
            #region Widget information
            public sealed partial class Kind : TutorialWidgets.AbstractLinkKind<TutorialWidgets.Link.Kind>
            {
                #region Fields Definition
                /// <summary>
                /// Cache for PropertyDescriptors, null until the first read and kept afterwards.
                /// </summary>
                private IEnumerable<PropertyDescriptor> _propertyDescriptors;
                private IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> _properties;
                /// <summary>
                /// Cache for Collections, filled independently of the descriptor cache.
                /// </summary>
                private IEnumerable<CollectionMetadata> _collections;
                #endregion
                #region IWidgetKind Implementation
                [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Code generated")] 
                public override IEnumerable<PropertyDescriptor> PropertyDescriptors
                {
                    [SuppressMessage("Microsoft.Performance", "CA1818:DoNotConcatenateStringsInsideLoops", Justification = "Code generated")]
                    get
                    {
                        // Value is taken from the AbstractLink base class, while URL is declared
                        // on Link itself. Both are passed after the base descriptors, in that
                        // order. With 4 base descriptors, for instance, the stored sequence is
                        // built from 4 plus these 2.
                        return this._propertyDescriptors ?? (this._propertyDescriptors = CollectionUtils.Concat(
                            base.PropertyDescriptors,
                            new PropertyDescriptor[] 
                            {
                                TutorialWidgets.AbstractLink.ValuePropertyDescriptor,
                                TutorialWidgets.Link.URLPropertyDescriptor
                            }
                        ));
                    }
                }
                /// <summary>
                /// Information about the widget's collections.
                /// </summary>        
                public override IEnumerable<CollectionMetadata> Collections 
                {
                    get 
                    {
                        // Builds the sequence only while the cache is still null. Every later read
                        // returns the stored result without calling base.Collections again.
                        if (this._collections == null) 
                        {
                            // Like InlineExpression, Link adds only the metadata collection to the
                            // base collections.
                            this._collections = CollectionUtils.Concat(
                                base.Collections,
                                AbstractNonReferenceWidget.MetadataCollectionMetadata
                            );
                        } 
                        // Returns the cached sequence, the same instance on every read after the
                        // first.
                        return this._collections;
                    }
                }
                #endregion
            }
            #endregion
        }

        /// <summary>
        /// An unordered list (&lt;ul>).
        /// </summary>
        public sealed partial class List : TutorialWidgets.AbstractTopLevelWidget
        {
            #region Constructors Definition
            /// <summary>
            /// Custom Constructor. Used by Import/Factories.
            /// </summary>
            /// <param name="kind">
            /// Object with information about the widget kind.
            /// </param>
            /// <param name="tag">
            /// [Optional] Widget's HTML tag.
            /// </param>
            public List(TutorialWidgets.List.Kind kind, HTMLTags? tag)
                : 
                base(kind, tag)
            {
            }
            #endregion
            #region Widget information
            public sealed partial class Kind : TutorialWidgets.AbstractTopLevelWidgetKind<TutorialWidgets.List.Kind>
            {
                #region Fields Definition
                /// <summary>
                /// Cache for Collections. It is null until the first read and is never reset by
                /// this class.
                /// </summary>
                private IEnumerable<CollectionMetadata> _collections;
                #endregion
                #region IWidgetKind Implementation
                /// <summary>
                /// Information about the widget's collections.
                /// </summary>        
                public override IEnumerable<CollectionMetadata> Collections 
                {
                    get 
                    {
                        // Only the first read reaches the concatenation. Later reads return the
                        // cached value directly.
                        if (this._collections == null) 
                        {
                            // List contributes two entries after the base ones: the shared
                            // metadata collection, then ItemsCollectionMetadata. With 3 base
                            // collections, for instance, the stored sequence is built from 3 plus
                            // these 2.
                            this._collections = CollectionUtils.Concat(
                                base.Collections,
                                AbstractNonReferenceWidget.MetadataCollectionMetadata,
                                TutorialWidgets.List.ItemsCollectionMetadata
                            );
                        } 
                        // Returns the stored sequence, so callers see the same instance on every
                        // read after the first.
                        return this._collections;
                    }
                }
                #endregion
            }
            #endregion
        }

        /// <summary>
        /// A list item (&lt;li>).
        /// </summary>
        public sealed partial class ListItem : AbstractTutorialWidget, ITopLevelTutorialWidgetParent
        {
            #region Constructors Definition
            /// <summary>
            /// Custom Constructor. Used by Import/Factories.
            /// </summary>
            /// <param name="kind">
            /// Object with information about the widget kind.
            /// </param>
            /// <param name="tag">
            /// [Optional] Widget's HTML tag.
            /// </param>
            public ListItem(TutorialWidgets.ListItem.Kind kind, HTMLTags? tag)
                : 
                base(kind, tag)
            {
            }
            #endregion
            #region Widget information
            public sealed partial class Kind : AbstractTutorialWidgetKind<TutorialWidgets.ListItem.Kind>
            {
                #region Fields Definition
                /// <summary>
                /// Cache for Collections, filled on first read and kept for the lifetime of this
                /// Kind object.
                /// </summary>
                private IEnumerable<CollectionMetadata> _collections;
                #endregion
                #region IWidgetKind Implementation
                /// <summary>
                /// Information about the widget's collections.
                /// </summary>        
                public override IEnumerable<CollectionMetadata> Collections 
                {
                    get 
                    {
                        // Once-only initialization: base.Collections is evaluated only when the
                        // cache is still null.
                        if (this._collections == null) 
                        {
                            // ListItem's kind derives from AbstractTutorialWidgetKind rather than
                            // the top-level kind. It passes the metadata collection followed by
                            // ChildWidgetsCollectionMetadata after the base collections, keeping
                            // the same base-first ordering used by List.
                            this._collections = CollectionUtils.Concat(
                                base.Collections,
                                AbstractNonReferenceWidget.MetadataCollectionMetadata,
                                TutorialWidgets.ListItem.ChildWidgetsCollectionMetadata
                            );
                        } 
                        // Returns the cached sequence, which is identical on every read after the
                        // first.
                        return this._collections;
                    }
                }
                #endregion
            }
            #endregion
        }
    }
}
#endregion
