/*
 * Represents a web screen node in the model and moves its own fields between memory, a binary undo
 * stream and XML. The binary path is the reader constructor and Serialize, which must handle the
 * same fields in the same order. The XML path splits the data into attributes, an image element
 * and child collections; the title is either an attribute or a child element, and the load and
 * save methods agree on which. The class also copies properties from a matched foreign screen
 * during merge and raises update events for them. When something changes, it clears the verify
 * caches and hashes of objects that depend on this screen. Editor property descriptors are built
 * once into static lists that every instance shares.
 */
using System;
using BridaNia.FrameworkExtensions;

namespace ServiceStudio.Model
{
    using BridaNia.Model;
    using BridaNia.MetaModel;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Enumerations;
    using ServiceStudio.Serialization;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.Undo;
    using ServiceStudio.Expressions;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.Variables;
    using ServiceStudio.Scope;
    using ServiceStudio.Verify;
    using System.Collections.Generic;
    using ServiceStudio.Merge;
    using System.Linq;
    using ServiceStudio.Hashes;

    public static partial class Nodes
    {
        public sealed partial class WebScreen : AbstractWebInteractiveContentNode,
            BridaNia.Model.IFlowNode,
            BridaNia.Model.IFlowNodeSignature,
            BridaNia.Model.IObjectSignature,
            BridaNia.Model.IObject,
            BridaNia.Model.UI.IUIFlowNode,
            BridaNia.Model.UI.IUIFlowNodeSignature,
            BridaNia.Model.UI.IScreen,
            BridaNia.Model.UI.IScreenSignature,
            BridaNia.Model.IShareable<BridaNia.Model.UI.IScreen, BridaNia.Model.UI.IScreenSignature>,
            BridaNia.Model.IShareable,
            BridaNia.Model.UI.Web.IWebFlowNode,
            BridaNia.Model.UI.Web.IWebFlowNodeSignature,
            BridaNia.Model.UI.Web.IWebScreen,
            BridaNia.Model.UI.Web.IWebScreenSignature,
            BridaNia.Model.IShareable<BridaNia.Model.UI.Web.IWebScreen, BridaNia.Model.UI.Web.IWebScreenSignature>,
            ServiceStudio.Model.Interfaces.IWebScreen,
            ServiceStudio.Model.Interfaces.IWebDestinationWithUrl,
            ServiceStudio.Model.Interfaces.IDestinationWithUrl,
            ServiceStudio.Model.Interfaces.IDestination,
            ServiceStudio.Model.Interfaces.IInputParametersProvider,
            ServiceStudio.Model.Interfaces.IReferedByName,
            ServiceStudio.Model.Interfaces.IObject,
            ServiceStudio.Undo.ITrackableObject,
            ServiceStudio.Serialization.ISSSerializable,
            ServiceStudio.WeakReferences.IObjectWithIdentifier,
            ServiceStudio.Serialization.IXmlSerializable,
            ServiceStudio.Commands.ICommandTarget,
            ServiceStudio.Import.IImportTarget,
            ServiceStudio.CopyPaste.IPasteTarget,
            ServiceStudio.DragDrop.IDropTarget,
            ServiceStudio.DragDrop.IDraggableObject,
            ServiceStudio.PluginAPI.DragDrop.IDraggableType,
            ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
            ServiceStudio.Model.Interfaces.IScreenFlowNode,
            ServiceStudio.Model.Interfaces.IWebDestination,
            ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference,
            ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties,
            ServiceStudio.Model.Interfaces.INode,
            ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement,
            ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement,
            ServiceStudio.Model.Interfaces.IReferenceableElement,
            ServiceStudio.Model.Interfaces.IObjectWithWritableName,
            ServiceStudio.Model.Interfaces.IObjectWithDescription,
            ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget,
            ServiceStudio.Model.Interfaces.IObjectWithChangeTracking,
            ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon,
            ServiceStudio.PluginAPI.Model.UI.IWebScreen,
            ServiceStudio.PluginAPI.Model.UI.IContentNode,
            ServiceStudio.PluginAPI.Model.IModelObjectWithName,
            ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets,
            ServiceStudio.PluginAPI.Model.IObjectWithInputParameters,
            ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.Model.UI.IContentNode>,
            ServiceStudio.PluginAPI.Model.UI.IEventHandlerTarget,
            ServiceStudio.Model.Interfaces.IObjectWithUnusedParametersWarning
        {
            // Built on first read of SpecificPropertyCollection and then reused by every WebScreen
            // instance: descriptors declared by this class itself.
            private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            // Holds only the Name descriptor; PropertyCollection fills it inside its lock and
            // places it ahead of the specific descriptors.
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            // The inherited and specific descriptors merged and reordered once by
            // PropertyCollection; later calls return this same list.
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            // The permission and extended-property collections are set to empty before the
            // initialisation calls run, so those calls find empty collections rather than null.
            // Defaults are applied inside the write lock, and the finally block releases the lock
            // even if InitializeDefaultValues or OnAfterInit throws.
            [ModelAPIConstructorAttribute]
            internal WebScreen(IParent<AbstractNode> parent, ObjectKey key, string name) : base(parent, key, name)
            {
                _permissions = Collections.EmptyCollection<Model.Permission>();
                _screenExtendedProperties = Collections.EmptySequence<Model.ExtendedProperty>();
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Build a new object while deserializing the model (in the Service Studio)
            /// </summary>
            /// <param name="reader"></param>
            public WebScreen(IUndoDeserializer reader) : base(reader)
            {
                // These start out empty and are replaced by the reads further down; if a read
                // yields null, they are reset to empty so the rest of the class can enumerate them
                // without null checks.
                _permissions = Collections.EmptyCollection<Model.Permission>();
                _screenExtendedProperties = Collections.EmptySequence<Model.ExtendedProperty>();
                // The read order must match the write order in Serialize: description, title,
                // image, HTTP security, integrated authentication, cache, frequent-destination
                // flag, public flag, permissions, then extended properties.
                reader.Read(out _description);
                reader.Read(out _title);
                reader.Read(out _image);
                // The two enum fields are read with an explicit type argument so the reader
                // rebuilds the exact enum type that Serialize wrote as a boxed Enum.
                reader.Read<HTTPSecurityWithCertificatesAndInheritance>(out _httpSecurity);
                reader.Read<BooleanWithInheritance>(out _integratedAuthentication);
                reader.Read(out _cache);
                reader.Read(out _isFrequentDestination);
                reader.Read(out _public);
                reader.Read<ISSCollection<Model.Permission>>(out _permissions);
                if (_permissions == null) // Make sure the _permissions collection is set to empty when NULL
                    _permissions = Collections.EmptyCollection<Model.Permission>();
                reader.Read<ISSSequence<ExtendedProperty>>(out _screenExtendedProperties);
                if (_screenExtendedProperties == null) // Make sure the _screenExtendedProperties collection is set to empty when NULL
                {
                    _screenExtendedProperties = Collections.EmptySequence<ExtendedProperty>();
                }
            }

            // Called as the very last step of Serialize, so anything written by
            // ModelExtensions.SerializePermissions comes after every field of this class.
            private void ExtraSerialize(IBinarySerializer writer)
            {
                ModelExtensions.SerializePermissions(this, writer);
            }

            // The base fields are written first, then each field of this screen, each one only if
            // the writer reports that its metadata should be serialized. The enum fields are cast
            // to Enum before writing. The sequence must stay aligned with the reader constructor,
            // which reads the fields back positionally.
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(DescriptionPropertyMetadata))
                    writer.Write(_description);
                if (writer.ShouldSerialize(TitlePropertyMetadata))
                    writer.Write(_title);
                if (writer.ShouldSerialize(ImagePropertyMetadata))
                    writer.Write(_image);
                if (writer.ShouldSerialize(HTTPSecurityPropertyMetadata))
                    writer.Write((Enum)_httpSecurity);
                if (writer.ShouldSerialize(IntegratedAuthenticationPropertyMetadata))
                    writer.Write((Enum)_integratedAuthentication);
                if (writer.ShouldSerialize(CachePropertyMetadata))
                    writer.Write(_cache);
                if (writer.ShouldSerialize(IsFrequentDestinationPropertyMetadata))
                    writer.Write(_isFrequentDestination);
                if (writer.ShouldSerialize(PublicPropertyMetadata))
                    writer.Write(_public);
                if (writer.ShouldSerialize(PermissionsCollectionMetadata))
                    writer.Write<Model.Permission>(Permissions);
                if (writer.ShouldSerialize(ScreenExtendedPropertiesCollectionMetadata))
                    writer.Write(ScreenExtendedProperties);
                ExtraSerialize(writer);
            }
            // Reads only the scalar attributes from XML. The image is read from an element in
            // LoadPropertyElements, and the permissions and extended properties are read as
            // children in InnerLoadChildren.
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                _description = loader.GetString(DescriptionPropertyMetadata);
                _httpSecurity = loader.GetEnum<HTTPSecurityWithCertificatesAndInheritance>(HTTPSecurityPropertyMetadata);
                _integratedAuthentication = loader.GetEnum<BooleanWithInheritance>(IntegratedAuthenticationPropertyMetadata);
                _cache = loader.GetNullableInteger(CachePropertyMetadata);
                _isFrequentDestination = loader.GetBoolean(IsFrequentDestinationPropertyMetadata);
                _public = loader.GetBoolean(PublicPropertyMetadata);

