/*
 * Describes the WebScreen node kind through two static iterators on its nested Kind. One yields
 * seventeen property descriptor and metadata pairs, and the other yields eleven collection
 * metadata entries. Both hide same-named static members of the base kind with new, so the list a
 * caller gets depends on the type name the call goes through. AbstractNode, AbstractContentNode,
 * AbstractWebContentNode and AbstractWebInteractiveContentNode, named explicitly, supply the
 * shared entries. Unqualified or WebScreen-qualified names supply the rest.
 */
#pragma warning disable CA1024
#pragma warning disable CA1044
#pragma warning disable CA1309
#pragma warning disable CA1708
#pragma warning disable CA1716
#pragma warning disable CA1720
#pragma warning disable CA1720
#pragma warning disable CA1802
#pragma warning disable CA1819
#pragma warning disable CA1822
#pragma warning disable CA5351
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Security.Cryptography;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Plugins;

#pragma warning disable CA1062
#nullable enable

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		public sealed partial class WebScreen : AbstractWebInteractiveContentNode, IWebScreen
		{
			public sealed partial class Kind : AbstractWebInteractiveContentNodeKind<Kind>
			{
				/// <summary>
				/// Entries are produced lazily and in source order on every enumeration. The cast
				/// to PropertyDescriptor on each line makes the inferred pair type match the
				/// sequence's element type.
				/// </summary>
				public new static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertyDescriptors()
				{
					yield return Pair.Create((PropertyDescriptor)AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)AbstractContentNode.NamePropertyDescriptor, AbstractContentNode.NamePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)AbstractWebContentNode.CreatedByPropertyDescriptor, AbstractWebContentNode.CreatedByPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)AbstractWebContentNode.LastModifiedByPropertyDescriptor, AbstractWebContentNode.LastModifiedByPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)AbstractWebContentNode.LastModifiedDatePropertyDescriptor, AbstractWebContentNode.LastModifiedDatePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)AbstractWebContentNode.LastMergedByPropertyDescriptor, AbstractWebContentNode.LastMergedByPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)AbstractWebContentNode.LastMergedDatePropertyDescriptor, AbstractWebContentNode.LastMergedDatePropertyMetadata);
					// From here to the end of this list the names are unqualified. C# lookup
					// searches Kind's own base chain first and only then the enclosing WebScreen
					// and its bases, so the first match decides which member each name binds to.
					yield return Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)PublicPropertyDescriptor, PublicPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)TitlePropertyDescriptor, TitlePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)ImagePropertyDescriptor, ImagePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)HTTPSecurityPropertyDescriptor, HTTPSecurityPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)IntegratedAuthenticationPropertyDescriptor, IntegratedAuthenticationPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)CachePropertyDescriptor, CachePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)IsFrequentDestinationPropertyDescriptor, IsFrequentDestinationPropertyMetadata);
				}
				/// <summary>
				/// This list has eleven entries in source order. The first nine are qualified by
				/// the abstract classes, and the last two by WebScreen.
				/// </summary>
				public new static IEnumerable<CollectionMetadata> GetCollectionMetadatas()
				{
					yield return AbstractNode.LinksCollectionMetadata;
					yield return AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return AbstractContentNode.MetadataCollectionMetadata;
					yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
					yield return AbstractWebContentNode.WidgetsCollectionMetadata;
					yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
					yield return AbstractWebInteractiveContentNode.JavaScriptCollectionMetadata;
					yield return AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
					yield return AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
					// Qualifying with WebScreen binds these names to members of WebScreen, not to
					// any like-named member that Kind's own base chain might supply.
					yield return WebScreen.PermissionsCollectionMetadata;
					yield return WebScreen.ScreenExtendedPropertiesCollectionMetadata;
				}
			}
		}
	}
}
#pragma warning restore CA1024
#pragma warning restore CA1044
#pragma warning restore CA1309
#pragma warning restore CA1708
#pragma warning restore CA1716
#pragma warning restore CA1720
#pragma warning restore CA1720
#pragma warning restore CA1802
#pragma warning restore CA1819
#pragma warning restore CA1822
#pragma warning restore CA5351
