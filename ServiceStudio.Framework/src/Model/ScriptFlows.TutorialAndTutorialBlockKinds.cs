using ServiceStudio.CopyPaste;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;

/// <summary>
/// Contains all Scripting data model objects.
/// </summary>
namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        #region Public Types

        #region Tutorial

        /// <summary>
        /// Scripting Tutorial data model object.
        /// </summary>
        public sealed partial class Tutorial : AbstractTutorial, IObjectWithModelFolder
        {
            #region Nested Class Definitions

            #region Kind
            /// <summary>
            /// Scripting Tutorial data model object kind.
            /// </summary>
            public sealed partial class Kind : AbstractTutorialKind<Kind>
            {
                #region Constructors

                /// <summary>
                /// Class constructor.
                /// </summary>
                public Kind()
                {
                }
                #endregion

                #region Public Properties

                /// <summary>
                /// Element description, useful to identify the element.
                /// </summary>
                public override String TagName { get { return "ScriptFlows.Tutorial"; } }

                /// <summary>
                /// The data model object kind display name.
                /// </summary>
                public override String DisplayName { get { return "Tutorial"; } }


                /// <summary>
                /// States if the Kind should not be part of the AutoDoc for the Kind of Model being documented
                /// </summary>
                public override Boolean ExcludeFromAutoDoc
                {
                    // Tutorials are always left out of generated documentation.
                    get { return true; }
                }
                #endregion

                #region Factory methods

                /// <summary>
                /// Method invoked when the tool opens a model.
                /// </summary>
                /// <param name="key">The element key.</param>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    // Loading and merging both rebuild the object from its existing key, so
                    // identity is kept across both paths.
                    return new Tutorial(key);
                }

                /// <summary>
                /// Method invoked during a merge operation
                /// </summary>
                /// <param name="key">The element key</param>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new Tutorial(key);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Tutorials may only be placed directly under an eSpace, and the base rules
                    // must also pass; both conditions are required.
                    return BaseIsAllowedInKind(parentKind) &&
                        parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
                }

                
                
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Only name and folder are exposed; the order here is the order the
                        // properties are listed.
                        yield return new BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Tutorial.NamePropertyDescriptor, Tutorial.NamePropertyMetadata);
                        yield return new BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Tutorial.FolderPropertyDescriptor, Tutorial.FolderPropertyMetadata);
                    }
                }
                #endregion

                #region Public Methods

                #endregion

                #region Public Properties

                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // Tutorials have no runtime properties, so callers always get an empty
                        // sequence rather than null.
                        return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }

                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // The kind lists only the flow collections; the applies-to collection that
                        // the instance adds is not part of the kind's children.
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;

                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;

                        yield return AbstractFlow.MetadataCollectionMetadata;
                    }
                }
                #endregion
            }
            #endregion

            #endregion
            #region Virtual Methods

            #region IObject Overrides
            #endregion

            #region ITrackableObject Implementation
            #endregion

            #endregion
        }
        #endregion

        #region TutorialBlock

        /// <summary>
        /// Represents the data model of a Tutorial Block.
        /// </summary>
        public sealed partial class TutorialBlock : AbstractTaskFlow, IReferedByName, IObjectWithWritableName, IObjectWithModelFolder
        {
            #region Nested Types

            #region TutorialBlockScopeCache

            /// <summary>
            /// The cache of all scopes of a tutorial block.
            /// </summary>
            private class TutorialBlockScopeCache : AbstractTaskFlowScopeCache
            {
                #region Properties

                /// <summary>The tutorial block.</summary>
                private TutorialBlock Owner
                {
                    get
                    {
                        // The cast holds because the only constructor takes a TutorialBlock as
                        // owner.
                        return (TutorialBlock)owner;
                    }
                }
                #endregion

                #region Constructor

                /// <summary>
                /// Creates a scope cache for a tutorial block.
                /// </summary>
                /// <param name="owner">The tutorial block owning this cache.</param>
                public TutorialBlockScopeCache(TutorialBlock owner)
                    : base(owner)
                {
                }
                #endregion

                #region Virtual Methods

                /// <summary>
                /// Adds the flows of a tutorial block to the cache. Also adds all the scope entries for the flow variables.
                /// </summary>
                protected override void AddEntries()
                {
                    // Adds nothing beyond the base task flow entries; tutorial block variables are
                    // added by the base.
                    base.AddEntries();
                }
                #endregion
            }
            #endregion

            #region TutorialBlockScopeEntry

            /// <summary>
            /// The flow scope entries for a tutorial block.
            /// Holds references to the owner tutorial block and its variables.
            /// </summary>
            private class TutorialBlockScopeEntry : AbstractTaskFlowScopeEntry
            {
                #region Properties

                /// <summary>The owner tutorial block.</summary>
                private TutorialBlock Owner
                {
                    get
                    {
                        // Valid as long as the entry is constructed with a TutorialBlock owner,
                        // which the constructor enforces by its parameter type.
                        return (TutorialBlock)OwnerObject;
                    }
                }
                #endregion

                #region Constructor

                /// <summary>
                /// Scope entry for a tutorial block.
                /// </summary>
                /// <param name="parent">The parent of the scope entry</param>
                /// <param name="context">The context of the scope entry</param>
                /// <param name="owner">The tutorial block owner of this entry</param>
                public TutorialBlockScopeEntry(ScopeEntry parent, AbstractObject context, TutorialBlock owner)
                    : base(parent, context, owner)
                {
                }
                #endregion
            }
            #endregion

            #region Kind
            /// <summary>
            /// Scripting TutorialBlock data model object kind.
            /// </summary>
            public sealed partial class Kind : AbstractTaskFlowKind<Kind>
            {
                private static readonly Icon _icon;
                #region Constructors

                /// <summary>
                /// Class constructor.
                /// </summary>
                public Kind()
                {
                }

                /// <summary>
                /// Static constructor, loads the kind icon.
                /// </summary>
                static Kind()
                {
                    // Loaded once per process when the kind type is first used; the instance Icon
                    // property returns this shared value.
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/TutorialBlock.ico");
                }
                #endregion

                #region Public Properties

                /// <summary>
                /// Element description, useful to identify the element.
                /// </summary>
                public override String TagName { get { return "ScriptFlows.TutorialBlock"; } }

                /// <summary>
                /// The data model object kind display name.
                /// </summary>
                public override String DisplayName { get { return "Tutorial Block"; } }

                /// <summary>
                /// The icon associated with the data model object kind
                /// </summary>
                public override Icon Icon { get { return _icon; } }

                /// <summary>
                /// States if the Kind should not be part of the AutoDoc for the Kind of Model being documented
                /// </summary>
                public override Boolean ExcludeFromAutoDoc
                {
                    // Tutorial blocks are always left out of generated documentation.
                    get { return true; }
                }
                #endregion

                #region Factory methods

                /// <summary>
                /// Method invoked when the tool opens a model.
                /// </summary>
                /// <param name="key">The element key.</param>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    // Same as the merge path: the key is reused, never regenerated.
                    return new TutorialBlock(key);
                }

                /// <summary>
                /// Method invoked during a merge operation
                /// </summary>
                /// <param name="key">The element key</param>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new TutorialBlock(key);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Tutorial blocks follow the same placement rule as tutorials: only directly
                    // under an eSpace, after the base checks pass.
                    return BaseIsAllowedInKind(parentKind) &&
                        parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
                }
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    // Tutorial blocks report the same software unit class as tutorials, so both
                    // are handled as one unit class.
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.Tutorial; }
                }
                #endregion

                #region Public Methods

                /// <summary>
                /// The Model Tree node folder name.
                /// </summary>
                protected override String ESpaceTreeFolder => "Tutorial Blocks";

                #endregion

                #region Public Properties

                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Unlike Tutorial, a tutorial block also exposes the read-only sessions
                        // property, listed before name and folder.
                        yield return new BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return new BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TutorialBlock.NamePropertyDescriptor, TutorialBlock.NamePropertyMetadata);
                        yield return new BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TutorialBlock.FolderPropertyDescriptor, TutorialBlock.FolderPropertyMetadata);
                    }
                }

                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // Always an empty sequence, never null.
                        return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }

                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // Same three collections, in the same order, as the Tutorial kind.
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;

                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;

                        yield return AbstractFlow.MetadataCollectionMetadata;
                    }
                }
                #endregion
                #region Virtual Methods

                /// <summary>
                /// Create an instance of the given kind from another AbstractObject which references it
                /// </summary>
                /// <param name="referer">The object that is referring the kind of AbstractObject we are going to create</param>
                /// <param name="targetPresenter">The active presenter</param>
                /// <returns>An AbstractObject created with no parent</returns>
                public override AbstractObject CreateInstanceFromReferer(AbstractObject referer, IPresenter targetPresenter)
                {
                    // The referer is expected to be an ExecuteTutorialBlock. The object built is a
                    // TutorialBlock created with no parent, placed in the referer's own eSpace.
                    TutorialBlock tutorialBlock = new TutorialBlock(((ScriptNodes.ExecuteTutorialBlock)referer).OwnerESpace, null);
                    // Standard nodes are added before returning so the new tutorial block already has a
                    // usable flow when it is shown.
                    tutorialBlock.CreateStandardNodes();

                    return tutorialBlock;
                }
                #endregion
            }
            #endregion

            #endregion
        }
        #endregion
        #endregion
    }
}
