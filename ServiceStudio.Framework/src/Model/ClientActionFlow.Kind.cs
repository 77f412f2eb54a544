/*
 * Describes the client action element type to the model framework through its nested Kind class.
 * Kind gives the tag and display names and limits placement to directly under an ESpace kind. It
 * builds instances three ways: from the loader, on merge, or from a referer. On import it resolves
 * references and stores additional data. Its Properties and Children iterators yield a fixed list
 * of property pairs and child collections each time they are enumerated, in the order shown.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using ServiceStudio.Import;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Presenter;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;

    // Class ClientActionFlow.Kind 
    public static partial class NRFlows
    {
        public sealed partial class ClientActionFlow : AbstractClientActionFlow
        {
            #region Kind

            public sealed partial class Kind : AbstractClientActionFlowKind<Kind>
            {
                public override string TagName { get { return "NRFlows.ClientActionFlow"; } }

                public override string DisplayName { get { return "Client Action"; } }

                /// <summary>
                /// The loader path builds the object from its key alone; unlike
                /// CreateInstanceFromReferer, no owner eSpace is passed and no standard nodes are
                /// created here.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new ClientActionFlow(key);
                }

                /// <summary>
                /// Merge builds the object the same way as the loader, from the key only and
                /// without standard nodes.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new ClientActionFlow(key);
                }

                protected override string ESpaceTreeFolder { get { return "Client Actions"; } }

                /// <summary>
                /// Both rules must pass. The parent must satisfy the base check and also be the
                /// very same shared ESpace.Kind instance by reference, so any other parent kind is
                /// rejected even if the base would accept it.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                { return BaseIsAllowedInKind(parentKind) && ReferenceEquals(parentKind, AbstractObjectKind<ESpace.Kind>.Instance); }

                /// <summary>
                /// The base lookup runs first. Only when it returns null does the referer search
                /// for a top-level reference or reference element by the originally referred
                /// identifier through the importer. If both give null, null is returned.
                /// </summary>
                public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
                {
                    return base.CreateReferenceOnImport(args) ??
                        args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(
                            args.OriginallyReferedObjectIdentifier,
                            args.Importer);
                }

                /// <summary>
                /// Base data is set first, then the object's own ITopLevelReferenceableElement part
                /// is added with the same setter and flag. The cast throws InvalidCastException if
                /// self does not implement that interface.
                /// </summary>
                protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
                {
                    base.SetAdditionalData(self, additionalDataSetter, forReference);
                    ((ITopLevelReferenceableElement)self).SetAdditionalData(additionalDataSetter, forReference);
                }

                public override bool IsTopLevelScopeEntry => true;

                // ***************** CONSTANT PROPERTIES ****************
                // *******************************************************
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.ClientAction; } }

                // *******************************************************
                // ****************** PROPERTY METADATA ******************
                // *******************************************************
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    // Each enumeration yields the same 14 pairs in this order. The shared flow and
                    // audit properties come first, then the client action properties, ending with
                    // the folder property defined on ClientActionFlow itself.
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);

                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractClientActionFlow.NamePropertyDescriptor, AbstractClientActionFlow.NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractClientActionFlow.DescriptionPropertyDescriptor, AbstractClientActionFlow.DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractClientActionFlow.PublicPropertyDescriptor, AbstractClientActionFlow.PublicPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractClientActionFlow.IsFunctionPropertyDescriptor, AbstractClientActionFlow.IsFunctionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractClientActionFlow.ImagePropertyDescriptor, AbstractClientActionFlow.ImagePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractClientActionFlow.IsAsyncPropertyDescriptor, AbstractClientActionFlow.IsAsyncPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractClientActionFlow.IsAsyncOverridePropertyDescriptor, AbstractClientActionFlow.IsAsyncOverridePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ClientActionFlow.FolderPropertyDescriptor, ClientActionFlow.FolderPropertyMetadata);
                    }
                }

                // *******************************************************
                // ******************* RUNTIME PROPERTIES ****************
                // *******************************************************
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // This kind declares no runtime properties. An empty sequence is returned
                        // instead of null, so callers can enumerate it without a check.
                        return System.Linq.Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                // *******************************************************
                // ******************** CHILDREN METADATA ****************
                // *******************************************************

                public override IEnumerable<CollectionMetadata> Children
                {
                    // Yields six child collections in a fixed order: the nodes shown and not shown
                    // in the eSpace tree, the metadata, the local variables, then the input and
                    // output parameters.
                    get
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.MetadataCollectionMetadata;
                        yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        yield return AbstractClientActionFlow.InputParametersCollectionMetadata;
                        yield return AbstractClientActionFlow.OutputParametersCollectionMetadata;
                    }
                }

                public override AbstractObject CreateInstanceFromReferer(AbstractObject referer, IPresenter targetPresenter)
                {
                    // The new action is created in the referer's owner eSpace with null as the
                    // second argument. CreateStandardNodes runs before it is returned, so a
                    // referer-created action starts with its standard nodes, unlike loader or
                    // merge instances.
                    ClientActionFlow newAction = new ClientActionFlow(referer.OwnerESpace, null);
                    newAction.CreateStandardNodes();
                    return newAction;
                }
            }

            #endregion Kind
        }
    }
}