                // The title is taken from the attribute only when the loader does not expect it as
                // an element; otherwise InnerLoadChildren loads it as a child. In the attribute
                // case the string goes through SetTitle, wrapped in ExecuteDuringLoadOrImport,
                // instead of being assigned to _title.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(TitlePropertyMetadata))
                    ExecuteDuringLoadOrImport(() => SetTitle(loader.GetString(TitlePropertyMetadata)));
            }
            // Each attribute is written only when the saver agrees it should be saved for this
            // object.
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                    saver.AddAttribute(DescriptionPropertyMetadata, _description);
                if (saver.ShouldSave(this, HTTPSecurityPropertyMetadata))
                    saver.AddAttribute(HTTPSecurityPropertyMetadata, _httpSecurity);
                if (saver.ShouldSave(this, IntegratedAuthenticationPropertyMetadata))
                    saver.AddAttribute(IntegratedAuthenticationPropertyMetadata, _integratedAuthentication);
                if (saver.ShouldSave(this, CachePropertyMetadata))
                    saver.AddAttribute(CachePropertyMetadata, _cache);
                if (saver.ShouldSave(this, IsFrequentDestinationPropertyMetadata))
                    saver.AddAttribute(IsFrequentDestinationPropertyMetadata, _isFrequentDestination);
                if (saver.ShouldSave(this, PublicPropertyMetadata))
                    saver.AddAttribute(PublicPropertyMetadata, _public);

