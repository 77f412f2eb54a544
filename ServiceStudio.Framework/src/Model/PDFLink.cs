/*
 * Models a PDF link widget that extends the base link with one text property, ResourceName. Every
 * write from the public setter, the property descriptor or a merge goes through SetResourceName,
 * which normalizes the value and, if it changed, records an undo change and raises a property
 * update under the write lock. Loading bypasses that path: the binary and XML readers assign the
 * field directly. The property is appended to the base descriptor list for editors and is checked
 * as mandatory during validation. Typed constructors for each parent the link can live in forward
 * to the IParent constructor, which runs initialization under the write lock.
 */
namespace ServiceStudio.Model
{
    using global::System;
    using C5;
    using global::System.Linq;
    using global::System.Collections.Generic;
    using global::BridaNia.MetaModel;
    using global::BridaNia.MetaModel.Enumerations;
    using global::BridaNia.MetaModel.ModelFeatures;
    using global::BridaNia.Model;
    using global::BridaNia.Model.Implementation;
    using global::BridaNia.ObjectKeys;
    using global::BridaNia.RuntimeCommon;
    using global::ServiceStudio.Commands;
    using global::ServiceStudio.Common.FeatureManagement;
    using global::ServiceStudio.CopyPaste;
    using global::ServiceStudio.DragDrop;
    using global::ServiceStudio.Import;
    using global::ServiceStudio.Merge;
    using global::ServiceStudio.Model.HtmlModel;
    using global::ServiceStudio.Model.Interfaces;
    using global::ServiceStudio.Model.PropertyDescriptors;
    using global::ServiceStudio.Scope;
    using global::ServiceStudio.Serialization;
    using global::ServiceStudio.Undo;
    using global::ServiceStudio.Verify;
    using global::ServiceStudio.WeakReferences;
    using global::System.Collections;
    using global::ServiceStudio.PluginAPI.DragDrop;
    using global::ServiceStudio.PluginAPI.Commands;
    using IObject = ServiceStudio.Model.Interfaces.IObject;

    public static partial class TutorialWidgets
    {
        public sealed partial class PDFLink : AbstractLink
        {
            /// <summary>
            /// Holds the normalized name as set through SetResourceName; the binary and XML readers
            /// write it directly.
            /// </summary>
            private string _resourceName;
            private static readonly Func<PDFLink, string> _resourceNameGetter;
            private static readonly Action<PDFLink, string> _resourceNameSetter;
            public static readonly PropertyMetadata ResourceNamePropertyMetadata;
            public static readonly StringPropertyDescriptor<PDFLink> ResourceNamePropertyDescriptor;
            /// <summary>
            /// Per-instance cache of the descriptor list, filled on first read of Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            public sealed override AbstractLinkKind AbstractLinkKind => AbstractLinkKind<Kind>.Instance;
			
