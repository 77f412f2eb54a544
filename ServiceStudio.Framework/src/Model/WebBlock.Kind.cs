/*
 * Describes the Block node kind for the model: its tag and display names, its icon, and the
 * factory methods that build WebBlock instances when loading, merging or adding one into a parent.
 * It also limits where a block may be placed. On import, reference resolution and additional-data
 * setting first defer to the base kind and then to the block's top-level-reference handling. The
 * remaining members return fixed values, such as the block, software-unit and referer-counting
 * flags.
 */
namespace ServiceStudio.Model
{
    using C5;
    using BridaNia.Internal.Db;
    using BridaNia.Model;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Mobile;
    using BridaNia.ObjectKeys;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Properties;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using System;
    using System.Drawing;

    public static partial class NRNodes
    {
        public sealed partial class WebBlock : AbstractWebInteractiveContentNode, IClientWebBlock, IDraggableModelObject<PluginAPI.Model.UI.IContentNode>, IObjectWithUnusedParametersWarning
        {
            public new sealed partial class Kind : AbstractWebInteractiveContentNodeKind<NRNodes.WebBlock.Kind>, IWebBlockKind
            {
                /// <summary>
                /// Shared by every instance of this kind; the Icon property returns it unchanged.
                /// </summary>
                private static readonly Icon _icon;
                public override string TagName
                {
                    get { return "NRNodes.WebBlock"; }
                }

                public override string DisplayName
                {
                    get { return "Block"; }
                }

                public override Icon Icon => _icon;

                /// <summary>
                /// Loading and merging both build the block from an existing key alone, with no
                /// parent, so they produce the same kind of object.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new NRNodes.WebBlock(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new NRNodes.WebBlock(key);
                }

                /// <summary>
                /// The null is cast to string so the compiler picks the constructor overload that
                /// takes a parent and a string, leaving that argument unset.
                /// </summary>
                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                {
                    return new NRNodes.WebBlock(parent, (string)null);
                }

                /// <summary>
                /// Both checks must pass: the base rules and the parent being exactly the WebFlow
                /// kind singleton, so a block is allowed only directly under that flow kind.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) && parentKind == NRFlows.WebFlow.Kind.Instance;
                }

                /// <summary>
                /// The base lookup is tried first; only when it yields null does the referer
                /// resolve the identifier through its top-level reference handling, using the same
                /// importer.
                /// </summary>
                public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
                {
                    return base.CreateReferenceOnImport(args)
                        ?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
                }

                /// <summary>
                /// Base data is set before the block's own; the cast throws InvalidCastException if
                /// the object passed in does not implement ITopLevelReferenceableElement.
                /// </summary>
                protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
                {
                    base.SetAdditionalData(self, additionalDataSetter, forReference);
                    ((ITopLevelReferenceableElement)self).SetAdditionalData(additionalDataSetter, forReference);
                }

                public override bool IsBlock
                {
                    get
                    {
                        return true;
                    }
                }

                /// <summary>
                /// Zero means this kind accepts no incoming links other than comment links.
                /// </summary>
                public override int AllowedNonCommentInLinks
                {
                    get
                    {
                        return 0;
                    }
                }

                public override global::BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind
                {
                    get
                    {
                        return global::BridaNia.MetaModel.Enumerations.RuntimeKind.AnyMobileOrReactive;
                    }
                }

                public override int PropertyHelpId
                {
                    get
                    {
                        return 1006;
                    }
                }

                public override int HelpId
                {
                    get
                    {
                        return 17087;
                    }
                }

                /// <summary>
                /// Together with SoftwareUnitClass below, this classes the block as a software unit
                /// of the Block class.
                /// </summary>
                public override bool IsSoftwareUnit
                {
                    get
                    {
                        return true;
                    }
                }

                public override string DocName
                {
                    get
                    {
                        return "WebBlock";
                    }
                }

                public override bool CountReferers
                {
                    get
                    {
                        return true;
                    }
                }

                public override bool DocSummary
                {
                    get
                    {
                        return true;
                    }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.Block;
                    }
                }
            }
        }
    }
}
