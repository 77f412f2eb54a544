/*
 * Declares which properties a web external site node exposes: its Kind yields descriptor and
 * metadata pairs, first the position and disabled flag taken from AbstractNode, then the site's
 * own name, description and fixed URL.
 */
using System.Collections.Generic;

using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;

using BridaNia.Model.Implementation;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
	public static partial class NRNodes
	{
		/// <summary>
		/// This element contains the properties needed to create a
		/// web external site node.
		/// </summary>
		public sealed partial class WebExternalSite : AbstractNode
		{
			#region SubType :: Kind
			public sealed partial class Kind : AbstractNodeKind<WebExternalSite.Kind>
			{
				/// <summary>
				/// The sequence is built lazily through yield, so each enumeration produces the six
				/// pairs again in this fixed order; each descriptor is cast to PropertyDescriptor
				/// so every pair has the same element type.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor,PropertyMetadata>> GetProperties()
				{
					yield return Pair.Create((PropertyDescriptor) NRNodes.AbstractNode.XPropertyDescriptor, NRNodes.AbstractNode.XPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor) NRNodes.AbstractNode.YPropertyDescriptor, NRNodes.AbstractNode.YPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor) NRNodes.AbstractNode.IsDisabledPropertyDescriptor, NRNodes.AbstractNode.IsDisabledPropertyMetadata);
					// From here on the pairs come from WebExternalSite itself rather than
					// AbstractNode.
					yield return Pair.Create((PropertyDescriptor) NRNodes.WebExternalSite.NamePropertyDescriptor, NRNodes.WebExternalSite.NamePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor) NRNodes.WebExternalSite.DescriptionPropertyDescriptor, NRNodes.WebExternalSite.DescriptionPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor) NRNodes.WebExternalSite.FixedURLPropertyDescriptor, NRNodes.WebExternalSite.FixedURLPropertyMetadata);
				}
			}
			#endregion
		}
	}
}
