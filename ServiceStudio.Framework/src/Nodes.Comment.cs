/*
 * Defines the comment node of a flow, whose text property is a custom scalar and which shows at
 * runtime as a single "Label" entry. Its default caption is empty. The nested CommentKind, kept in
 * the static CommentObjectKind, gives the tag name and display name, creates instances when
 * loading, merging or adding to a parent, and lists the one property and three child collections a
 * comment carries.
 */
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio
{
    namespace Model
    {


        #region Nodes

        public static partial class Nodes
        {
            #region Comment

            public sealed partial class Comment : AbstractNode, BridaNia.Model.Processes.Nodes.ICommentNode, BridaNia.Model.Logic.Nodes.ICommentNode, BridaNia.Model.UI.Web.IComment, BridaNia.Model.UI.Mobile.IComment
            {
                #region AbstractObject Interface

                #region Runtime

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // The comment reports exactly one runtime property: the triplet "Label",
                        // true, "Text".
                        yield return Triplet.Create("Label", true, "Text");
                    }
                }

                #endregion

                #endregion

                #region AbstractNode Interface

                public override string DefaultCaption
                {
                    get
                    {
                        // An empty default caption; only the comment's text identifies it.
                        return "";
                    }
                }

                #endregion

                public override ObjectPropertyType HasProperty(PropertyDescriptor property)
                {
                    // Compares descriptors by reference: only TextPropertyDescriptor is a custom
                    // scalar, and every other property defers to the base node.
                    if (property == TextPropertyDescriptor)
                        return ObjectPropertyType.CustomScalar;
                    else
                        return base.HasProperty(property);
                }

                /// <summary>
                /// One shared kind instance that all comment nodes are described by.
                /// </summary>
                public static CommentKind CommentObjectKind = new CommentKind();
                public sealed class CommentKind : Kind
                {
                    public override string TagName
                    {
                        get
                        {
                            return "Nodes.Comment";
                        }
                    }

                    public override string DisplayName
                    {
                        get
                        {
                            return "Comment";
                        }
                    }

                    /// <summary>
                    /// Loading and merging both build the comment from an existing key with the
                    /// same constructor, so they produce the same kind of object.
                    /// </summary>
                    protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                    {
                        return new Comment(key);
                    }

                    protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                    {
                        return new Comment(key);
                    }

                    /// <summary>
                    /// A comment added inside a parent is built from that parent instead of from a
                    /// key.
                    /// </summary>
                    public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                    {
                        return new Comment(parent);
                    }

                    public override string DefaultName
                    {
                        get
                        {
                            return "Comment";
                        }
                    }

                    public override SoftwareUnitClass SoftwareUnitClass
                    {
                        get
                        {
                            // Classifies the comment as a flow comment software unit.
                            return SoftwareUnitClass.FlowComment;
                        }
                    }

                    public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                    {
                        get
                        {
                            // Text is the only property the kind declares, paired with its
                            // metadata.
                            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TextPropertyDescriptor, TextPropertyMetadata);
                        }
                    }

                    /// <summary>
                    /// Child collections, in this order: text resources, metadata, links.
                    /// </summary>
                    public override IEnumerable<CollectionMetadata> Children
                    {
                        get
                        {
                            yield return TextResourcesCollectionMetadata;
                            yield return MetadataCollectionMetadata;
                            yield return LinksCollectionMetadata;
                        }
                    }
                }
            }
            #endregion
        }
        #endregion
    }
}
