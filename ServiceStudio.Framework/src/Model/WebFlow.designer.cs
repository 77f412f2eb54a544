namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using BridaNia.RuntimeCommon;
    using BridaNia.Internal.Db;
    using BridaNia.Model;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using BridaNia.ObjectKeys;
    using BridaNia.Model.Implementation;
    using ServiceStudio.Import;
    using BridaNia.MetaModel;
    using BridaNia.MetaModel.Enumerations;
    using ServiceStudio.DragDrop;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.Scope;
    using System.Diagnostics.CodeAnalysis;
    using ServiceStudio.Merge;

    public static partial class NRFlows
    {
        public sealed partial class WebFlow
             : Flows.AbstractScreenFlow, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.UI.IUIFlow, BridaNia.Model.UI.IUIFlowSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.IUIFlow, BridaNia.Model.UI.IUIFlowSignature>, BridaNia.Model.IShareable, BridaNia.Model.UI.Mobile.IMobileFlow, BridaNia.Model.UI.Mobile.IMobileFlowSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.Mobile.IMobileFlow, BridaNia.Model.UI.Mobile.IMobileFlowSignature>, ServiceStudio.Model.Interfaces.IPassiveTopLevelReferenceableElement, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IWebFlow, ServiceStudio.Model.Interfaces.IScreenFlow, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController, ServiceStudio.Model.Interfaces.IObjectWithJsController, ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.PluginAPI.Model.UI.IWebFlow, ServiceStudio.Model.Interfaces.IParent<NRFlows.FlowExceptionHandlingFlow>
        {
            private FlowExceptionHandlingFlow _flowExceptionHandler;
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AbstractNode))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientSideDestination))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientWebBlock))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsProvider))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExceptionHandler))
                {
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return NRFlows.WebFlow.MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithPermissions))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return NRFlows.WebFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return NRFlows.WebFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return NRFlows.WebFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return NRFlows.WebFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlock))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebDestination))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebDestinationWithUrl))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebScreen))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractContentNode))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode))
                {
                    yield return NRFlows.WebFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractSMSContentNode))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebContentNode))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment))
                {
                    yield return NRFlows.WebFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ErrorHandler))
                {
                    yield return NRFlows.WebFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.NRNodes.AbstractContentNode))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.NRNodes.AbstractWebContentNode))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.NRNodes.EmailScreen))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.NRNodes.WebBlock))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.NRNodes.WebExternalSite))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.NRNodes.WebScreen))
                {
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else
                {
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            public NRFlows.FlowExceptionHandlingFlow FlowExceptionHandler
            {
                get 
                {
                    return this._flowExceptionHandler;
                }
                private set
                {
                    if (this._flowExceptionHandler != value)
                    {
                        Undo.Operations.CreateChangeField(this, _flowExceptionHandlerGetter, _flowExceptionHandlerSetter);
                        this._flowExceptionHandler = value;
                    }
                }
            }

            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                get 
                {
                    yield return NRFlows.WebFlow.TextResourcesCollectionMetadata;
                    yield return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                    yield return NRFlows.WebFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.WebFlow.MetadataCollectionMetadata;
                }
            }

            public override System.Boolean AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == (BridaNia.Model.Implementation.CollectionIndex)(System.UInt16)378)
                {
                    return childKind == NRFlows.AbstractClientExceptionHandlingFlowKind<NRFlows.FlowExceptionHandlingFlow.Kind>.Instance && childKind.IsAllowedIn(this);
                }
                else
                {
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }
            protected override global::ServiceStudio.Model.ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, System.Boolean skipUnloadedObjects)
            {
                if (collectionIndex == (BridaNia.Model.Implementation.CollectionIndex)(System.UInt16)378)
                {
                    return Collections.ToSSSequence(_flowExceptionHandler);
                }
                else
                {
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            public override System.Boolean ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                if (collectionIndex == (BridaNia.Model.Implementation.CollectionIndex)(System.UInt16)378)
                {
                    return this.FlowExceptionHandler == null;
                }
                else
                {
                    return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }


            void ServiceStudio.Model.Interfaces.IParent<NRFlows.FlowExceptionHandlingFlow>.AddChild(NRFlows.FlowExceptionHandlingFlow child, System.Boolean isLazyLoading)
            {
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    this.FlowExceptionHandler.MustNotBeSet();
                    this.FlowExceptionHandler = child;
                });
                this.OnAfterChildAdded(child);
                this.OnCollectionUpdate(FlowExceptionHandlerCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void ServiceStudio.Model.Interfaces.IParent<NRFlows.FlowExceptionHandlingFlow>.RemoveChild(NRFlows.FlowExceptionHandlingFlow child)
            {
                const int childIndex = -1;
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    this.FlowExceptionHandler.MustBeSet();
                    this.FlowExceptionHandler = null;
                });
                this.OnCollectionUpdate(FlowExceptionHandlerCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                this.OnAfterChildRemoved(child, childIndex);
            }

            void ServiceStudio.Model.Interfaces.IParent<NRFlows.FlowExceptionHandlingFlow>.OnChildUpdate(NRFlows.FlowExceptionHandlingFlow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                this.OnCollectionUpdate(NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(child);
            }

            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<NRFlows.FlowExceptionHandlingFlow>.GetChildCollectionMetadata(NRFlows.FlowExceptionHandlingFlow child)
            {
                return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
            }

            ServiceStudio.Model.ISSCollection<NRFlows.FlowExceptionHandlingFlow> ServiceStudio.Model.Interfaces.IParent<NRFlows.FlowExceptionHandlingFlow>.GetChildCollection(NRFlows.FlowExceptionHandlingFlow child)
            {
                return Collections.ToSSSequence(this.FlowExceptionHandler);
            }

            
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == NRFlows.AbstractClientExceptionHandlingFlowKind<NRFlows.FlowExceptionHandlingFlow.Kind>.Instance)
                {
                    return NRFlows.WebFlow.FlowExceptionHandlerCollectionMetadata;
                }
                else
                {
                    return base.GetChildCollectionMetadataForKind(kind);
                }
            }



            private static readonly System.Func<NRFlows.WebFlow, ServiceStudio.Model.NewRuntime.AbstractTheme> _themeGetter = obj => obj._theme;
            private static readonly System.Action<NRFlows.WebFlow, ServiceStudio.Model.NewRuntime.AbstractTheme> _themeSetter = (obj, val) => obj._theme = val;
            private static readonly System.Func<NRFlows.WebFlow, ServiceStudio.Model.PreviousValue> _previousThemeValueGetter = obj => obj._previousThemeValue;
            private static readonly System.Action<NRFlows.WebFlow, ServiceStudio.Model.PreviousValue> _previousThemeValueSetter = (obj, val) => obj._previousThemeValue = val;
            private static readonly System.Func<NRFlows.WebFlow, NRFlows.FlowExceptionHandlingFlow> _flowExceptionHandlerGetter = obj => obj._flowExceptionHandler;
            private static readonly System.Action<NRFlows.WebFlow, NRFlows.FlowExceptionHandlingFlow> _flowExceptionHandlerSetter = (obj, val) => obj._flowExceptionHandler = val;
            public static readonly PropertyMetadata ThemePropertyMetadata = new PropertyMetadata(name: "Theme", "Theme", true, defaultValue: String.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
            public static readonly CollectionMetadata FlowExceptionHandlerCollectionMetadata = new CollectionMetadata((BridaNia.Model.Implementation.CollectionIndex)(System.UInt16)378, "ExceptionHandler", true, false, true, true, true, true, false, null, "All", false, typeof(NRFlows.FlowExceptionHandlingFlow.Kind), false, false, false, true, false, false, false, false, false, false);
            public static readonly PropertyMetadata PreviousThemeValuePropertyMetadata = new PropertyMetadata(name: "PreviousThemeValue", "", false, defaultValue: String.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
            public static readonly ServiceStudio.Model.PropertyDescriptors.ThemeNewRuntimePropertyDescriptor<NRFlows.WebFlow>
                ThemePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ThemeNewRuntimePropertyDescriptor<NRFlows.WebFlow>(
                        new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                            BridaNia.MetaModel.Enumerations.PropertyType.ObjectReference
                            , "Theme"
                            , "Theme"
                            , default(string)
                            , default(string)
                            , false
                            , false
                            , false
                            , true
                            , true
                            , true
                            , false // isPrivate
                            , obj => default(ServiceStudio.Model.NewRuntime.AbstractTheme)
                            , default(BridaNia.MetaModel.ModelFeatures.ModelFeature)
                        ),
                        o => NRFlows.WebFlow.ThemePropertyMetadata,
                        obj => obj.Theme,
                        (obj, val) => obj.Theme = val,
                        obj => obj.PreviousThemeValue,
                        (obj, val) => obj.PreviousThemeValue = val
                    );
            public static readonly ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<NRFlows.WebFlow>
                PreviousThemeValuePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<NRFlows.WebFlow>(
                        new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                            BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue
                            , "PreviousThemeValue"
                            , "PreviousThemeValue"
                            , default(string)
                            , default(string)
                            , true
                            , false
                            , false
                            , false
                            , false
                            , false
                            , false // isPrivate
                            , obj => default(ServiceStudio.Model.PreviousValue)
                            , default(BridaNia.MetaModel.ModelFeatures.ModelFeature)
                        ),
                        o => NRFlows.WebFlow.PreviousThemeValuePropertyMetadata,
                        obj => obj.PreviousThemeValue,
                        NRFlows.WebFlow.ThemePropertyDescriptor
                    );

            public WebFlow(ESpace parent, string name)
                : this((ServiceStudio.Model.Interfaces.IParent<NRFlows.WebFlow>)parent, name)
            {
            }
            public WebFlow(ServiceStudio.Model.Interfaces.IParent<NRFlows.WebFlow> parent, string name)
                : base(parent.AsAbstractObject, name)
            {
                this.EnterWriteLock();
                try
                {
                    this.OnAfterInit();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
            private WebFlow(BridaNia.ObjectKeys.ObjectKey key) : base(key) {}
            [ModelAPIConstructor]
            internal WebFlow(ServiceStudio.Model.Interfaces.IParent<NRFlows.WebFlow> parent, BridaNia.ObjectKeys.ObjectKey key, string name)
                : base(parent.AsAbstractObject, key, name) 
            {
                this.EnterWriteLock();
                try
                {
                    this.OnAfterInit();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            
            public WebFlow(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {
                reader.Read<ServiceStudio.Model.NewRuntime.AbstractTheme>(out this._theme);
                reader.Read(out this._previousThemeValue);
                reader.Read(out this._flowExceptionHandler);
            }
            
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(WebFlow.ThemePropertyMetadata))
                {
                    writer.Write(this._theme);
                }
                if (writer.ShouldSerialize(WebFlow.PreviousThemeValuePropertyMetadata))
                {
                    writer.Write(this._previousThemeValue);
                }
                if (writer.ShouldSerialize(WebFlow.FlowExceptionHandlerCollectionMetadata))
                {
                    writer.Write(this.FlowExceptionHandler);
                }
            }
            
            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                this._theme = loader.LoadReference<ServiceStudio.Model.NewRuntime.AbstractTheme>(this, WebFlow.ThemePropertyMetadata);
                this._previousThemeValue = loader.GetPreviousValue(WebFlow.PreviousThemeValuePropertyMetadata);
            }
            
            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, WebFlow.ThemePropertyMetadata))
                {
                    saver.SaveReference(this, WebFlow.ThemePropertyMetadata, WebFlow.PreviousThemeValuePropertyMetadata, this._theme != null ? this._theme : null);
                }
                if (saver.ShouldSave(this, WebFlow.PreviousThemeValuePropertyMetadata) && this._previousThemeValue != null && this._theme == null)
                {
                    saver.AddAttribute(WebFlow.PreviousThemeValuePropertyMetadata, this._previousThemeValue);
                }
            }
            
            protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(WebFlow.FlowExceptionHandlerCollectionMetadata))
                {
                    loader.LoadChildren(this, (BridaNia.Model.Implementation.CollectionIndex)(System.UInt16)378);
                }
            }
            
            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, WebFlow.FlowExceptionHandlerCollectionMetadata))
                {
                    saver.SaveChild(this, WebFlow.FlowExceptionHandlerCollectionMetadata, this.FlowExceptionHandler);
                }
            }
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);
                if (_theme != null && previousObject == _theme)
                {
                    ServiceStudio.Model.NewRuntime.AbstractTheme modelObject = (newObject as ServiceStudio.Model.NewRuntime.AbstractTheme);
                    this.SetTheme(modelObject, ServiceStudio.Model.SetReason.ReferenceReplaced);
                }
            }
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                if (_theme != null && previousObject == _theme)
                {
                    _theme = null;
                }
            }
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (var base_eo in base.ReferedObjects)
                    {
                        yield return base_eo;
                    }
                    if (_theme != null)
                    {
                        yield return _theme;
                    }
                }
            }
            Boolean ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.Rebind(ServiceStudio.Model.Interfaces.IReferedByName renamedObj)
            {
                Boolean bindingIsValid = true;
                String renamedObjNameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                String renamedObjName = renamedObj.AsAbstractObject.Name;
                if (this.PreviousThemeValue != null && renamedObjName.EqualsIgnoreCase(this.PreviousThemeValue.PreviousName))
                {
                    ServiceStudio.Model.NewRuntime.AbstractTheme rebindThemeValue = renamedObj as ServiceStudio.Model.NewRuntime.AbstractTheme;
                    if (rebindThemeValue == null)
                    {
                        bindingIsValid = false;
                    }
                    else
                    {
                        if (renamedObjNameUsedInReference.EqualsIgnoreCase(this.PreviousThemeValue.PreviousNameUsedInReference) && NRFlows.WebFlow.ThemePropertyDescriptor.IsValid(this, renamedObj) && this.IsValidValueForPropertyRebind(NRFlows.WebFlow.ThemePropertyDescriptor, renamedObj))
                        {
                            this.Theme = rebindThemeValue;
                            this.PreviousThemeValue = null;
                        }
                        else
                        {
                            bindingIsValid = false;
                        }
                    }
                }
                return bindingIsValid;
            }
            IEnumerable<String> ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.UnboundReferencesNames
            {
                get
                {
                    if (this.PreviousThemeValue != null)
                    {
                        yield return this.PreviousThemeValue.PreviousName;
                    }
                }
            }

            
                public System.Boolean HiddenWhenIndirectlyReferenced
                {
                    get 
                    {
                        return true;
                    }
                }


            protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, System.Boolean> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                
                if (wasSet(WebFlow.ThemePropertyMetadata))
                {
                    this.OnPropertyUpdate(WebFlow.ThemePropertyMetadata);
                }
                if (wasSet(WebFlow.PreviousThemeValuePropertyMetadata))
                {
                    this.OnPropertyUpdate(WebFlow.PreviousThemeValuePropertyMetadata);
                }
            }

            [SuppressMessage("MaintainabilityRules", "SA1118", Justification = "Generated code - do not change")]
            
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var matchedForeignObject = (WebFlow)(ServiceStudio.Model.Interfaces.IObject)this.Match.ForeignObject;

                if (this.Match.SkipProperty(WebFlow.PreviousThemeValuePropertyMetadata))
                {
                    skippedProperties.Add(WebFlow.PreviousThemeValuePropertyMetadata);
                }
                else
                {
                    this.SetPreviousThemeValue(matchedForeignObject.PreviousThemeValue, ServiceStudio.Model.SetReason.Merge);
                }
                if (this.Match.SkipProperty(WebFlow.ThemePropertyMetadata))
                {
                    skippedProperties.Add(WebFlow.ThemePropertyMetadata);
                }
                else
                {
                    ServiceStudio.Model.NewRuntime.AbstractTheme mergedModelElement = matchedForeignObject.Theme == null ? null
                        : (ServiceStudio.Model.NewRuntime.AbstractTheme)this.MatchTree.ForeignToLocal(matchedForeignObject.Theme);
                    if (mergedModelElement != null && mergedModelElement.IsZombie == true)
                    {
                        mergedModelElement = null;
                    }
            
                    if (mergedModelElement == null && matchedForeignObject.Theme != null)
                    {
                        ServiceStudio.Model.Interfaces.IReferedByName foreignValue = matchedForeignObject.Theme as ServiceStudio.Model.Interfaces.IReferedByName;
                        if (foreignValue != null)
                        {
                            this.PreviousThemeValue = new PreviousValue(this, foreignValue);   
                        }
                    }
                
                this.SetTheme(mergedModelElement, ServiceStudio.Model.SetReason.Merge);
                }
            }

            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
            {
                return new WebFlow.WebFlowScopeEntry(parent, context, this);
            }

            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new WebFlow.WebFlowScopeCache(this);
            }

        }
    }
}
