namespace ServiceStudio.Model
{
    using C5;
    using System;
    using BridaNia.RuntimeCommon;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Properties;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using BridaNia.Model;

    public static partial class Nodes
    {
        public sealed partial class QueueInteractiveSMS
        {
            public ISSCollection<Argument> Arguments
            {
                get { return _arguments; }
                set
                {
                    // The old parent is captured before the swap so that ownership can be handed
                    // from the old collection to the new one afterwards.
                    AbstractObject oldParent = GetOldParentForCollectionUpdate(_arguments, value);
                    BridaNia.Model.INotifyCollectionChanged<Argument> oldChangingCollection = _arguments as INotifyCollectionChanged<Argument>;
                    FreeCollectionSetter(_arguments, value, result => _arguments = result, () => ArgumentsCollectionMetadata, false);
                    UpdateNewParentForCollectionUpdate(oldParent, _arguments, value);
                    try
                    {
                        // The change handler is moved from the old collection to the new one; a
                        // failure here is only logged so that assigning the collection still
                        // completes.
                        UpdateCollectionChanged(oldChangingCollection, _arguments as INotifyCollectionChanged<Argument>, Collections_CollectionChanged);
                    }
                    catch (Exception ex)
                    {
                        DebugReport.Print(TraceLevel.Warning, "Unable to update collection changed event for element " + this.Name + ". " + ex.Message);
                    }
                }
            }

            public ISSSequence<AbstractMetadata> Metadata
            {
                // The getter filters through ValidateSingleCollectionChild, excluding children
                // whose kind belongs to the ElementsMetadata feature, so it may not return
                // _metadata unchanged.
                get { return (ISSSequence<AbstractMetadata>)ValidateSingleCollectionChild(_metadata, c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata); }
                set
                {
                    AbstractObject oldParent = GetOldParentForCollectionUpdate(_metadata, value);
                    BridaNia.Model.INotifyCollectionChanged<AbstractMetadata> oldChangingCollection = _metadata as INotifyCollectionChanged<AbstractMetadata>;
                    // Metadata is an ordered sequence, so it uses the list setter, unlike the free
                    // collection setter used for Arguments.
                    SetListSetter(_metadata, value, result => _metadata = result, () => MetadataCollectionMetadata, false);
                    UpdateNewParentForCollectionUpdate(oldParent, _metadata, value);
                    try
                    {
                        UpdateCollectionChanged(oldChangingCollection, _metadata as INotifyCollectionChanged<AbstractMetadata>, Collections_CollectionChanged);
                    }
                    catch (Exception ex)
                    {
                        DebugReport.Print(TraceLevel.Warning, "Unable to update collection changed event for element " + this.Name + ". " + ex.Message);
                    }
                }
            }

            public Expressions.AbstractExpression MSISDN
            {
                get { return _msisdn; }
                set { _msisdn = value; }
            }
        }
    }
}
