namespace ServiceStudio.Model
{
    using C5;
    using BridaNia.Model;
    using BridaNia.Model.Logic.Nodes;
    using BridaNia.MetaModel;
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.MetaModel.ModelFeatures;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.Import;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using static ServiceStudio.ModelFeatures.ModelFeatures;

    public static partial class NRNodes
    {
        public sealed partial class TriggerEvent : AbstractNode, ITriggerNode, IObjectThatTriggersEvent
        {
            /// <summary>
            /// Lists every collection on this node that can hold elements of the requested type,
            /// for callers that walk the whole subtree; an unmatched type yields nothing once the
            /// selector check has run.
            /// </summary>
            [DebuggerNonUserCode]
            public override IEnumerable<CollectionMetadata> AllCollectionPropertiesOfType<Type>()
            {
                if (typeof(Type) == typeof(Argument)) { yield return ArgumentsCollectionMetadata; yield break; }
                // Unlike CollectionPropertiesOfType, this branch also includes the links
                // collection, so a walk for intermediate objects reaches links as well as
                // arguments and metadata.
                if (typeof(Type) == typeof(IIntermediateObject)) { yield return ArgumentsCollectionMetadata; yield return MetadataCollectionMetadata; yield return AbstractNode.LinksCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithMetadata)) { yield return AbstractNode.LinksCollectionMetadata; yield return NRNodes.TriggerEvent.ArgumentsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return NRNodes.TriggerEvent.ArgumentsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithTypeConversions)) { yield return NRNodes.TriggerEvent.ArgumentsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IReferenceableElement)) { yield return NRNodes.TriggerEvent.ArgumentsCollectionMetadata; yield break; }
                // Reached only when no branch matched, so the sequence ends empty; the check runs
                // only when a caller starts enumerating, because this is an iterator.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Same type dispatch as AllCollectionPropertiesOfType, but the intermediate-object
            /// branch leaves out links; keep the two methods in step when adding a type.
            /// </summary>
            [DebuggerNonUserCode]
            public override IEnumerable<CollectionMetadata> CollectionPropertiesOfType<Type>()
            {
                if (typeof(Type) == typeof(Argument)) { yield return ArgumentsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IIntermediateObject)) { yield return ArgumentsCollectionMetadata; yield return MetadataCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithMetadata)) { yield return AbstractNode.LinksCollectionMetadata; yield return NRNodes.TriggerEvent.ArgumentsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return NRNodes.TriggerEvent.ArgumentsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithTypeConversions)) { yield return NRNodes.TriggerEvent.ArgumentsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IReferenceableElement)) { yield return NRNodes.TriggerEvent.ArgumentsCollectionMetadata; yield break; }
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Text resources come first, then arguments, metadata and links; callers that walk in
            /// this order see the same sequence every time.
            /// </summary>
            public override IEnumerable<CollectionMetadata> AllCollectionProperties
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                }
            }

            /// <summary>
            /// Base references come before the triggered event, which is added only when one is
            /// set.
            /// </summary>
            public override IEnumerable<AbstractObject> GetReferencedObjects()
            {
                foreach (var baseResult in base.GetReferencedObjects()) yield return baseResult;
                if (_event != null) yield return _event;
            }

            /// <summary>
            /// Yields at most one former name, taken from PreviousEventValue, and nothing when that
            /// value is null.
            /// </summary>
            IEnumerable<string> IObjectThatTriggersEvent.PreviousNames
            {
                get
                {
                    if (PreviousEventValue == null)
                        yield break;

                    yield return PreviousEventValue.PreviousName;
                }
            }
        }
    }
}
