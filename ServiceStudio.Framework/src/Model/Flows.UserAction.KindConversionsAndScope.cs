/*
 * Supplies the metadata and creation rules for the server action kind: how instances are built
 * when loading, merging or being created from a referring object, which properties and child
 * collections the kind exposes, and where it sits in the module tree and the scope. When built
 * from a referer, a custom event handler yields an action named after its event that copies the
 * event's parameters, while any other referer yields a plain action. Two conversion classes map
 * this kind onto reference kinds used for cross-module references. Two private classes tie a
 * server action into scope lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Import;
using ServiceStudio.Scope;
using ServiceStudio.Presenter;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class ServiceAPIMethod : AbstractServiceAPIMethod, BridaNia.Model.Logic.IServiceAction, BridaNia.Model.Logic.IServiceActionSignature
        { 
            /// <summary>
            /// Yields seven collections in a fixed order: text resources, input and output
            /// parameters, local variables, both node collections and metadata. This is a static
            /// member, while the server action kind below overrides an instance Children with its
            /// own six-entry list.
            /// </summary>
            public static IEnumerable<CollectionMetadata> Children { get { yield return AbstractObject.TextResourcesCollectionMetadata; yield return Flows.AbstractServiceAPIMethod.InputParametersCollectionMetadata; yield return Flows.AbstractServiceAPIMethod.OutputParametersCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.MetadataCollectionMetadata; } }
        }
        public sealed partial class UserAction : AbstractUserAction, BridaNia.Model.Logic.IServerAction, BridaNia.Model.Logic.IServerActionSignature, IObjectWithModelFolder, IReferer
        {
            public sealed partial class Kind : AbstractUserActionKind<UserAction.Kind>
            {
                /// <summary>
                /// The custom event handler path is tried first and wins whenever it returns an
                /// action, so the naming rule below only applies to other referers.
                /// </summary>
                public override AbstractObject CreateInstanceFromReferer(AbstractObject referer, IPresenter targetPresenter)
                {
                    Flows.UserAction action = GetActionForCustomEventHandler(referer);
                    if (action != null)
                    {
                        return action;
                    }

                    // The referer's name is kept only when it does not start with the fixed-up
                    // display name of the referer's own kind; otherwise null is passed as the
                    // name. For example, with a display name of "Button", a referer named
                    // "Button3" gives null, while one named "SaveClick" gives "SaveClick".
                    // StartsWith here is case-sensitive.
                    action = new Flows.UserAction(referer.OwnerESpace, 
                        referer.Name.StartsWith(BridaNia.RuntimeCommon.StringUtils.FixName(referer.AbstractObjectKind.GetDisplayName(referer), base.HasExtendedName)) ? null : referer.Name);
                    // Both creation paths call CreateStandardNodes, so every action made from a
                    // referer has its standard nodes before it is returned.
                    action.CreateStandardNodes();
                    return action;
                }

                /// <summary>
                /// Returns null for any referer that is not a CustomEventHandler, which tells the
                /// caller to fall back to the plain action path.
                /// </summary>
                private static Flows.UserAction GetActionForCustomEventHandler(AbstractObject referer)
                {
                    CustomEventHandler customHandler = referer as CustomEventHandler;
                    if (customHandler == null)
                    {
                        return null;
                    }

                    // The name is "On" plus the event's name, so an event named "Changed" gives
                    // "OnChanged". This name skips the default-name check used for other referers.
                    Flows.UserAction action = new Flows.UserAction(referer.OwnerESpace, "On" + ((IObject) customHandler.Event).AsAbstractObject.Name);
                    action.CreateStandardNodes();

                    // Each of the event's input parameters is recreated on the new action with the
                    // same name, type and mandatory flag, so the handler's signature matches the
                    // event's inputs.
                    foreach (Variables.AbstractInputParameter inputParameter in ((IAction) customHandler.Event).InputParameters)
                    {
                        Variables.GenericInputParameter inputParam = new Variables.GenericInputParameter(action, inputParameter.Name);
                        inputParam.Type = inputParameter.VariableType;
                        inputParam.IsMandatory = inputParameter.IsMandatory;
                    }
                    // Output parameters copy only the name and the type. Their type is read
                    // through IObjectWithTypeProperty, and no mandatory flag is carried over.
                    foreach (Variables.AbstractOutputParameter outputParameter in ((IAction) customHandler.Event).OutputParameters)
                    {
                        Variables.GenericOutputParameter outputParam = new Variables.GenericOutputParameter(action, outputParameter.Name);
                        outputParam.Type = ((IObjectWithTypeProperty) outputParameter).Type;
                    }

                    return action;
                }

                public override string TagName
                {
                    get
                    {
                        return "Flows.UserAction";
                    }
                }

                public override string DisplayName
                {
                    get
                    {
                        return "Server Action";
                    }
                }

                /// <summary>
                /// Loading and merging both build the action straight from an existing key. Unlike
                /// the referer path, neither calls CreateStandardNodes here.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new Flows.UserAction(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new Flows.UserAction(key);
                }

                /// <summary>
                /// The module tree groups server actions under this folder, while scope lookup
                /// lists them under the folder named in UserActionScopeEntry.
                /// </summary>
                protected override string ESpaceTreeFolder
                {
                    get
                    {
                        return "Server Actions";
                    }
                }

                /// <summary>
                /// Both conditions must hold: the base check must pass and the parent kind must be
                /// the module kind's singleton itself. A server action is therefore never allowed
                /// directly inside any other kind.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return base.BaseIsAllowedInKind(parentKind) && (parentKind == AbstractObjectKind<ESpace.Kind>.Instance);
                }

                /// <summary>
                /// The base lookup is tried first. Only when it returns null does the referer
                /// resolve a top-level reference or reference element from the original identifier
                /// through the importer.
                /// </summary>
                public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
                {
                    return base.CreateReferenceOnImport(args) ??
                        args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
                }

                /// <summary>
                /// Base data is written first, then the element's own top-level reference data. The
                /// cast throws InvalidCastException if self does not implement
                /// ITopLevelReferenceableElement.
                /// </summary>
                protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
                {
                    base.SetAdditionalData(self, additionalDataSetter, forReference);
                    ((ITopLevelReferenceableElement) self).SetAdditionalData(additionalDataSetter, forReference);
                }

                /// <summary>
                /// Returning true makes a server action an entry at the top level of the scope.
                /// </summary>
                public override bool IsTopLevelScopeEntry
                {
                    get
                    {
                        return true;
                    }
                }

                /// <summary>
                /// Classifies this kind as server-side code.
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return SoftwareUnitClass.ServerCode;
                    }
                }

                /// <summary>
                /// Yields thirteen descriptor and metadata pairs in a fixed order, which is the
                /// order anyone enumerating them sees. Every pair but Folder, which comes from
                /// UserAction itself, is defined on a base flow or action class.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractUserAction.NamePropertyDescriptor, Flows.AbstractUserAction.NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractUserAction.DescriptionPropertyDescriptor, Flows.AbstractUserAction.DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractUserAction.PublicPropertyDescriptor, Flows.AbstractUserAction.PublicPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractUserAction.IsFunctionPropertyDescriptor, Flows.AbstractUserAction.IsFunctionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractUserAction.ImagePropertyDescriptor, Flows.AbstractUserAction.ImagePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractUserAction.CachePropertyDescriptor, Flows.AbstractUserAction.CachePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.UserAction.FolderPropertyDescriptor, Flows.UserAction.FolderPropertyMetadata);
                    }
                }

                /// <summary>
                /// This kind declares no runtime properties, so callers always get an empty
                /// sequence.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Lists six collections: both node collections, metadata, local variables, and
                /// input and output parameters. Unlike ServiceAPIMethod's list, it has no text
                /// resources collection and uses a different order.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.MetadataCollectionMetadata;
                        yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        yield return Flows.AbstractUserAction.InputParametersCollectionMetadata;
                        yield return Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// Converts a server action into the reference server action kind. Both kinds are given
            /// through their singleton instances.
            /// </summary>
            public sealed class FromUserActionToReferenceActionConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<UserAction.FromUserActionToReferenceActionConversion>
            {
                public override AbstractObjectKind SourceKind
                {
                    get
                    {
                        return Flows.AbstractUserActionKind<UserAction.Kind>.Instance;
                    }
                }

                public override AbstractObjectKind TargetKind
                {
                    get
                    {
                        return AbstractReferenceServerActionKind<ReferenceAction.Kind>.Instance;
                    }
                }
            }

            /// <summary>
            /// Converts a server action into the generic Reference kind. PerceivedTargetKind still
            /// reports the reference server action kind, so the perceived target differs from the
            /// actual one.
            /// </summary>
            public sealed class FromUserActionToReferenceConversion : FromTopLevelReferenceableElementToReferenceConversion<UserAction.FromUserActionToReferenceConversion>
            {
                public override AbstractObjectKind SourceKind
                {
                    get
                    {
                        return Flows.AbstractUserActionKind<UserAction.Kind>.Instance;
                    }
                }

                public override AbstractObjectKind TargetKind
                {
                    get
                    {
                        return AbstractObjectKind<Reference.Kind>.Instance;
                    }
                }

                public override AbstractObjectKind PerceivedTargetKind
                {
                    get
                    {
                        return AbstractReferenceServerActionKind<ReferenceAction.Kind>.Instance;
                    }
                }
            }

            /// <summary>
            /// Scope cache for a server action. Owner casts the base owner field back to
            /// UserAction, and AddEntries adds nothing beyond what the base class adds.
            /// </summary>
            private class UserActionScopeCache : AbstractUserAction.AbstractUserActionScopeCache
            {
                private UserAction Owner
                {
                    get
                    {
                        return (UserAction) this.owner;
                    }
                }

                public UserActionScopeCache(UserAction owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry for a server action. Owner casts OwnerObject back to UserAction, so the
            /// entry must be created with a UserAction as its owner.
            /// </summary>
            private class UserActionScopeEntry : AbstractUserAction.AbstractUserActionScopeEntry
            {
                private UserAction Owner
                {
                    get
                    {
                        return (UserAction) this.OwnerObject;
                    }
                }

                public UserActionScopeEntry(ScopeEntry parent, AbstractObject context, UserAction owner) : base(parent, context, owner)
                {
                }

                /// <summary>
                /// Scope lookup groups these entries under "User Functions", which is a different
                /// folder from "Server Actions" used in the module tree.
                /// </summary>
                public override string ScopeTreeFolder
                {
                    get
                    {
                        return "User Functions";
                    }

                }
            }
        }
    }
}
