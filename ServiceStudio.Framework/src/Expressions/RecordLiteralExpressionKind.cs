/*
 * Describes record literal expressions to the model's property machinery: the property list holds
 * a single descriptor paired with its metadata, and the runtime property list is empty.
 */
#pragma warning disable 1591
using ServiceStudio.Scope;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using System.Linq;
using System.Collections.Generic;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model;
using C5;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Commands;

namespace ServiceStudio.Expressions
{
	public partial class RecordLiteralExpression
	{
		public sealed partial class Kind: AbstractObjectExpressionKind<RecordLiteralExpression.Kind>
		{
			
			/// <summary>
			/// An iterator, so the pair is built anew on each enumeration rather than stored.
			/// </summary>
			public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
			{
				get
				{
					// Only the expression type is exposed as a property. Fields are reached as
					// children.
					yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ExpressionTypePropertyDescriptor, ExpressionTypePropertyMetadata);
				}
			}

			public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
			{
				get
				{
					// An empty sequence rather than null, so callers can enumerate it with no null
					// check.
					return Enumerable.Empty<Triplet<string, bool, string>>();
				}
			}
		}
	}
}
