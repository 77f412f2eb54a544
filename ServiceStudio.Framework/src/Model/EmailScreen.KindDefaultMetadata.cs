/*
 * Lists, for the email screen node kind, which child collections it carries and which properties
 * it has, each paired with its metadata, as two static lazily evaluated sequences. Each sequence
 * hides the same-named static member of the base kind with new. Code that names EmailScreen.Kind
 * gets these lists, while code that names a base kind gets that base's own. Entries run from the
 * most general owner type, AbstractNode, down to EmailScreen itself. Both getters only hand out
 * static objects defined elsewhere.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {

        public sealed partial class EmailScreen : AbstractWebContentNode, BridaNia.Model.UI.IEmail
        {

            public sealed new partial class Kind : AbstractWebContentNodeKind<EmailScreen.Kind>
            {

                /// <summary>
                /// Iterator getter: nothing is built until the sequence is enumerated, and each
                /// enumeration starts over and yields the same six entries in this order.
                /// </summary>
                new public static IEnumerable<CollectionMetadata> MetadataCollectionMetadata
                {
                    get
                    {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                        yield return AbstractContentNode.MetadataCollectionMetadata;
                        yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                        yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                        // This name is unqualified, so it is looked up from this Kind outward
                        // rather than through one of the base node types named on the lines above.
                        yield return InputParametersCollectionMetadata;
                    }
                }

                public static new IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> DefaultMetadata
                {
                    get
                    {
                        // Create is given its type arguments explicitly, so each pair is built as
                        // the sequence's element type rather than from the arguments' own static
                        // types.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractContentNode.NamePropertyDescriptor, AbstractContentNode.NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWebContentNode.CreatedByPropertyDescriptor, AbstractWebContentNode.CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWebContentNode.LastModifiedByPropertyDescriptor, AbstractWebContentNode.LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWebContentNode.LastModifiedDatePropertyDescriptor, AbstractWebContentNode.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWebContentNode.LastMergedByPropertyDescriptor, AbstractWebContentNode.LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWebContentNode.LastMergedDatePropertyDescriptor, AbstractWebContentNode.LastMergedDatePropertyMetadata);
                        // The last two of the eleven pairs are the only ones taken from
                        // EmailScreen itself; the earlier nine come from its base node types.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EmailScreen.DescriptionPropertyDescriptor, EmailScreen.DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EmailScreen.SubjectPropertyDescriptor, EmailScreen.SubjectPropertyMetadata);
                    }
                }
            }
        }
    }
}
