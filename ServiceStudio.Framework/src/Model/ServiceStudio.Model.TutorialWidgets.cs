/*
 * Provides the scope-lookup scaffolding and the kind metadata for the tutorial widgets of the
 * model. Each widget class nests a scope cache and a scope entry. Their constructors pass the
 * owner to the base type, and their Owner property recasts the stored owner to the widget's own
 * type, so each level of the hierarchy (tutorial widget, top-level widget, then link or comment)
 * works with a typed owner. The AddEntries overrides here only defer to the base, so their entries
 * come from the ancestor caches. The Kind classes of Comment and HighlightContainer supply tag
 * name, display name and icon. Comment's kind also builds instances when loading, merging or
 * inserting under a parent, and Comment declares descriptor and metadata pairs for its eight
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Expressions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Undo;
using System.Xml.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Model.HtmlModel;

namespace ServiceStudio.Model
{
    public static partial class TutorialWidgets
    {
        #region Widgets

        #region AbstractLink


        public abstract partial class AbstractLink : AbstractTopLevelWidget, IHtmlElementWidget, IHtmlElement
        {
            #region Nested classes

            /// <summary>
            /// Scope cache for link widgets; it adds nothing beyond the top-level widget cache, but
            /// gives subclasses a link-typed base to extend.
            /// </summary>
            protected class AbstractLinkScopeCache : AbstractTopLevelWidgetScopeCache
            {
                #region Properties

                /// <summary>
                /// Hides the inherited Owner with a typed view of the same object; the explicit
                /// cast throws InvalidCastException if the stored owner is not an AbstractLink.
                /// </summary>
                new private AbstractLink Owner
                {
                    get { return (AbstractLink)owner; }
                }

                #endregion

                public AbstractLinkScopeCache(AbstractLink owner)
                    : base(owner)
                {
                }

                /// <summary>
                /// Contributes no entries of its own; the base call must stay, or the entries
                /// registered by the ancestor caches would be lost for links.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry for link widgets, chained under a parent entry and evaluated in a given
            /// context object.
            /// </summary>
            protected class AbstractLinkScopeEntry : AbstractTopLevelWidgetScopeEntry
            {
                #region Properties

                /// <summary>
                /// Reads OwnerObject rather than a cache field, because entries and caches keep
                /// their owner in different members of their bases.
                /// </summary>
                new private AbstractLink Owner
                {
                    get { return (AbstractLink)OwnerObject; }
                }

                #endregion

                /// <summary>
                /// Parent, context and owner are forwarded unchanged, so the entry's place in the
                /// scope tree is fixed entirely by the base constructor.
                /// </summary>
                public AbstractLinkScopeEntry(ScopeEntry parent, AbstractObject context, AbstractLink owner)
                    : base(parent, context, owner)
                {
                }
            }

            #endregion
        }

        #endregion

        #region AbstractTopLevelWidget

        public abstract partial class AbstractTopLevelWidget : AbstractTutorialWidget
        {
            #region Nested classes

            /// <summary>
            /// Middle layer of the cache chain: link and comment caches derive from this, and it
            /// derives from the tutorial widget cache.
            /// </summary>
            protected class AbstractTopLevelWidgetScopeCache : AbstractTutorialWidgetScopeCache
            {
                #region Properties

                new private AbstractTopLevelWidget Owner
                {
                    // Typed view of the owner for top-level widgets; a mismatched owner makes the
                    // cast throw.
                    get { return (AbstractTopLevelWidget)owner; }
                }

                #endregion

                public AbstractTopLevelWidgetScopeCache(AbstractTopLevelWidget owner)
                    : base(owner)
                {
                }

                /// <summary>
                /// Passes straight through to the tutorial widget cache; any entries shared by all
                /// top-level widgets would be added here after the base call.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Top-level counterpart of the scope entry chain, sitting between the tutorial widget
            /// entry and the concrete widget entries.
            /// </summary>
            protected class AbstractTopLevelWidgetScopeEntry : AbstractTutorialWidgetScopeEntry
            {
                #region Properties

                new private AbstractTopLevelWidget Owner
                {
                    get { return (AbstractTopLevelWidget)OwnerObject; }
                }

                #endregion

                public AbstractTopLevelWidgetScopeEntry(ScopeEntry parent, AbstractObject context, AbstractTopLevelWidget owner)
                    : base(parent, context, owner)
                {
                }
            }

            #endregion
        }

        #endregion

        #region Comment

        public sealed partial class Comment : AbstractTopLevelWidget, ICommentWidget, IObjectWithChangeTracking, IWidgetWithDesignMode, IExpandableWidget
        {
            #region Nested classes

            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>
            {
                /// <summary>
                /// Shared by every Comment kind lookup, so the icon resource is resolved once per
                /// process.
                /// </summary>
                private static readonly Model.Icon _icon;
                /// <summary>
                /// Runs once before first use of Kind, so _icon is set before Icon can return it.
                /// </summary>
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Comment.ico");
                }

                #region AbstractObjectKind overrides

                /// <summary>
                /// Qualifies the widget name with the containing class, keeping it apart from other
                /// widgets named Comment.
                /// </summary>
                public override string TagName
                {
                    get { return "TutorialWidgets.Comment"; }
                }

                public override string DisplayName
                {
                    get { return "Comment"; }
                }

                public override global::ServiceStudio.Model.Icon Icon
                {
                    get { return _icon; }
                }

                /// <summary>
                /// Comments are left out of generated documentation.
                /// </summary>
                public override bool ExcludeFromAutoDoc {
                    get { return true; }
                }

                /// <summary>
                /// Loading keeps the stored key, so the rebuilt comment keeps its identity.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new Comment(key);
                }

                /// <summary>
                /// Merging also builds from the incoming key, so a merged comment matches its
                /// counterpart by key rather than getting a fresh one.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new Comment(key);
                }

                #region IWidgetkind Implementation

                /// <summary>
                /// Inserting under a parent uses the parent constructor instead of a key, unlike
                /// the loader and merge paths above.
                /// </summary>
                public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
                {
                    return new Comment(parent);
                }

                #endregion
                
                #region ISoftwareUnitKind Implementation
                
                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get { return SoftwareUnitClass.UIComment; }
                }
                
                #endregion
                
                #region IMetaModelObjectKind Implementation
                
                #region Runtime Properties

                /// <summary>
                /// Comments expose no runtime properties; callers get an empty sequence rather than
                /// null.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                #endregion
                
                #region Children

                /// <summary>
                /// Iterator yields exactly one collection, the metadata collection declared on
                /// AbstractNonReferenceWidget, and is re-run on each enumeration.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    }
                }

                #endregion
                
                #endregion
                
                #endregion
            }

            /// <summary>
            /// Private because Comment is sealed and no other type needs its cache.
            /// </summary>
            private class CommentScopeCache : AbstractTopLevelWidgetScopeCache
            {
                #region Properties

                new private Comment Owner
                {
                    get { return (Comment)owner; }
                }

                #endregion

                public CommentScopeCache(Comment owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Comment-specific scope entry; like the cache, it adds only the typed Owner view.
            /// </summary>
            private class CommentScopeEntry : AbstractTopLevelWidgetScopeEntry
            {
                #region Properties

                new private Comment Owner
                {
                    get { return (Comment)OwnerObject; }
                }

                #endregion

                public CommentScopeEntry(ScopeEntry parent, AbstractObject context, Comment owner)
                    : base(parent, context, owner)
                {
                }
            }

            #endregion

            #region Attributes

            /// <summary>
            /// Each of the eight properties is described twice: a typed descriptor bound to Comment
            /// and a PropertyMetadata whose first two arguments repeat the property name. All eight
            /// metadata entries use the same flag values, a string.Empty default and a null last
            /// argument, and differ only in name.
            /// </summary>
            public static readonly PropertyDescriptors.StringPropertyDescriptor<Comment> TextPropertyDescriptor;
            public static readonly PropertyMetadata TextPropertyMetadata = new PropertyMetadata("Text", "Text", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            /// <summary>
            /// Boolean flag property; its metadata has the same shape as Text's.
            /// </summary>
            public static readonly PropertyDescriptors.BooleanPropertyDescriptor<Comment> IsReminderPropertyDescriptor;
            public static readonly PropertyMetadata IsReminderPropertyMetadata = new PropertyMetadata("IsReminder", "IsReminder", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            /// <summary>
            /// Typed by the DesignMode enumeration, which ties Comment to IWidgetWithDesignMode.
            /// </summary>
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<Comment, DesignMode> DesignModePropertyDescriptor;
            public static readonly PropertyMetadata DesignModePropertyMetadata = new PropertyMetadata("DesignMode", "DesignMode", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            
            /// <summary>
            /// Author and modification-tracking properties, supporting IObjectWithChangeTracking;
            /// the descriptor type matches the field type (string or DateTime).
            /// </summary>
            public static readonly PropertyDescriptors.StringPropertyDescriptor<Comment> CreatedByPropertyDescriptor;
            public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            
            public static readonly PropertyDescriptors.StringPropertyDescriptor<Comment> LastModifiedByPropertyDescriptor;
            public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            
            public static readonly PropertyDescriptors.DateTimePropertyDescriptor<Comment> LastModifiedDatePropertyDescriptor;
            public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            
            /// <summary>
            /// Merge tracking is kept separately from modification tracking, so a merge and a local
            /// edit record different people and times.
            /// </summary>
            public static readonly PropertyDescriptors.StringPropertyDescriptor<Comment> LastMergedByPropertyDescriptor;
            public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            
            public static readonly PropertyDescriptors.DateTimePropertyDescriptor<Comment> LastMergedDatePropertyDescriptor;
            public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            
            /// <summary>
            /// Backing fields, one per described property and in the same order, holding the
            /// comment's current values.
            /// </summary>
            private string _text;
            private bool _isReminder;
            private DesignMode _designMode;
            private string _createdBy;
            private string _lastModifiedBy;
            private DateTime _lastModifiedDate;
            private string _lastMergedBy;
            private DateTime _lastMergedDate;
            
            #endregion
        }

        #endregion

        #region Containers

        #region High Containers

        public sealed partial class HighlightContainer : AbstractContainer
        {
            #region Nested classes

            public sealed partial class Kind : AbstractContainerKind<Kind>
            {
                /// <summary>
                /// Icon for the highlight container kind, returned by the Icon getter below.
                /// </summary>
                private static readonly Model.Icon _icon;
                #region AbstractObjectKind overrides

                /// <summary>
                /// Named in the same class-qualified form as the comment's tag.
                /// </summary>
                public override string TagName
                {
                    get { return "TutorialWidgets.HighlightContainer"; }
                }

                public override string DisplayName
                {
                    get { return "Highlight Container"; }
                }

                public override global::ServiceStudio.Model.Icon Icon
                {
                    get { return _icon; }
                }

                #endregion

                #region Kind members

                /// <summary>
                /// Like comments, highlight containers are excluded from generated documentation.
                /// </summary>
                public override bool ExcludeFromAutoDoc {
                    get { return true; }
                }

                #endregion
            }
            #endregion
        }
        #endregion
        #endregion

        #endregion
    }
}
