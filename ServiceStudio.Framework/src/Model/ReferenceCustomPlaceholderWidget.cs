/*
 * Defines a placeholder slot inside a reference custom widget: it holds a template name and an
 * ordered sequence of top-level child widgets. A static constructor builds the shared metadata and
 * descriptors once, and every instance method reads or writes through them. The widget's state is
 * restored by loader and merge (through the key constructor), by the undo queue (through the
 * reader constructor), and by XML loading. Serialization, merge, refresh and collection-update
 * hooks first call the base and then handle the template name and child collection. The nested
 * Kind registers the type, limits where it may be placed, and lists its one child collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class ReferenceCustomPlaceholderWidget : AbstractReferenceNRWebWidget, IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Mobile.IContentSignature, IMobileWidgetSignature, ICustomPlaceholderWidget, IObjectWithWidgets, IWebCustomPlaceholderWidget, global::ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget
        {
            /// <summary>
            /// Raw accessors that read or write the private fields directly; they skip the
            /// TemplateName property that the descriptor below goes through.
            /// </summary>
            private static readonly Func<ReferenceCustomPlaceholderWidget, string> _templateNameGetter;
            private static readonly Func<ReferenceCustomPlaceholderWidget, ISSSequence<AbstractReferenceTopLevelWidget>> _childWidgetsGetter;
            private static readonly Action<ReferenceCustomPlaceholderWidget, string> _templateNameSetter;
            private static readonly Action<ReferenceCustomPlaceholderWidget, ISSSequence<AbstractReferenceTopLevelWidget>> _childWidgetsSetter;
            public static readonly PropertyMetadata TemplateNamePropertyMetadata;
            public static readonly StringPropertyDescriptor<ReferenceCustomPlaceholderWidget> TemplateNamePropertyDescriptor;
            /// <summary>
            /// These lazily built descriptor lists are static, so every instance shares them once
            /// they are first built.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            static ReferenceCustomPlaceholderWidget()
            {
                _templateNameGetter = obj => obj._templateName;
                _templateNameSetter = (obj, val) => obj._templateName = val;
                // Metadata for the template-name property; the serializer, the XML saver, merge
                // and refresh checks all use it as the key for that property.
                TemplateNamePropertyMetadata = new PropertyMetadata("TemplateName", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                _childWidgetsGetter = obj => obj._childWidgets;
                _childWidgetsSetter = (obj, val) => obj._childWidgets = val;
                // Registers the child collection under the name "Widgets", with
                // AbstractReferenceTopLevelWidgetKind as the element kind; this is the object that
                // InnerOnAfterCollectionUpdate compares against.
                ChildWidgetsCollectionMetadata = new CollectionMetadata(CollectionIndex.ChildWidgets, "Widgets", false, false, true, false, false, true, false, null, "All", false, typeof(AbstractReferenceTopLevelWidgetKind), false, false, false, false, false, false, false, false, false, false);
                // The editable descriptor goes through the TemplateName property, not the field,
                // and supplies the same metadata for every instance.
                TemplateNamePropertyDescriptor = new StringPropertyDescriptor<ReferenceCustomPlaceholderWidget>(
                    new PropertyDescriptorInfo(PropertyType.Text, "TemplateName", "TemplateName", null, null, false, false, false, false, false, false, false, obj => null, null),
                    o => TemplateNamePropertyMetadata,
                    obj => obj.TemplateName,
                    (obj, val) => obj.TemplateName = val,
                    false);
            }

            /// <summary>
            /// Constructor for objects that are created as part of the SS model.
            /// </summary>
			public ReferenceCustomPlaceholderWidget(ReferenceCustomWidget parent) : this((IParent<ReferenceCustomPlaceholderWidget>)parent) {      }

            /// <summary>
            /// Constructor for new model objects; the child sequence is set before OnAfterInit runs
            /// so that init code never sees null.
            /// </summary>
            public ReferenceCustomPlaceholderWidget(IParent<ReferenceCustomPlaceholderWidget> parent) : base(parent.AsAbstractObject)
            {
                this._childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
                // The write lock is held for OnAfterInit, and the finally block releases it even
                // if OnAfterInit throws.
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Used by Kind for both loader and merge creation; it does not run OnAfterInit,
            /// because loading or merging fills in the state afterwards.
            /// </summary>
            private ReferenceCustomPlaceholderWidget(ObjectKey key) : base(key)
            {
                this._childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
            }

            /// <summary>
            /// Constructor for the undo queue
            /// </summary>
            public ReferenceCustomPlaceholderWidget(IUndoDeserializer reader) : base(reader)
            {
                this._childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
        	
                // The properties should be read in the same order they were written out
                reader.Read(out this._templateName);
                // The order must mirror Serialize: base fields, then the template name, then the
                // child widgets.
                reader.Read(out this._childWidgets);
                // A null sequence read from the undo stream is replaced with an empty one, so
                // callers can rely on Count and enumeration.
                if (this._childWidgets == null) this._childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
	        }

            /// <summary>
            /// Client State Serialization.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                // The base is written first, matching the undo constructor, where base(reader)
                // consumes the base fields before this class reads its own.
                base.Serialize(writer);
        	
                // Each field is written only if the writer asks for it by metadata, so a writer
                // may omit either one.
                if (writer.ShouldSerialize(TemplateNamePropertyMetadata))
                {
                    writer.Write(this._templateName);
                }
                if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata))
                {
                    writer.Write(ChildWidgets);
                }
            }

            /// <summary>
            /// optimized property load if loading from XML
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                // The template name is read as a string attribute keyed by its metadata; child
                // widgets are loaded separately in InnerLoadChildren.
                this._templateName = loader.GetString(TemplateNamePropertyMetadata);
            }

            /// <summary>
            /// optimized property saved if saving to XML
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                // The attribute is omitted when the saver reports it should not be saved for this
                // instance.
                if (saver.ShouldSave(this, TemplateNamePropertyMetadata))
                {
                    saver.AddAttribute(TemplateNamePropertyMetadata, this._templateName);
                }
            }

            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(ChildWidgetsCollectionMetadata))
                {
                    // Children are loaded into the ChildWidgets collection index, and only when
                    // the loader opts in for this collection.
                    loader.LoadChildren(this, CollectionIndex.ChildWidgets);
                }
            }

            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata))
                {
                    // The current Count is passed along with the sequence itself.
                    saver.SaveChildren(this, ChildWidgetsCollectionMetadata, ChildWidgets, this.ChildWidgets.Count);
                }
            }

            /// <summary>
            /// Double dispatch: the visitor's overload for this exact type is chosen, and the
            /// debugger steps over this one-line method.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override void Accept(WidgetVisitor visitor) {visitor.Visit(this);}

            /// <summary>
            /// Enter and exit hooks let a recursive visitor run custom code before and after this
            /// widget's children.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) {return visitor.OnEnter(this);}
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) {visitor.OnExit(this);}

            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                // Metadata is compared by reference, so only updates to this widget's child
                // collection trigger the widget-collection notification.
                if(collection == ChildWidgetsCollectionMetadata)
                {
                    WidgetExtensions.OnWidgetCollectionUpdated(this, reason);
                }
            }

            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                // After a merge, a property-update event is raised only if the merge actually set
                // the template name.
                if(wasSet(TemplateNamePropertyMetadata))
                {
                    OnPropertyUpdate(TemplateNamePropertyMetadata);
                }
            }

            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {      
                base.MergeRegularProperties(skippedProperties);    	
                // The merge counterpart is assumed to be the same type; the cast throws if it is
                // not.
                var other = (ReferenceCustomPlaceholderWidget) Match.ForeignObject;
                if(Match.SkipProperty(TemplateNamePropertyMetadata))
                {
                    // A skipped property is reported back through the caller's set instead of
                    // being copied.
                    skippedProperties.Add(TemplateNamePropertyMetadata);
                }
                else
                {
					// The foreign value is applied with SetReason.Merge so that downstream
					// handling can tell a merge from a user edit.
					SetTemplateName(other.TemplateName, SetReason.Merge);
                }
            }

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // Each call creates a new scope entry tied to the given parent and context.
                return new ReferenceCustomPlaceholderWidgetScopeEntry(parent, context, this);
            }    
            
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
               return new ReferenceCustomPlaceholderWidgetScopeCache(this);
            }      
            
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, global::ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                // A template name change invalidates this widget's own preview and the previews of
                // objects that refer to it.
                if (wasSet(TemplateNamePropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
	            get 
	            {
		            // The list is built on first access and cached for every instance; its only
		            // entry wraps the child collection under the name "ChildWidgets".
		            if (specificProperties == null)
		            {
                        specificProperties = new List<IPropertyDescriptor>{new ChildrenWrapperPropertyDescriptor(((CollectionIndex)(ushort)112), "ChildWidgets") , };
		            }
		            return specificProperties;
	            }
            }

            protected override List<IPropertyDescriptor> PropertyCollection 
            {
	            get 
            	{
                    // Locking on the type object serializes the first build of the combined list
                    // across threads.
                    lock (typeof(ReferenceCustomPlaceholderWidget))
                    {
                        if (inheritedProperties == null)
                            inheritedProperties = new List<IPropertyDescriptor>();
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
                    /// The placeholder contributes no CSS properties, either its own or inherited.
                    /// </summary>
                    public void GetCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary) { }
        
            public void GetInheritedCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary) { }
        
            /// <summary>
            /// An empty tag and no CSS classes mean the placeholder emits no element of its own.
            /// </summary>
            public string HtmlTag { get { return ""; } }
        
            /// <summary>
            /// A new empty array is returned on every call.
            /// </summary>
            public string[] CssClasses { get { return new string[0]; } }
                    /// <summary>
                    /// Widgets cannot be created in a placeholder through this interface; both
                    /// CreateWidget overloads throw.
                    /// </summary>
                    ServiceStudio.PluginAPI.Model.UI.ICustomWidget IObjectWithWidgets.CreateWidget(ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor) { throw new InvalidOperationException(); }
            WidgetType IObjectWithWidgets.CreateWidget<WidgetType>() { throw new InvalidOperationException(); }
                    /// <summary>
                    /// Both interface views expose the same ChildWidgets sequence.
                    /// </summary>
                    IEnumerable<ServiceStudio.PluginAPI.Model.UI.IWidget> IObjectWithWidgets.Widgets { get { return ChildWidgets; } }
            IEnumerable<AbstractWidget> IWebCustomPlaceholderWidget.ChildWidgets { get { return ChildWidgets; } }
                    /// <summary>
                    /// The placeholder is found by matching TemplateName against the parent
                    /// descriptor's placeholders; Single throws InvalidOperationException when no
                    /// placeholder matches or more than one does.
                    /// </summary>
                    public ServiceStudio.PluginAPI.Descriptors.Placeholder PlaceholderDescriptor { get { return Parent.CustomWidgetDescriptor.Placeholders.Single(p => p.Name == TemplateName); } }
        
            /// <summary>
            /// Calls PlaceholderDescriptor, so it throws in the same cases that lookup does.
            /// </summary>
            public bool IsIteratorPlaceholder { get { return PlaceholderDescriptor is ServiceStudio.PluginAPI.Descriptors.IteratorPlaceholder; } }
        
            /// <summary>
            /// The cast throws InvalidCastException unless IsIteratorPlaceholder is true, so check
            /// that first.
            /// </summary>
            ServiceStudio.PluginAPI.Descriptors.Properties.RecordListProperty IWebCustomPlaceholderWidget.IteratedListProperty { get { return ((ServiceStudio.PluginAPI.Descriptors.IteratorPlaceholder)PlaceholderDescriptor).IteratedListProperty; } }
                    /// <summary>
                    /// Indexed child access is not supported here; enumerate Widgets instead.
                    /// </summary>
                    ServiceStudio.PluginAPI.Model.UI.IWidget IObjectWithWidgets.GetChildAtIndex(int index) { throw new InvalidOperationException(); }
                    /// <summary>
                    /// GetParent's result is cast to ICustomWidget, so the parent must implement
                    /// that interface.
                    /// </summary>
                    ServiceStudio.PluginAPI.Model.UI.ICustomWidget global::ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget.Parent { get { return (ServiceStudio.PluginAPI.Model.UI.ICustomWidget)GetParent(); } }        }
    }
}

// The members of ReferenceCustomPlaceholderWidget.VersionAndChildWidgets.cs that build here (that file is left out: the rest of it belongs to another generator design).
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using C5;
    using ServiceStudio.Commands;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using BridaNia.ObjectKeys;
    using JetBrains.Annotations;
    using BridaNia.Model.Implementation;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.UserSettings;
    using BridaNia.Model.UI;
    using System.IO;
    using ServiceStudio.Import;
    using BridaNia.Model.UI.Mobile;
    using BridaNia.Model.UI.Mobile.Widgets;
    using System.Reflection.Metadata.Ecma335;
    using System.Collections.Immutable;

    public static partial class NRWebWidgets
    {
        public sealed partial class ReferenceCustomPlaceholderWidget : AbstractReferenceNRWebWidget, IWebCustomPlaceholderWidget
        {
            #region Kind

            public sealed new partial class Kind : AbstractReferenceNRWebWidgetKind<Kind>
            {
                /// <summary>
                /// The icon is loaded once in the static constructor and shared by every caller of
                /// Icon.
                /// </summary>
                private static readonly Icon _icon;
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/PlaceholderArgument.ico");
                }

                /// <summary>
                /// The tag name is the qualified key that identifies this kind.
                /// </summary>
                public override string TagName
                {
                    get { return "NRWebWidgets.ReferenceCustomPlaceholderWidget"; }
                }

                public override string DisplayName
                {
                    get { return "CustomPlaceholderWidget"; }
                }

                public override Icon Icon
                {
                    get { return _icon; }
                }

                /// <summary>
                /// This kind is left out of generated documentation.
                /// </summary>
                public override bool ExcludeFromAutoDoc
                {
                    get { return true; }
                }

                /// <summary>
                /// Loading and merging both create an empty instance from the key, which is then
                /// filled in by the caller.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new ReferenceCustomPlaceholderWidget(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new ReferenceCustomPlaceholderWidget(key);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Both conditions must hold: the base rules, and a parent of the
                    // ReferenceCustomWidget kind, so a placeholder cannot sit anywhere else.
                    return BaseIsAllowedInKind(parentKind) && parentKind is ReferenceCustomWidget.Kind;
                }

                public override bool AllowedInReactiveEmails
                {
                    get { return true; }
                }

                public override string DocName
                {
                    get
                    {
                        return "Placeholder";
                    }
                }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        // Maps this kind to its software unit class for classification.
                        return SoftwareUnitClass.NRWebWidgets_CustomPlaceholderWidget;
                    }
                }

                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Only the custom style property is listed; TemplateName does not appear
                        // here.
                        yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // No runtime properties are exposed.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // The single child collection is the one the loader and saver use.
                        yield return ChildWidgetsCollectionMetadata;
                    }
                }
            }
            #endregion

            #region ReferenceCustomPlaceholderWidgetScopeCache

            private class ReferenceCustomPlaceholderWidgetScopeCache : AbstractReferenceNRWebWidgetScopeCache
            {
                /// <summary>
                /// Casts the base owner back to this widget type for typed access.
                /// </summary>
                private new ReferenceCustomPlaceholderWidget Owner
                {
                    get { return (ReferenceCustomPlaceholderWidget)owner; }
                }

                public ReferenceCustomPlaceholderWidgetScopeCache(ReferenceCustomPlaceholderWidget owner)
                    : base(owner)
                {
                }

                /// <summary>
                /// Adds nothing beyond the base entries.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            #endregion

            #region ReferenceCustomPlaceholderWidgetScopeEntry

            private class ReferenceCustomPlaceholderWidgetScopeEntry : AbstractReferenceNRWebWidgetScopeEntry
            {
                private new ReferenceCustomPlaceholderWidget Owner
                {
                    // Casts OwnerObject back to this widget type for typed access.
                    get { return (ReferenceCustomPlaceholderWidget)OwnerObject; }
                }

                public ReferenceCustomPlaceholderWidgetScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceCustomPlaceholderWidget owner)
                    : base(parent, context, owner)
                {
                }
            }
            #endregion

            #region TemplateName

            /// <summary>
            /// Null until set; string-typed reads and writes go through the metadata defined in the
            /// static constructor.
            /// </summary>
            private string _templateName = null;

            #endregion
            #region CustomReferenceVersion
            /// <summary>
            /// The setter is private.
            /// </summary>
            public static PropertyMetadata CustomReferenceVersionMetadata { get; private set; }

            #endregion
            #region ChildWidgets
            /// <summary>
            /// The null initializer is always overwritten: each constructor assigns an empty
            /// sequence before anything reads this field.
            /// </summary>
            private ISSSequence<AbstractReferenceTopLevelWidget> _childWidgets = null;

            /// <summary>
            /// Hides the base member of the same name, so code that uses this type gets this
            /// class's collection metadata.
            /// </summary>
            public new static CollectionMetadata ChildWidgetsCollectionMetadata { get; private set; }

            #endregion
            #region Children

            #endregion
        }
    }
}
