/*
 * Persists a web block's own properties and child collections, keeps its cached
 * HasScreenDestination value in step with edits, imports and merges, and exposes its placeholders,
 * custom events and parameters through several interfaces. Saving and loading pair up: Serialize
 * feeds binary writers (undo, compilation hashes), while the attribute, element and children
 * methods write and read XML, each guarded by the serializer's ShouldSave or ShouldLoad check per
 * metadata. HasScreenDestination is a cached value guarded by a validity flag: collection updates,
 * imports and merges clear the flag, and RefreshCacheProperties recomputes the value only while
 * the flag is false. Name, image and public changes also update the owner's widget toolbar cache
 * or invalidate the verification caches of referring themes.
 */
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
#region using directives

using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using BridaNia.ObjectKeys;
using ServiceStudio.Import;
using ServiceStudio.Model;
using BridaNia.Model.UI;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.Model.UI.Mobile;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Commands;
using System.Linq;
using ServiceStudio.CopyPaste;
using ServiceStudio.Merge;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Scope;
using ServiceStudio.Presenter;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.Hashes;
using BridaNia.Model;
using IObject = ServiceStudio.Model.Interfaces.IObject;

#endregion

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        public sealed partial class WebBlock : AbstractWebInteractiveContentNode, IWebBlock, global::ServiceStudio.PluginAPI.Model.IObjectWithInputParameters, IClientWebBlock, ITopLevelReferenceableElement, IUserVisibleReferenceableElement, INodeWithFlowInNameUsedInReference, IDraggableModelObject<IContentNode>,  IClientPlaceholdersProvider, ICustomEventsProvider, IObjectWithUnusedParametersWarning, IArgumentParametersProvider<IClientPlaceholderWidget>, IArgumentParametersProvider<ICustomEvent>
        {
            /// <summary>
            /// Lazily filled from AllScreenDestinations on the first read of WebBlocksWithLinks and
            /// reused on later reads; assigning null through the private setter makes the next read
            /// compute it again.
            /// </summary>
            private IEnumerable<AbstractObject> webBlocksWithLinks;
            /// <summary>
            /// Static, so one list is built on first use and shared by every WebBlock instance.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Inherited Name descriptor followed by the specific descriptors, built once under a
            /// lock in PropertyCollection and then reused.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            #region Serialization

            /// <summary>
            /// Writes the base state first, then each own property only when the writer asks for
            /// that metadata, so readers must consume values in this same order.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(DescriptionPropertyMetadata))
                {
                    writer.Write(_description);
                }

                if (writer.ShouldSerialize(ImagePropertyMetadata))
                {
                    writer.Write(_image);
                }

                if (writer.ShouldSerialize(HasScreenDestinationPropertyMetadata))
                {
                    writer.Write(_hasScreenDestination);

                    // The validity flag is written only for undo snapshots, so undoing an edit
                    // restores whether the cached value still needs recalculating; saved files and
                    // hashes carry just the value.
                    if (writer.ForUndo)
                    {
                        writer.Write(_hasScreenDestinationValueIsValid);
                    }
                }

                if (writer.ShouldSerialize(PublicPropertyMetadata))
                {
                    writer.Write(_public);
                }

                if (writer.ShouldSerialize(JavaScriptCollectionMetadata))
                {
                    writer.Write(JavaScript);
                }

                if (writer.ShouldSerialize(OnRenderJavascriptCollectionMetadata))
                {
                    writer.Write(OnRenderJavascript);
                }

                if (writer.ShouldSerialize(OnParametersChangedCollectionMetadata))
                {
                    writer.Write(OnParametersChanged);
                }

                if (writer.ShouldSerialize(CustomEventsCollectionMetadata))
                {
                    writer.Write(CustomEvents);
                }

                // Only compilation-hash writes include the parent's name, so renaming the parent
                // changes this block's compilation hash even though nothing else here changed.
                if (writer.ForCompilationHash)
                {
                    writer.Write(GetParent().Name);
                }
            }

            /// <summary>
            /// The validity flag is not stored directly; it is the inverse of the skipped marker,
            /// so a file where HasScreenDestination was skipped loads with the value marked
            /// invalid.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                _description = loader.GetString(DescriptionPropertyMetadata);
                _hasScreenDestination = loader.GetBoolean(HasScreenDestinationPropertyMetadata);
                // Example: a saved attribute of skipped = true gives a flag of false, which makes
                // RefreshCacheProperties compute the value instead of trusting the loaded default.
                _hasScreenDestinationValueIsValid = !loader.GetBoolean(HasScreenDestinationWasSkippedPropertyMetadata);
                _public = loader.GetBoolean(PublicPropertyMetadata);
            }

            /// <summary>
            /// Attributes are written in the same conditional style as Serialize; the
            /// HasScreenDestination pair below is exclusive, so exactly one of the two attributes
            /// is written.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                {
                    saver.AddAttribute(DescriptionPropertyMetadata, _description);
                }

                // INVARIANT: HasScreenDestinationWasSkippedPropertyMetadata saved => HasScreenDestinationPropertyMetadata not saved
                if (saver.ShouldSave(this, HasScreenDestinationPropertyMetadata))
                {
                    saver.AddAttribute(HasScreenDestinationPropertyMetadata, _hasScreenDestination);
                }
                else
                {
                    // Written in place of the value so that LoadPropertyAttributes can tell a
                    // missing value from a saved false and mark the cache invalid.
                    saver.AddAttribute(HasScreenDestinationWasSkippedPropertyMetadata, true);
                }

                if (saver.ShouldSave(this, PublicPropertyMetadata))
                {
                    saver.AddAttribute(PublicPropertyMetadata, _public);
                }
            }

            /// <summary>
            /// The image is read as a binary element rather than an attribute, matching
            /// SavePropertyElements.
            /// </summary>
            public override void LoadPropertyElements(IObjectAttributeReader loader)
            {
                base.LoadPropertyElements(loader);
                _image = loader.GetElementBinary(ImagePropertyMetadata);
            }

            public override void SavePropertyElements(IXmlSerializer saver)
            {
                base.SavePropertyElements(saver);

                if (saver.ShouldSave(this, ImagePropertyMetadata))
                {
                    saver.AddElement(ImagePropertyMetadata, _image);
                }
            }

            /// <summary>
            /// Each of the four collections is loaded only if the loader allows it, reading
            /// children into the slot given by the collection's index.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                if (loader.ShouldLoad(JavaScriptCollectionMetadata))
                {
                    loader.LoadChildren(this, JavaScriptCollectionMetadata.Index);
                }

                if (loader.ShouldLoad(OnRenderJavascriptCollectionMetadata))
                {
                    loader.LoadChildren(this, OnRenderJavascriptCollectionMetadata.Index);
                }

                if (loader.ShouldLoad(OnParametersChangedCollectionMetadata))
                {
                    loader.LoadChildren(this, OnParametersChangedCollectionMetadata.Index);
                }

                if (loader.ShouldLoad(CustomEventsCollectionMetadata))
                {
                    loader.LoadChildren(this, CustomEventsCollectionMetadata.Index);
                }
            }

            /// <summary>
            /// Saves the same four collections that InnerLoadChildren reads; the first three are
            /// saved as single children and the custom events as a list.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                if (saver.ShouldSave(this, JavaScriptCollectionMetadata))
                {
                    saver.SaveChild(this, JavaScriptCollectionMetadata, JavaScript);
                }

                if (saver.ShouldSave(this, OnRenderJavascriptCollectionMetadata))
                {
                    saver.SaveChild(this, OnRenderJavascriptCollectionMetadata, OnRenderJavascript);
                }

                if (saver.ShouldSave(this, OnParametersChangedCollectionMetadata))
                {
                    saver.SaveChild(this, OnParametersChangedCollectionMetadata, OnParametersChanged);
                }

                if (saver.ShouldSave(this, CustomEventsCollectionMetadata))
                {
                    // Custom events are sorted by Key before saving, so the file order does not
                    // depend on the in-memory order of the collection; the count is passed
                    // alongside the sorted sequence.
                    saver.SaveChildren(this, CustomEventsCollectionMetadata, CustomEvents.OrderBy(o => o.Key), CustomEvents.Count);
                }
            }
            #endregion

            /// <summary>
            /// Explicit implementation that exposes the custom events as the parameter list for the
            /// custom-event argument provider.
            /// </summary>
            IEnumerable<ICustomEvent> IArgumentParametersProvider<ICustomEvent>.Parameters
            {
                get
                {
                    return CustomEvents.Cast<ICustomEvent>();
                }
            }

            /// <summary>
            /// Always true for web blocks; there is no per-instance setting.
            /// </summary>
            public bool HiddenWhenIndirectlyReferenced
            {
                get { return true; }
            }

            /// <summary>
            /// Double dispatch: passing this as a WebBlock makes the visitor run its
            /// WebBlock-specific OnEnter overload.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Counterpart of CallOnEnterOfVisitor, choosing the WebBlock-specific OnExit overload.
            /// </summary>
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// After a merge, raises the update event for each of this class's four own properties
            /// that the merge actually set, after the base class has done the same for inherited
            /// ones.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                // The properties that must be referenced here are the ones from Matches CallEventsOnPropertyUpdates (the forall)
                if (wasSet(DescriptionPropertyMetadata))
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                if (wasSet(ImagePropertyMetadata))
                    OnPropertyUpdate(ImagePropertyMetadata);
                if (wasSet(HasScreenDestinationPropertyMetadata))
                    OnPropertyUpdate(HasScreenDestinationPropertyMetadata);
                if (wasSet(PublicPropertyMetadata))
                    OnPropertyUpdate(PublicPropertyMetadata);
            }

            /// <summary>
            /// Merges the four own properties from the matched foreign block: each one is either
            /// recorded in skippedProperties or copied through its setter with SetReason.Merge.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // The cast throws InvalidCastException if the match's foreign object is not a
                // WebBlock.
                var foreignWebBlock = (WebBlock)Match.ForeignObject;

                if (Match.SkipProperty(DescriptionPropertyMetadata))
                {
                    skippedProperties.Add(DescriptionPropertyMetadata);
                }
                else
                {
                    SetDescription(foreignWebBlock.Description, SetReason.Merge);
                }

                if (Match.SkipProperty(ImagePropertyMetadata))
                {
                    skippedProperties.Add(ImagePropertyMetadata);
                }
                else
                {
                    SetImage(foreignWebBlock.Image, SetReason.Merge);
                }

                if (Match.SkipProperty(HasScreenDestinationPropertyMetadata))
                {
                    skippedProperties.Add(HasScreenDestinationPropertyMetadata);
                }
                else
                {
                    SetHasScreenDestination(foreignWebBlock.HasScreenDestination, SetReason.Merge);
                }

                if (Match.SkipProperty(PublicPropertyMetadata))
                {
                    skippedProperties.Add(PublicPropertyMetadata);
                }
                else
                {
                    SetPublic(foreignWebBlock.Public, SetReason.Merge);
                }
            }

            /// <summary>
            /// Scope lookups for this block use a WebBlock-specific entry that carries the parent
            /// entry and the context object.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new WebBlockScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new WebBlockScopeCache(this);
            }

            /// <summary>
            /// Guards the cached HasScreenDestination value; false means it must be recomputed
            /// before use.
            /// </summary>
            private bool HasScreenDestinationValueIsValid
            {
                get
                {
                    return _hasScreenDestinationValueIsValid;
                }
                set
                {
                    // The owning eSpace is notified on every assignment of false, even when the
                    // flag was already false.
                    if (!value)
                    {
                        OwnerESpace.OnCachePropertyInvalidation(this);
                    }

                    // The undo operation is created before the field is written, while the getter
                    // still returns the old value; assigning the same value records nothing.
                    if (value != _hasScreenDestinationValueIsValid)
                    {
                        Operations.CreateChangeField(this, _hasScreenDestinationValueIsValidGetter, _hasScreenDestinationValueIsValidSetter, typeof(bool));
                        _hasScreenDestinationValueIsValid = value;
                    }
                }
            }

            /// <summary>
            /// Marks the cached value stale without recalculating it; recalculation happens later
            /// in RefreshCacheProperties.
            /// </summary>
            internal void InvalidateHasScreenDestination()
            {
                HasScreenDestinationValueIsValid = false;
                // No need to do anything more than invalidating the value, it will auto recalculate to then when asked to.
            }

            /// <summary>
            /// Adds this class's single cached value to the base invalidation, so a full
            /// invalidation also clears HasScreenDestination.
            /// </summary>
            internal override void InvalidateAllCacheProperties()
            {
                base.InvalidateAllCacheProperties();

                InvalidateHasScreenDestination();
            }

            /// <summary>
            /// True if the base has stale caches or the HasScreenDestination value is stale,
            /// letting callers decide whether RefreshCacheProperties has work to do.
            /// </summary>
            internal override bool HasInvalidCacheProperties
            {
                get
                {
                    return base.HasInvalidCacheProperties || !HasScreenDestinationValueIsValid;
                }
            }

            /// <summary>
            /// Recomputes HasScreenDestination only when it is marked invalid, so repeated
            /// refreshes do nothing until the next invalidation.
            /// </summary>
            internal override void RefreshCacheProperties()
            {
                base.RefreshCacheProperties();

                if (!HasScreenDestinationValueIsValid)
                {
                    // The flag is set to valid before the new value is assigned, so it already
                    // reads valid when the HasScreenDestination setter runs.
                    HasScreenDestinationValueIsValid = true;
                    HasScreenDestination = CalculateHasScreenDestination();
                }
            }

            /// <summary>
            /// After loading, the cached value is marked valid directly on the field, bypassing the
            /// property setter, so no undo operation and no eSpace notification are produced.
            /// </summary>
            internal override void OnAfterLoad()
            {
                base.OnAfterLoad();

                _hasScreenDestinationValueIsValid = true;
            }

            /// <summary>
            /// For imported or merged objects, clears the caches and makes sure the script and
            /// event children exist before the base refresh runs.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    InvalidateAllCacheProperties();
                }
                
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // JavaScript is created only when the owner's RuntimeKind shares a flag with
                    // the Reactive, Mobile and None mask; otherwise it may stay null, which
                    // CleanRenderJavascriptProperties allows for.
                    if (JavaScript == null && ((OwnerESpace.RuntimeKind & (BridaNia.MetaModel.Enumerations.RuntimeKind.Reactive | BridaNia.MetaModel.Enumerations.RuntimeKind.Mobile | BridaNia.MetaModel.Enumerations.RuntimeKind.None)) != BridaNia.MetaModel.Enumerations.RuntimeKind.None))
                    {
                        // The new object is not kept in a variable; it is given this block as its
                        // owner.
                        new ServiceStudio.Model.JavaScript(this);
                    }
                    
                    // Unlike JavaScript, the render script and the parameters-changed event are
                    // created whenever missing, whatever the runtime kind.
                    if (OnRenderJavascript == null)
                    {
                        new ServiceStudio.Model.RichJavaScript(this);
                    }
                    
                    if (OnParametersChanged == null)
                    {
                        new ServiceStudio.Model.NREvents.OnParametersChanged(this);
                    }
                }

                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            }

            /// <summary>
            /// Explicit mappings so that code working through IObjectWithDescription reads the same
            /// description metadata and text as this class.
            /// </summary>
            PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
            {
                get
                {
                    return DescriptionPropertyMetadata;
                }
            }

            string IObjectWithDescription.CompleteDescription
            {
                get
                {
                    return Description;
                }
            }

            /// <summary>
            /// Lists the descriptors for this class's own properties and its event, style, script
            /// and custom event collections; PropertyCollection adds Name in front of them.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Built on the first read and then returned unchanged for all instances.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            DescriptionPropertyDescriptor,
                            PublicPropertyDescriptor,
                            ImagePropertyDescriptor,
                            HasScreenDestinationPropertyDescriptor,

                            new ChildrenWrapperPropertyDescriptor(
                                OnInitializeCollectionMetadata.Index,
                                "OnInitialize"),
                            new ChildrenWrapperPropertyDescriptor(
                                OnReadyCollectionMetadata.Index,
                                "OnReady"),
                            new ChildrenWrapperPropertyDescriptor(
                                        OnRenderCollectionMetadata.Index,
                                        "OnRender"),
                            new ChildrenWrapperPropertyDescriptor(
                                OnParametersChangedCollectionMetadata.Index,
                                "OnParametersChanged"),
                            new ChildrenWrapperPropertyDescriptor(
                                OnDestroyCollectionMetadata.Index,
                                "OnDestroy"),
                            new ChildrenWrapperPropertyDescriptor(
                                StyleSheetCollectionMetadata.Index,
                                "StyleSheet"),
                            new ChildrenWrapperPropertyDescriptor(
                                ScriptDependenciesCollectionMetadata.Index,
                                "ScriptDependencies"),
                            new ChildrenWrapperPropertyDescriptor(
                                JavaScriptCollectionMetadata.Index,
                                "JavaScript"),
                            new ChildrenWrapperPropertyDescriptor(
                                OnRenderJavascriptCollectionMetadata.Index,
                                "OnRenderJavascript"),
                            new ChildrenWrapperPropertyDescriptor(
                                CustomEventsCollectionMetadata.Index,
                                "CustomEvents"),
                        };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Builds the full descriptor list once under a lock on the WebBlock type, then returns
            /// the same list for every later call.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(WebBlock))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>
                            {
                                NamePropertyDescriptor,
                            };
                        }

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            // Order before customizing is Name, then the specific descriptors in
                            // their declared order; CustomizePropertiesOrder may then rearrange
                            // the combined list.
                            propertyCollection.AddRange(SpecificPropertyCollection);

                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Besides the base invalidation, a rename forces the compilation-interface hashes of
            /// direct child action signatures to be recomputed.
            /// </summary>
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

                if (metadata == NamePropertyMetadata)
                {
                    // If the name of some widget that has this one as parameter is changed, its parameters hash most change
                    this.GetDirectChildrenOfType<AbstractActionSignature>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
                }
            }

            /// <summary>
            /// When a referer is added or removed, this block's own verification result is dropped
            /// so it is checked again.
            /// </summary>
            protected override void InvalidateDependentsOnRefererAddedOrRemoved()
            {
                base.InvalidateDependentsOnRefererAddedOrRemoved();

                InvalidateSelfVerifyCache();
            }

            /// <summary>
            /// Before deletion, the block is removed from the owning eSpace's widgets toolbar so
            /// the toolbar does not keep an entry for it.
            /// </summary>
            protected override void OnBeforeDelete()
            {
                base.OnBeforeDelete();
                ESpace owner = OwnerESpace;
                owner.WidgetsToolbarCache.RemoveObjectFromToolbar(this);
            }

            #region DragDrop related properties

            /// <summary>
            /// Cached list of screen destinations used by drag and drop; it is not refreshed by
            /// anything in this class other than the private setter.
            /// </summary>
            public IEnumerable<AbstractObject> WebBlocksWithLinks
            {
                get
                {
                    if (webBlocksWithLinks == null)
                    {
                        webBlocksWithLinks = AllScreenDestinations();
                    }

                    return webBlocksWithLinks;
                }

                private set
                {
                    webBlocksWithLinks = value;
                }
            }

            /// <summary>
            /// Delegates to the shared extension that keeps provider arguments in step with this
            /// block's placeholder widgets.
            /// </summary>
            public void SynchronizePlaceholderProviderArguments()
            {
                this.SynchronizeProviderArguments<IClientPlaceholderWidget>();
            }

            /// <summary>
            /// After the base import fix, both render script values are cleared, so imported blocks
            /// start with empty render JavaScript.
            /// </summary>
            internal override void FixOnImport(Importer importer, IImportTarget target)
            {
                base.FixOnImport(importer, target);

                CleanRenderJavascriptProperties();
            }

            /// <summary>
            /// Runs after the base refresh: an imported block whose image was set is added to the
            /// toolbar if it qualifies, and any change to Public makes referring themes re-verify.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);
                // All three conditions must hold; an image set by a merge, or on an object not
                // valid for the toolbar, leaves the toolbar untouched here.
                if (wasSet(ImagePropertyMetadata) && ((IObject)this).IsValidForToolbar() && reason == RefreshReason.ImportedObject)
                {
                    OwnerESpace.WidgetsToolbarCache.AddOrUpdateObjectToToolbar(this);
                }

                if (wasSet(PublicPropertyMetadata))
                {
                    this.ReferersOfType<Theme>().Apply(t => t.InvalidateSelfVerifyCache());
                }
            }

            /// <summary>
            /// Keeps the toolbar in step with name and image edits and drops the cached icon after
            /// an image edit.
            /// </summary>
            protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
            {
                base.InnerOnPropertyUpdate(metadata);

                if (metadata == NamePropertyMetadata || metadata == ImagePropertyMetadata)
                {
                    ESpace eSpace = OwnerESpace;

                    // The same check either adds or updates the toolbar entry, or removes it, so a
                    // block that stops qualifying disappears from the toolbar.
                    if (((IObject)this).IsValidForToolbar())
                    {
                        eSpace.WidgetsToolbarCache.AddOrUpdateObjectToToolbar(this);
                    }
                    else
                    {
                        eSpace.WidgetsToolbarCache.RemoveObjectFromToolbar(this);
                    }
                }

                if (metadata == ImagePropertyMetadata)
                {
                    // Resetting the cached field makes the Icon getter, which passes this field by
                    // reference to GetEffectiveIcon, work out the icon again.
                    icon = Icon.Empty;
                }
            }

            internal void CleanRenderJavascriptProperties()
            {
                // Both values are cleared together. JavaScript may be null even when
                // OnRenderJavascript is not; InnerRefreshState may skip creating it for some runtime
                // kinds.
                if (OnRenderJavascript != null)
                {
                    OnRenderJavascript.SetValue(null);
                    // JavaScript is cleared only inside this branch, so when OnRenderJavascript is
                    // null neither value is touched.
                    if (JavaScript != null)
                    {
                        JavaScript.Value = null;
                    }
                }
            }

            /// <summary>
            /// Exposes the placeholders as the parameter list for the placeholder argument
            /// provider; the cast fails if a placeholder does not implement
            /// IClientPlaceholderWidget.
            /// </summary>
            IEnumerable<IClientPlaceholderWidget> IArgumentParametersProvider<IClientPlaceholderWidget>.Parameters
            {
                get
                {
                    return Placeholders.Cast<IClientPlaceholderWidget>();
                }
            }

            /// <summary>
            /// With no context the block stays in scope; otherwise it is excluded unless the
            /// context object sits inside this block.
            /// </summary>
            public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                if (context == null)
                {
                    return false;
                }

                return !context.IsChildOf(this);
            }

            /// <summary>
            /// Reacts to collection edits: input parameter changes reset the render script's scope
            /// caches, and data set or data action changes make referring block instances
            /// re-verify.
            /// </summary>
            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.OnAfterCollectionUpdate(collection, reason);

                if (collection == InputParametersCollectionMetadata)
                {
                    if (OnRenderJavascript != null)
                    {
                        OnRenderJavascript.InvalidateTopLevelScopeEntriesCaches();
                    }
                }

                if (collection == ScreenDataSetsCollectionMetadata || collection == DataActionsCollectionMetadata)
                {
                    Referers.OfType<NRWebWidgets.WebBlockInstance>().Apply(w => w.InvalidateSelfVerifyCache());
                }

                // Runs after every collection update, whatever the collection, so any structural
                // edit marks HasScreenDestination as stale.
                RecursivelyInvalidateHasScreenDestination();
            }

            /// <summary>
            /// Increases the preview generation of this widget and all its referers WebBlockInstances
            /// so that they are reloaded in previews as expected.
            /// </summary>
            public override bool InnerIncreasePreviewGeneration(ContentObjectChangeType changeType)
            {
                // Propagation to instances happens only when the base actually increased this
                // block's generation, and the return value mirrors that result.
                bool generationIncreased = base.InnerIncreasePreviewGeneration(changeType);

                if (generationIncreased)
                {
                    // Update the generations of other widgets in the ESpace.
                    // WebBlockInstanceWidgets are the only specific widgets that use a WebBlock's preview.
                    this.ReferersOfType<IWebBlockInstanceWidget>().Apply(
                        webBlockInstance =>
                        {
                            webBlockInstance.InnerIncreasePreviewGeneration(changeType);
                        }
                    );

                    return true;
                }

                return false;
            }

            #endregion

            /// <summary>
            /// Uses the icon field cached in this class, which InnerOnPropertyUpdate resets to
            /// Icon.Empty when the image changes, and falls back on the base icon.
            /// </summary>
            public override Icon Icon
            {
                get
                {
                    return this.GetEffectiveIcon(base.Icon, ref icon);
                }
            }

            #region IWebBlock

            /// <summary>
            /// Input parameters are exposed as the block's parameters; the cast fails if one does
            /// not implement IInputOrReferenceParameter.
            /// </summary>
            IEnumerable<IInputOrReferenceParameter> IWebBlock.Parameters
            {
                get
                {
                    return InputParameters.Cast<IInputOrReferenceParameter>();
                }
            }

            /// <summary>
            /// True when the block has at least one data set or data action; an empty block reports
            /// false.
            /// </summary>
            bool IClientWebBlock.HasScreenData
            {
                get
                {
                    return DataSets.Any()
                        || DataActions.Any();
                }
            }

            #endregion

            #region IClientPlaceholdersProvider

            /// <summary>
            /// Searches only the Widgets collection for placeholder widgets; the result is
            /// evaluated anew on each enumeration.
            /// </summary>
            public IEnumerable<IPlaceholderWidget> Placeholders
            {
                get
                {
                    return this.GetAllChildrenOfType<IPlaceholderWidget>(WidgetsCollectionMetadata);
                }
            }

            /// <summary>
            /// Placeholders appear only in the root view, where the folder name is empty; every
            /// named folder yields an empty sequence.
            /// </summary>
            public override IEnumerable<AbstractObject> CustomViewChildren(bool groupByOwner, string folderName, MergeContext context)
            {
                  if (StringUtils.IsEmpty(folderName))
                  {
                       return Placeholders.Cast<AbstractObject>();
                  }
                  return Enumerable.Empty<AbstractObject>();
            }

            /// <summary>
            /// Global-key lookups in the Widgets collection see only placeholders, while every
            /// other collection index is left to the base class.
            /// </summary>
            public override IEnumerable<AbstractObject> GetChildCollectionForGlobalKey(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Widgets:
                        return Placeholders.Cast<AbstractObject>();
                    default:
                        return base.GetChildCollectionForGlobalKey(collectionIndex);
                }
            }

            #endregion

            #region ICustomEventsProvider

            /// <summary>
            /// Explicit implementation that exposes the custom events collection through the
            /// provider interface as ICustomEvent items.
            /// </summary>
            IEnumerable<ICustomEvent> ICustomEventsProvider.CustomEvents
            {
                get { return CustomEvents.Cast<ICustomEvent>(); }
            }

            #endregion

            /// <summary>
            /// Web blocks never allow links, whatever their content.
            /// </summary>
            public override bool AllowsLinks
            {
                get
                {
                    return false;
                }
            }
        }
    }
}