                // The title becomes an attribute only when it is not saved as an element. This
                // mirrors SaveChildren, which writes it as a child in the opposite case, so the
                // title is never saved both ways.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(TitlePropertyMetadata) && saver.ShouldSave(this, TitlePropertyMetadata))
                    saver.AddAttribute(TitlePropertyMetadata, _title);
            }
            // The image is binary data, so it is carried as an XML element rather than an
            // attribute.
            public override void LoadPropertyElements(IObjectAttributeReader loader)
            {
                base.LoadPropertyElements(loader);
                _image = loader.GetElementBinary(ImagePropertyMetadata);
            }
            // Mirror of LoadPropertyElements: the image element is written only when ShouldSave
            // allows it.
            public override void SavePropertyElements(IXmlSerializer saver)
            {
                base.SavePropertyElements(saver);
                if (saver.ShouldSave(this, ImagePropertyMetadata))
                    saver.AddElement(ImagePropertyMetadata, _image);
            }

            // Loads the child collections after the base children. The title expression is loaded
            // here only in the element case, matching LoadPropertyAttributes. The return value of
            // the cacheable load of extended properties is stored in
            // _screenExtendedPropertiesIsLoaded.
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.LoadExpressionOrSQLExpressionAsElement(TitlePropertyMetadata))
                    loader.LoadChildren(this, TitlePropertyDescriptor.CollectionIndex);
                if (loader.ShouldLoad(PermissionsCollectionMetadata))
                    loader.LoadChildren(this, CollectionIndex.Permissions);
                if (loader.ShouldLoad(ScreenExtendedPropertiesCollectionMetadata))
                    _screenExtendedPropertiesIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.ScreenExtendedProperties);
            }
            // Writes the title child only when it is saved as an element, matching
            // SavePropertyAttributes. Permissions are sorted by Key before saving, so the XML
            // order follows the keys and not the order of the collection in memory. Each
            // collection is passed with its Count.
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.SaveExpressionOrSQLExpressionAsElement(TitlePropertyMetadata) && saver.ShouldSave(this, TitlePropertyMetadata))
                    saver.SaveChild(TitlePropertyMetadata, TitlePropertyDescriptor.CollectionIndex, Title);
                if (saver.ShouldSave(this, PermissionsCollectionMetadata))
                    saver.SaveChildren(this, PermissionsCollectionMetadata, Permissions.OrderBy(o => o.Key), Permissions.Count);
                if (saver.ShouldSave(this, ScreenExtendedPropertiesCollectionMetadata))
                {
                    saver.SaveCacheableChildren(this, ScreenExtendedPropertiesCollectionMetadata, ScreenExtendedProperties, ScreenExtendedProperties.Count);
                }
            }
            #region interface IWebDestination
            // A web screen always reports false here, whether it is referenced directly or
            // indirectly.
            public bool HiddenWhenIndirectlyReferenced => false;
            #endregion

            #region ScreenFlowNode

            // Double dispatch: the visitor receives the concrete WebScreen, so its
            // WebScreen-specific OnEnter and OnExit overloads are selected.
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) => visitor.OnEnter(this);

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) => visitor.OnExit(this);

            #endregion

            // After any collection update, every direct ExtendedProperty child has its verify
            // cache cleared so it is checked again against the changed screen.
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                this.GetDirectChildrenOfType<ExtendedProperty>().Apply(extProp => extProp.InvalidateSelfVerifyCache());
            }

            // Runs after a merge and raises OnPropertyUpdate for each property of this class that
            // wasSet reports as set. The list matches MergeRegularProperties with the title added,
            // because the title is merged separately in MergeExpressionsAndSQLExpressions.
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(DescriptionPropertyMetadata))
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                if (wasSet(TitlePropertyMetadata))
                    OnPropertyUpdate(TitlePropertyMetadata);
                if (wasSet(ImagePropertyMetadata))
                    OnPropertyUpdate(ImagePropertyMetadata);
                if (wasSet(HTTPSecurityPropertyMetadata))
                    OnPropertyUpdate(HTTPSecurityPropertyMetadata);
                if (wasSet(IntegratedAuthenticationPropertyMetadata))
                    OnPropertyUpdate(IntegratedAuthenticationPropertyMetadata);
                if (wasSet(CachePropertyMetadata))
                    OnPropertyUpdate(CachePropertyMetadata);
                if (wasSet(IsFrequentDestinationPropertyMetadata))
                    OnPropertyUpdate(IsFrequentDestinationPropertyMetadata);
                if (wasSet(PublicPropertyMetadata))
                    OnPropertyUpdate(PublicPropertyMetadata);
            }

            // For each scalar property, Match decides whether to skip it. Skipped properties are
            // added to the caller's skippedProperties set. The rest are copied from the foreign
            // screen through the matching setter with SetReason.Merge. The cast requires
            // Match.ForeignObject to be a WebScreen; any other type throws an
            // InvalidCastException.
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                var foreignWebScreenObject = (WebScreen) Match.ForeignObject;
                if (Match.SkipProperty(DescriptionPropertyMetadata))
                    skippedProperties.Add(DescriptionPropertyMetadata);
                else
                    SetDescription(foreignWebScreenObject.Description, SetReason.Merge);

                if (Match.SkipProperty(ImagePropertyMetadata))
                    skippedProperties.Add(ImagePropertyMetadata);
                else
                    SetImage(foreignWebScreenObject.Image, SetReason.Merge);

                if (Match.SkipProperty(HTTPSecurityPropertyMetadata))
                    skippedProperties.Add(HTTPSecurityPropertyMetadata);
                else
                    SetHTTPSecurity(foreignWebScreenObject.HTTPSecurity, SetReason.Merge);


                if (Match.SkipProperty(IntegratedAuthenticationPropertyMetadata))
                    skippedProperties.Add(IntegratedAuthenticationPropertyMetadata);
                else
                    SetIntegratedAuthentication(foreignWebScreenObject.IntegratedAuthentication, SetReason.Merge);


                if (Match.SkipProperty(CachePropertyMetadata))
                    skippedProperties.Add(CachePropertyMetadata);
                else
                    SetCache(foreignWebScreenObject.Cache, SetReason.Merge);


                if (Match.SkipProperty(IsFrequentDestinationPropertyMetadata))
                    skippedProperties.Add(IsFrequentDestinationPropertyMetadata);
                else
                    SetIsFrequentDestination(foreignWebScreenObject.IsFrequentDestination, SetReason.Merge);

                if (Match.SkipProperty(PublicPropertyMetadata))
                    skippedProperties.Add(PublicPropertyMetadata);
                else
                    SetPublic(foreignWebScreenObject.Public, SetReason.Merge);
            }

            // The title is merged as an expression. If it is not skipped, SetExpression copies the
            // foreign title into this screen, using MatchTree.ForeignToLocal to map foreign
            // objects to their local counterparts.
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                var foreignExpressions = (WebScreen) Match.ForeignObject;
                if (Match.SkipProperty(TitlePropertyMetadata, foreignExpressions?.Title))
                    skippedProperties.Add(TitlePropertyMetadata);
                else
                {
                    AbstractExpression.SetExpression(this, TitlePropertyDescriptor, foreignExpressions.Title,
                        obj => MatchTree.ForeignToLocal(obj));

                    // When a title was copied, the local title takes over the foreign title's
                    // Match, and the match's LocalObject is pointed at the new local title, so
                    // later merge steps resolve to this copy.
                    if (foreignExpressions.Title != null)
                    {
                        Title.Match = foreignExpressions.Title.Match;
                        Title.Match.LocalObject = Title;
                    }
                }
            }
            // The title's text resources are visited only when a title exists and the object kind
            // reports translation resources for the Title property.
            internal override void ApplyToTextResources(VisitTextResource action)
            {
                base.ApplyToTextResources(action);

                if (Title != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, nameof(Title), Title))
                    Title.ApplyToTextResources(action);
            }

            // Scope entries and the top-level scope cache use web-screen-specific types, so name
            // lookup inside the screen goes through WebScreenScopeEntry and WebScreenScopeCache.
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) => new WebScreenScopeEntry(parent, context, this);

            protected override ScopeCache CreateTopLevelScopeEntriesCache() => new WebScreenScopeCache(this);

            #region INode
            // The description interface is implemented explicitly; the complete description is
            // just the plain Description, with nothing added.
            PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata => DescriptionPropertyMetadata;
            string IObjectWithDescription.CompleteDescription => Description;
            #endregion

            // When a permission is created or deleted, every ErrorHandler that is the source of a
            // link into this screen has its verify cache cleared. Other update reasons, and
            // updates to other collections, trigger nothing extra here.
            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.OnAfterCollectionUpdate(collection, reason);

                if (collection == PermissionsCollectionMetadata)
                    if (reason == UpdateReason.ChildCreated || reason == UpdateReason.ChildDeleted)
                    {
                        InLinks.Select(link => link.SourceNode).OfType<ErrorHandler>()
                            .Apply(errorHandler => errorHandler.InvalidateSelfVerifyCache());
                    }
            }

            // Built only on the first read and then shared by all instances. The list order sets
            // the order in which descriptors are passed on to PropertyCollection. The Permissions,
            // StyleSheet, JavaScript and ScreenExtendedProperties collections appear as
            // ChildrenWrapperPropertyDescriptor entries keyed by their collection index.
            protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                        specificProperties = new List<PropertyDescriptors.IPropertyDescriptor>
                        {
                            DescriptionPropertyDescriptor,
                            PublicPropertyDescriptor,
                            TitlePropertyDescriptor,
                            ImagePropertyDescriptor,
                            new PropertyDescriptors.ChildrenWrapperPropertyDescriptor
                            (
                                CollectionIndex.Permissions,
                                nameof(Permissions)
                            ),  
                            HTTPSecurityPropertyDescriptor,
                            IntegratedAuthenticationPropertyDescriptor,
                            CachePropertyDescriptor,
                            IsFrequentDestinationPropertyDescriptor,
                            new PropertyDescriptors.ChildrenWrapperPropertyDescriptor
                            (
                                CollectionIndex.StyleSheet,
                                "StyleSheet"
                            ),  
                            new PropertyDescriptors.ChildrenWrapperPropertyDescriptor
                            (
                                CollectionIndex.JavaScript,
                                "JavaScript"
                            ),  
                            new PropertyDescriptors.ChildrenWrapperPropertyDescriptor
                            (
                                CollectionIndex.ScreenExtendedProperties,
                                nameof(ScreenExtendedProperties)
                            )
                        };
                    return specificProperties;
                }
            }

            protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lock on the type object makes the one-time build happen under a single
                    // lock shared by all WebScreen instances. Calls that arrive later get the
                    // cached list.
                    lock (typeof(WebScreen))
                    {
                        if (inheritedProperties == null)
                            inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>
                            {
                                NamePropertyDescriptor,
                            };
                        // Inherited descriptors come first, then the specific ones.
                        // CustomizePropertiesOrder may then rearrange the combined list, and the
                        // result is cached for all later calls.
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

            // When this screen's compilation interface hash is cleared, two kinds of referrers are
            // updated. Custom event handlers whose Handler is this screen are re-verified.
            // Go-to-destination nodes whose destination is this screen get their
            // CompilationInterface hash cleared, so they are rebuilt against the new interface.
            protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
            {
                base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();

                ReferersOfType<CustomEventHandler>()
                    .Where(e => e.Handler == this)
                    .Apply(o => o.InvalidateSelfVerifyCache());

                ReferersOfType<AbstractGoToDestinationNode>()
                    .Where(e => e.GetDestination() == this)
                    .Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
            }

            // Only two properties have dependents here. A change to integrated authentication
            // clears both the Compilation and the Debugger hashes of every WebEntry in the owning
            // eSpace. A change to the frequent-destination flag re-verifies each WebDestination
            // and submit on-click event that targets this screen.
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
                if (metadata == IntegratedAuthenticationPropertyMetadata)
                {
                    OwnerESpace.GetAllChildrenOfType<WebEntry>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
                }
                else if (metadata == IsFrequentDestinationPropertyMetadata)
                {
                    ReferersOfType<WebDestination>()
                        .Where(e => e.Destination == this)
                        .Apply(o => o.InvalidateSelfVerifyCache());

                    ReferersOfType<WebWidgetEvents.AbstractSubmitWidgetOnClickEvent>()
                        .Where(e => e.Destination == this)
                        .Apply(o => o.InvalidateSelfVerifyCache());
                }
            }

            // Checks run only for a public screen, and one message is added for each offending
            // input parameter. For example, a public screen named Orders with inputs Id (integer)
            // and Filter (a record) gets a single InvalidPublic_ScreenInputRecord message with the
            // arguments Orders and Filter. A list input produces
            // InvalidPublic_ScreenInputRecordList instead.
            protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
            {
                base.InnerVerifyNode(addMessage);
                if (Public == true)
                {
                   foreach(var i in InputParameters)
                    {
                            if (i.Type is ListType)
                                addMessage(new VerifyMessage(this, PublicPropertyDescriptor, VerifyMessageId.InvalidPublic_ScreenInputRecordList, new string[] { Name, i.Name }));

                            if (i.Type is AbstractRecord)
                                addMessage(new VerifyMessage(this, PublicPropertyDescriptor, VerifyMessageId.InvalidPublic_ScreenInputRecord, new string[] { Name, i.Name }));
                    }
                }
            }

            // Exposes the nullable cache value and its descriptor through the base class's
            // overrides, so shared cache handling can read and report them.
            public override int? GetCache() => Cache;

            public override PropertyDescriptors.PropertyDescriptor GetCachePropertyDescriptor() => CachePropertyDescriptor;

            // The interface's ExtendedProperties is the ScreenExtendedProperties sequence itself,
            // read-only through this property.
            public ISSSequence<ExtendedProperty> ExtendedProperties { get => ScreenExtendedProperties;}
        }
    }
}