            private void SetResourceName(String value, SetReason reason)
            {
                // The incoming value is normalized before comparison, so it is the normalized form
                // that is compared with and stored in the field.
                value = value.FixEmptyStringAndRemoveNewLines();
                // An unchanged value takes no lock, makes no undo record and raises no event.
                if(_resourceName != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The undo record is created before the assignment so it captures the old
                        // value.
                        global::ServiceStudio.Undo.Operations.CreateChangeField<PDFLink, String>(this, _resourceNameGetter, _resourceNameSetter, ResourceNamePropertyDescriptor.PropertyCSharpType);
                        _resourceName = value;
                        OnPropertyUpdate(ResourceNamePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            public String ResourceName
            {
                get => _resourceName;
                
                set
                {
                    SetResourceName(value, SetReason.PropertyChanged);
                }
            }            
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                            
                        // Base descriptors come first, with ResourceName appended last; ToArray
                        // stores a fixed snapshot so base.Properties is not enumerated again on
                        // later reads.
                        properties = base.Properties.Concat(new PropertyDescriptor[]{ResourceNamePropertyDescriptor}).ToArray();
                    }
                    return properties;
                }
            }

            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // ResourceName is matched by its descriptor's name before falling back to the base
                // lookup.
                if (name == ResourceNamePropertyDescriptor.Name)
                {
                    return ResourceNamePropertyDescriptor;
                }

                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                // After base validation, an empty ResourceName is reported as a missing mandatory
                // value.
                ResourceNamePropertyDescriptor.ValidateMandatory(this, addMessage);
            }
            
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Only intermediate objects are reported, and only in the metadata collection;
                // every other type yields nothing and runs the element-selector check once
                // enumerated.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Besides text resources and metadata, a link also owns the base link's Value
                    // collection.
                    yield return TextResourcesCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return AbstractLink.ValueCollectionMetadata;
                }
            }

            static PDFLink()
            {
                // The raw field accessors serve undo, while the descriptor's getter and setter go
                // through the public property, so edits made through the descriptor get
                // normalization, undo and events.
                _resourceNameGetter = obj => obj._resourceName;
                _resourceNameSetter = (obj, val) => obj._resourceName = val;
                ResourceNamePropertyMetadata = new PropertyMetadata("ResourceName", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                Func<PDFLink, string> getter = obj => obj.ResourceName;
                Action<PDFLink, string> setter = (obj, val) => obj.ResourceName = val;
                ResourceNamePropertyDescriptor = new StringPropertyDescriptor<PDFLink>(
                    new PropertyDescriptorInfo(PropertyType.Text, "ResourceName", "Resource Name", null, null, false, false, false, true, true, false, false, (IObject obj) => null, null),
                    o => ResourceNamePropertyMetadata,
                    getter,
                    setter,
                    false);
            }

            /// <summary>
            /// Each typed parent constructor only casts to IParent and forwards, so all of them
            /// share the locked initialization below.
            /// </summary>
            public PDFLink(ScriptNodes.Task parent) : this((IParent<AbstractTopLevelWidget>)parent)
            {
            }

            public PDFLink(IfBranch parent) : this((IParent<AbstractTopLevelWidget>)parent)
            {
            }

            public PDFLink(SubTask parent) : this((IParent<AbstractTopLevelWidget>)parent)
            {
            }

            public PDFLink(ListItem parent) : this((IParent<AbstractTopLevelWidget>)parent)
            {
            }

            public PDFLink(AbstractContainer parent) : this((IParent<AbstractTopLevelWidget>)parent)
            {
            }

            public PDFLink(IParent<AbstractTopLevelWidget> parent) : base(parent)
            {
                // OnAfterInit runs under the write lock, which the finally block releases even on
                // an exception.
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
            /// Key-only constructor: it takes no lock and does not call OnAfterInit.
            /// </summary>
            private PDFLink(ObjectKey key) : base(key)
            {
            }

            [ModelAPIConstructor]
            internal PDFLink(IParent<AbstractTopLevelWidget> parent, ObjectKey key) : base(parent, key)
            {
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
            /// ResourceName is read after the base state, matching the order Serialize writes it.
            /// </summary>
            public PDFLink(IUndoDeserializer reader) : base(reader)
            {
                ((IBinaryDeserializer)reader).Read(out _resourceName);
            }

            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(ResourceNamePropertyMetadata))
                {
                    writer.Write(_resourceName);
                }
            }

            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                // Assigns the field directly from the XML attribute, with no normalization, undo
                // record or update event.
                _resourceName = loader.GetString(ResourceNamePropertyMetadata);
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                // The attribute is written only when the saver says this property should be saved.
                if (saver.ShouldSave(this, (IPropertyMetadata)ResourceNamePropertyMetadata))
                {
                    saver.AddAttribute(ResourceNamePropertyMetadata, _resourceName);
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

            public override string[] CssClasses => EmptyArray<string>.Instance;

            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                // After a merge, an update is raised for ResourceName only if the merge actually
                // set it.
                if (wasSet(ResourceNamePropertyMetadata))
                {
                    OnPropertyUpdate(ResourceNamePropertyMetadata);
                }
            }

            internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                PDFLink foreign = (PDFLink)(Match.ForeignObject);
                // A skipped property is added to skippedProperties for the caller. Otherwise the
                // foreign value goes through SetResourceName, so it is normalized and makes an
                // undo record and an event only when it differs.
                if (Match.SkipProperty(ResourceNamePropertyMetadata))
                {
                    skippedProperties.Add(ResourceNamePropertyMetadata);
                }
                else
                {
                    SetResourceName(foreign.ResourceName, SetReason.Merge);
                }
            }

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new PDFLinkScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new PDFLinkScopeCache(this);
            }
        }
    }
}
