/*
 * Supplies the property list of the WebExternalSite node kind as twelve pairs, each a property
 * descriptor with its metadata. A static iterator on the nested Kind produces them, and it hides
 * the base kind's member of the same name with new. The first three entries reuse the position and
 * disabled-flag descriptors qualified by AbstractNode. The other nine are named without
 * qualification and resolve by ordinary lookup from Kind.
 */
#pragma warning disable CA1024
#pragma warning disable CA1708
#pragma warning disable CA1716
#pragma warning disable CA1802
#pragma warning disable CA1819
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Plugins;

#pragma warning disable CA1062
#nullable enable

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		public sealed partial class WebExternalSite : AbstractNode, IWebDestinationWithUrl
		{
			public sealed partial class Kind : AbstractNodeKind<Kind>
			{
				/// <summary>
				/// Each enumeration runs the body again and yields the pairs in source order.
				/// Inserting, removing or moving a line therefore changes the sequence every caller
				/// sees.
				/// </summary>
				public new static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertyDescriptors()
				{
					// The cast fixes the first type argument that Pair.Create infers. Each pair
					// then converts to the declared element type Pair<PropertyDescriptor,
					// PropertyMetadata>, rather than a pair typed by the descriptor field's own
					// type.
					yield return Pair.Create((PropertyDescriptor)AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)FixedURLPropertyDescriptor, FixedURLPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)IsFrequentDestinationPropertyDescriptor, IsFrequentDestinationPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
				}
			}
		}
	}
}
#pragma warning restore CA1024
#pragma warning restore CA1708
#pragma warning restore CA1716
#pragma warning restore CA1802
#pragma warning restore CA1819
