/*
 * Defines the IsAsync property descriptor for ReferenceFlowExceptionHandlingFlow and two import
 * conversions that map this kind onto broader reference kinds. The static constructor builds the
 * descriptor once, tying its getter and setter lambdas to the IsAsync property and its metadata
 * lookup to the shared IsAsyncPropertyMetadata. Each conversion uses this kind as both source and
 * perceived target, so only the target kind differs: ReferenceWebFlow in one, the generic
 * Reference in the other.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using ServiceStudio.Model.PropertyDescriptors;

using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.MetaModel.ModelFeatures;

namespace ServiceStudio.Model.NewRuntime
{
    [SuppressMessage("ReSharper", "CollectionNeverUpdated.Local")]
    [SuppressMessage("ReSharper", "ObjectCreationAsStatement")]
    public sealed partial class ReferenceFlowExceptionHandlingFlow
    {
        /// <summary>
        /// Runs once, before the type is first used, so every instance and the loader's property
        /// lists share one descriptor; the metadata getter ignores its argument and always returns
        /// the static metadata.
        /// </summary>
        static ReferenceFlowExceptionHandlingFlow()
        {
            // The default value is false, which matches the field default, the metadata default
            // and the undo-free load path. All of these should change together.
            IsAsyncPropertyDescriptor = new BooleanPropertyDescriptor<ReferenceFlowExceptionHandlingFlow>
            (new PropertyDescriptorInfo(PropertyType.Boolean, 
            name: "IsAsync", 
            "Is Async", 
            null, 
            null, 
            false, 
            false, 
            false, 
            true, 
            false, 
            false, 
            false, 
            (_) => false, 
            null),
            metadataGetter: (o) => IsAsyncPropertyMetadata,
            (self) => self.IsAsync,
            (self,value) => self.IsAsync = value);
            
        
 
        }
    }
        #region FromReferenceFlowExceptionHandlingFlow
    public sealed partial class ReferenceFlowExceptionHandlingFlow
    {
        /// <summary>
        /// A conversion from this kind to a ReferenceWebFlow, whose perceived target is still this
        /// kind.
        /// </summary>
        public sealed class FromReferenceFlowExceptionHandlingFlowToReferenceWebFlowConversion : global::ServiceStudio.Import.FromTopLevelReferenceElementToTopLevelReferenceElementParentConversion<FromReferenceFlowExceptionHandlingFlowToReferenceWebFlowConversion>
        {
            /// <summary>
            /// Source and perceived target are the same kind instance, so a converted reference
            /// still presents itself as this kind.
            /// </summary>
            public override AbstractObjectKind SourceKind { get { return AbstractReferenceFlowExceptionHandlingFlowKind<Kind>.Instance; } }
            /// <summary>
            /// ReferenceWebFlow is also the only parent kind that IsAllowedInKind accepts for this
            /// element.
            /// </summary>
            public override AbstractObjectKind TargetKind { get { return ReferenceWebFlow.Kind.Instance; } }
            public override AbstractObjectKind PerceivedTargetKind { get { return AbstractReferenceFlowExceptionHandlingFlowKind<Kind>.Instance; } }
        }
    }
    #endregion

    #region FromReferenceFlowExceptionHandlingFlow

    public sealed partial class ReferenceFlowExceptionHandlingFlow
    {
        /// <summary>
        /// A conversion from this kind to a generic Reference, whose perceived target is still this
        /// kind.
        /// </summary>
        public sealed class FromReferenceFlowExceptionHandlingFlowToReferenceConversion : global::ServiceStudio.Import.FromTopLevelReferenceElementToReferenceConversion<FromReferenceFlowExceptionHandlingFlowToReferenceConversion>
        {
            public override AbstractObjectKind SourceKind { get { return AbstractReferenceFlowExceptionHandlingFlowKind<Kind>.Instance; } }
            /// <summary>
            /// The generic Reference kind is the broadest target here; the perceived target below
            /// stays this kind, as in the ReferenceWebFlow conversion.
            /// </summary>
            public override AbstractObjectKind TargetKind { get { return Reference.Kind.Instance; } }
            public override AbstractObjectKind PerceivedTargetKind { get { return AbstractReferenceFlowExceptionHandlingFlowKind<Kind>.Instance; } }
        }
    }
    #endregion
}
