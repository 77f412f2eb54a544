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
			public override string TagName
			{
				get
				{
					// Element name used in the saved XML. Renaming it would stop existing models
					// from loading.
					return "RecordLiteralExpression";
				}
			}
			
			public override string DisplayName
			{
				get
				{
					return "Record";
				}
			}
			
			public override bool ExcludeFromAutoDoc
			{
				get
				{
					return true;
				}
			}
			
			/// <summary>
			/// Both loading and merging build an empty instance from a key. The children are filled
			/// in afterwards.
			/// </summary>
			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
			{
				return new RecordLiteralExpression(key);
			}
			
			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
			{
				return new RecordLiteralExpression(key);
			}
			
			public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
			{
				get
				{
					// Flags this kind both as an Entity software unit and as a non-model element.
					return BridaNia.Model.Implementation.SoftwareUnitClass.Entity | BridaNia.Model.Implementation.SoftwareUnitClass.NonModelElement;
				}
			}
			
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
					return Enumerable.Empty<Triplet<string, bool, string>>();
				}
			}
			
		    /// <summary>
		    /// Must list the same collection as ChildCollections on the instance.
		    /// </summary>
		    public override IEnumerable<ServiceStudio.Model.CollectionMetadata> Children
		    {
		        get
		        {
			        yield return RecordLiteralExpression.FieldsCollectionMetadata;
		        }
		    }
		}
	}
}
