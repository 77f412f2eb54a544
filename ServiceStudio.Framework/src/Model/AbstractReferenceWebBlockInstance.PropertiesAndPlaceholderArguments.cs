/*
 * Merges, refreshes and exposes the properties of a web block instance that points at a source web
 * block. These properties are the source reference, a by-name previous value kept when that source
 * cannot be resolved, the design mode, and the child Arguments and PlaceholderArguments
 * collections. During a merge, MergeRegularProperties copies each property from the matched
 * foreign widget, unless the match skips it; a skipped property's metadata goes into the caller's
 * skipped set instead. After an import or merge, InnerRefreshState tries to turn the stored
 * previous value back into a live source block. When that fails, it registers a named reference
 * with the owning eSpace. The property-descriptor lists are built lazily into static fields that
 * every instance of the class shares.
 */
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {

        public abstract partial class AbstractReferenceWebBlockInstance
        {
            /// <summary>
            /// Shared by all instances and filled on the first read of SpecificPropertyCollection;
            /// it holds the child-collection descriptors for Arguments and PlaceholderArguments.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Built once inside the lock in PropertyCollection and left empty, so the combined
            /// list holds just the specific descriptors after CustomizePropertiesOrder runs.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// The cached result of PropertyCollection, combining inheritedProperties and
            /// SpecificPropertyCollection; once set, it is returned unchanged for every instance.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Runs with Match already pairing this widget with a foreign counterpart. Three
            /// properties are handled in this order: previous value, source block, design mode.
            /// Each is either added to skippedProperties or overwritten from the foreign widget
            /// with SetReason.Merge.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // The cast requires the matched foreign object to be an
                // AbstractReferenceWebBlockInstance; any other type throws InvalidCastException.
                var foreignWidget = (AbstractReferenceWebBlockInstance) Match.ForeignObject;

                if (Match.SkipProperty(PreviousSourceWebBlockValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousSourceWebBlockValuePropertyMetadata);
                }
                else
                {
                    // The foreign previous value is copied first, because the source-block branch
                    // below may replace it with a fresh by-name value.
                    SetPreviousSourceWebBlockValue(foreignWidget.PreviousSourceWebBlockValue, SetReason.Merge);
                }

                if (Match.SkipProperty(SourceWebBlockPropertyMetadata))
                {
                    skippedProperties.Add(SourceWebBlockPropertyMetadata);
                }
                else
                {
                    IServerWebBlock foreignSourceWebBlock = foreignWidget.SourceWebBlock;
                    // Maps the foreign source block to its local counterpart through the match
                    // tree; a null foreign block gives null without any lookup.
                    IServerWebBlock localSourceWebBlock = foreignSourceWebBlock == null ? null : (IServerWebBlock) MatchTree.ForeignToLocal(foreignSourceWebBlock.AsAbstractObject);
                    if (localSourceWebBlock != null && localSourceWebBlock.AsAbstractObject.IsZombie)
                    {
                        //At this point, if localSourceWebBlock is Zombie, it means that it can be already merged.
                        //Here we put it to null, to proceed with the merge of the widget on the else below.
                        localSourceWebBlock = null;
                    }
                    // Here the foreign widget had a source but no usable local block exists. The
                    // reference is then kept by name, and that overrides the previous value copied
                    // above; InnerRefreshState later tries to resolve it after a merge.
                    if (localSourceWebBlock == null && foreignSourceWebBlock != null)
                    {
                        // I want to keep a reference by name to the original widget
                        IReferedByName referedByName = foreignSourceWebBlock;
                        PreviousSourceWebBlockValue = new PreviousValue(this, referedByName);
                    }
                    // A null local block clears the live reference, leaving the by-name previous
                    // value as the only record of the source.
                    SetSourceWebBlock(localSourceWebBlock, SetReason.Merge);
                }
                if (Match.SkipProperty(DesignModePropertyMetadata))
                {
                    skippedProperties.Add(DesignModePropertyMetadata);
                }
                else
                {
                    SetDesignMode(foreignWidget.DesignMode, SetReason.Merge);
                }
            }

            /// <summary>
            /// The wasSet callback reports which properties changed in the batch being refreshed;
            /// the base refresh runs before any of the steps below.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<String, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // A changed source block or design mode changes what this instance previews, so
                // the preview generation of the instance and of its referers is bumped.
                if (wasSet(SourceWebBlockPropertyMetadata) || wasSet(DesignModePropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }

                if (wasSet(SourceWebBlockPropertyMetadata))
                {
                    // A new source block can define different placeholders, so the placeholder
                    // arguments are synchronised with it.
                    this.SynchronizeArguments<IServerPlaceholderWidget>();
                }

                // Only import and merge leave a pending previous value to resolve, and a zombie
                // instance is never resolved.
                if((reason == RefreshReason.ImportedObject) || (reason == RefreshReason.MergedObject))
                {
                    if (PreviousSourceWebBlockValue != null && !IsZombie)
                    {
                        if (SourceWebBlock != null)
                        {
                            // A current source that the descriptor accepts as valid wins, and the
                            // stored name is dropped.
                            if (SourceWebBlockPropertyDescriptor.IsValid(this, SourceWebBlock))
                            {
                                PreviousSourceWebBlockValue = null;
                            }
                            else
                            {
                                // Otherwise the source is looked up from the stored name. On
                                // failure the name is registered with the owning eSpace as a named
                                // reference and kept; on success it is cleared.
                                SourceWebBlock = SourceWebBlockPropertyDescriptor.GetValueByPreviousValue(this, PreviousSourceWebBlockValue);

                                if (SourceWebBlock == null)
                                {
                                    OwnerESpace.RegisterNamedReference(this, PreviousSourceWebBlockValue);
                                }
                                else
                                {
                                    PreviousSourceWebBlockValue = null;
                                }
                            }
                        }
                        else
                        {
                            // Same resolution as above, for an instance with no current source at
                            // all.
                            SourceWebBlock = SourceWebBlockPropertyDescriptor.GetValueByPreviousValue(this, PreviousSourceWebBlockValue);

                            if (SourceWebBlock == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousSourceWebBlockValue);
                            }
                            else
                            {
                                PreviousSourceWebBlockValue = null;
                            }
                        }
                    }
                }

                if((reason == RefreshReason.ImportedObject) || (reason == RefreshReason.MergedObject))
                {
                    // Runs on every import or merge refresh, after the resolution above has
                    // settled both SourceWebBlock and PreviousSourceWebBlockValue.
                    SourceWebBlockPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            // Map of the widget property collection:
            #region Widget property collection

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Lazy initialisation without a lock; PropertyCollection reads this property
                    // from inside its own lock.
                    if (specificProperties == null)
                    {
// CodeGen tags BEGIN
//#TAGS#SpecificProperties#ChildProperties#BEGIN
//#TAG#ForAbstractWebBlockInstance#Arguments,11.16.7.28587
//#TAG#ForWebBlockPlaceholder#ContentType,11.54.29.65281
//#TAG#ForBlockVariable#ContentType,11.54.29.65281
//#TAG#ForReferencePlaceholderArgument#PlaceholderBlock,11.16.7.28587
//#TAG#ForReferencePlaceholderArgument#ActualParameters,11.16.7.28587
//#TAG#ForAbstractWebBlockInstance#PlaceholderArguments,11.16.7.28587
//#TAG#ForReferencePlaceholderArgument#TypeSelectorVariable,11.16.7.28587
                            specificProperties = new List<IPropertyDescriptor>
                            {

                                new ChildrenWrapperPropertyDescriptor(ArgumentsCollectionMetadata.CollectionIndex, "Arguments"),

                                new ChildrenWrapperPropertyDescriptor(PlaceholderArgumentsCollectionMetadata.CollectionIndex, "PlaceholderArguments"),

                            };
//#TAGS#SpecificProperties#ChildProperties#END
// CodeGen tags END
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object makes all instances share one build of the static
                    // lists.
                    lock (typeof(AbstractReferenceWebBlockInstance))
                    {
                        if (inheritedProperties == null)
                        {
// CodeGen tags BEGIN
//#TAGS#InheritedProperties#BEGIN
//#TAG#ForAbstractReferenceWidget#SourceWebBlock,11.41.8.57282
//#TAG#ForAbstractReferenceWidget#PreviousSourceWebBlockValue,11.54.129.65382
//#TAG#ForAbstractReferenceWebBlockInstance#SourceWebBlock,11.35.13.55623
//#TAG#ForAbstractReferenceWebBlockInstance#DesignMode,11.44.7.59844
                            inheritedProperties = new List<IPropertyDescriptor>();
//#TAGS#InheritedProperties#END
// CodeGen tags END
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // The order is fixed once here and reused by every later read.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            #endregion

            public IPlaceholderArgumentWidget GetCorrespondingPlaceholderArgument(IPlaceholderWidget widget)
            {
                // A client-side placeholder fails the MustBe check before the cast. The found
                // argument is cast to IPlaceholderArgumentWidget, so it must implement that
                // interface.
                widget.MustBe<IServerPlaceholderWidget>("This method can only be called with server-side placeholders!");
                return (IPlaceholderArgumentWidget)this.GetCorrespondingArgument((IServerPlaceholderWidget)widget);
            }

            public IEnumerable<IPlaceholderArgumentWidget> GetPlaceholderArguments()
            {
                // The cast is lazy: each element is converted as the result is enumerated.
                return PlaceholderArguments.Cast<IPlaceholderArgumentWidget>();
            }

            IWebBlock IWebBlockInstanceWidget.SourceWebBlock { get { return this.SourceWebBlock; } }

            DesignMode IWebBlockInstanceWidget.GetDesignMode()
            {
            	return DesignMode;
            }

            /// <summary>
            /// Besides the synchronisation done in InnerRefreshState, a source-block change here
            /// also calls OnBlockInstanceSourceBlockChanged, with SynchronizeArguments as the
            /// callback.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<String, IImportAdditionalData> additionalDataGetter)
            {
	            base.RefreshState(reason, wasSet, additionalDataGetter);

                if(wasSet(SourceWebBlockPropertyMetadata))
                {
                    this.OnBlockInstanceSourceBlockChanged(SynchronizeArguments);
                }
            }

            /// <summary>
            /// Both overloads end in PlaceholderArguments.SetOrderTo. Each entry must be a
            /// ReferencePlaceholderArgument, or the cast in the lambda throws.
            /// </summary>
            public void SetPlaceholderArgumentsOrder(IEnumerable<IPlaceholderArgumentWidget> order)
            {
                SetPlaceholderArgumentsOrder(order.Cast<IArgument<IServerPlaceholderWidget>>());
            }

            public void SetPlaceholderArgumentsOrder(IEnumerable<IArgument<IServerPlaceholderWidget>> order)
            {
                PlaceholderArguments.SetOrderTo(order, arg=>(ReferencePlaceholderArgument)arg);
            }


            #region IWidget Members

            /// <summary>
            /// Always null, and the setter discards its value, so this widget never reports a
            /// parent edit record.
            /// </summary>
            public IValidationWidget ParentEditRecord { get { return null; } set { } }

            public bool ParentEditRecordPropertyIsUserVisible { get { return false; } }

            #endregion

            #region IWebWidget Members

            /// <summary>
            /// A lazy cast view over Arguments; every argument must implement
            /// IArgumentWithoutParameter when enumerated.
            /// </summary>
            public IEnumerable<IArgumentWithoutParameter> InputArguments
            {
                get
                {
                    return Arguments.Cast<IArgumentWithoutParameter>();
                }
            }

            /// <summary>
            /// The public method and the explicit interface member both run the same
            /// server-placeholder synchronisation.
            /// </summary>
            public void SynchronizeArguments()
            {
                this.SynchronizeArguments<IServerPlaceholderWidget>();
            }

            void IReferenceWebBlockInstance.SynchronizePlaceholderArguments()
            {
                this.SynchronizeArguments<IServerPlaceholderWidget>();
            }

            #endregion

            PropertyDescriptor IWebBlockInstanceWidget.SourceWebBlockPropertyDescriptor { get { return SourceWebBlockPropertyDescriptor; } }
        }

    }
}
