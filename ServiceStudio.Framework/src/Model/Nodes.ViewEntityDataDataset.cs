/*
 * Declares the collection metadata for the ViewEntityDataDataSet node kind. A static iterator on
 * the nested Kind does this, and it hides the same-named static member of its base kind with new.
 * A call made through Kind gets this list, and a call made through the base type name gets the
 * base one.
 */
#pragma warning disable CA1024
#pragma warning disable CA1044
#pragma warning disable CA1708
#pragma warning disable CA1716
#pragma warning disable CA1802
#pragma warning disable CA1819
using System.Collections.Generic;
using System.Collections.Immutable;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Plugins;

#pragma warning disable CA1062
#nullable enable

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		public sealed partial class ViewEntityDataDataSet : AbstractDataSet
		{
			public sealed partial class Kind : AbstractDataSetKind<Kind>
			{
				/// <summary>
				/// This iterator is lazy, so nothing runs until the sequence is enumerated. Each
				/// enumeration yields the same four entries afresh, in this source order.
				/// </summary>
				public new static IEnumerable<CollectionMetadata> GetCollectionMetadatas()
				{
					yield return AbstractNode.LinksCollectionMetadata;
					yield return AbstractQuery.MetadataCollectionMetadata;
					yield return AbstractDataSet.TableCollectionMetadata;
					yield return AbstractDataSet.ImplicitParametersCollectionMetadata;
				}
			}
		}
	}
}
#pragma warning restore CA1024
#pragma warning restore CA1044
#pragma warning restore CA1708
#pragma warning restore CA1716
#pragma warning restore CA1802
#pragma warning restore CA1819
