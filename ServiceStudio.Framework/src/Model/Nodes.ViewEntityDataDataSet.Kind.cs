/*
 * Describes the ViewEntityDataDataSet node kind with a fixed list of property descriptor and
 * metadata pairs and a fixed list of supported output parameters. The property list never consults
 * the base kind, so it alone decides which inherited properties this kind exposes and in what
 * order. Warning 109 is off for the file and restored after it.
 */
#pragma warning disable 109

using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

using BridaNia.RuntimeCommon;

using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;


namespace ServiceStudio.Model {
	public static partial class Nodes {

		
		public partial class ViewEntityDataDataSet : AbstractDataSet {


			public sealed partial class Kind : AbstractDataSetKind<ViewEntityDataDataSet.Kind> {						
				#region Overrides

				#region Collections metadata

				#endregion


				/// <summary>
				/// Each pair couples a static descriptor with its matching metadata from the class
				/// that declares it: the AbstractNode ones first, then AbstractQuery, then
				/// AbstractDataSet.
				/// </summary>
				protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> BasePropertyDescriptorAndMetadatas {
					get {
						// The cast to PropertyDescriptor makes each Pair.Create infer exactly the
						// Pair<PropertyDescriptor, PropertyMetadata> element type this iterator
						// yields.
						yield return Pair.Create((PropertyDescriptor)AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);						
						yield return Pair.Create((PropertyDescriptor)AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);						
						yield return Pair.Create((PropertyDescriptor)AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);						
						yield return Pair.Create((PropertyDescriptor)AbstractQuery.NamePropertyDescriptor, AbstractQuery.NamePropertyMetadata);						
						yield return Pair.Create((PropertyDescriptor)AbstractQuery.DescriptionPropertyDescriptor, AbstractQuery.DescriptionPropertyMetadata);						
						yield return Pair.Create((PropertyDescriptor)AbstractQuery.TimeoutPropertyDescriptor, AbstractQuery.TimeoutPropertyMetadata);						
						yield return Pair.Create((PropertyDescriptor)AbstractQuery.CachePropertyDescriptor, AbstractQuery.CachePropertyMetadata);						
						yield return Pair.Create((PropertyDescriptor)AbstractQuery.MaxRecordsPropertyDescriptor, AbstractQuery.MaxRecordsPropertyMetadata);						
						yield return Pair.Create((PropertyDescriptor)AbstractQuery.TestMaxRecordsPropertyDescriptor, AbstractQuery.TestMaxRecordsPropertyMetadata);						
						yield return Pair.Create((PropertyDescriptor)AbstractQuery.TypePropertyDescriptor, AbstractQuery.TypePropertyMetadata);						
						yield return Pair.Create((PropertyDescriptor)AbstractQuery.CreatedByPropertyDescriptor, AbstractQuery.CreatedByPropertyMetadata);						
						yield return Pair.Create((PropertyDescriptor)AbstractQuery.LastModifiedByPropertyDescriptor, AbstractQuery.LastModifiedByPropertyMetadata);						
						yield return Pair.Create((PropertyDescriptor)AbstractQuery.LastModifiedDatePropertyDescriptor, AbstractQuery.LastModifiedDatePropertyMetadata);						
						yield return Pair.Create((PropertyDescriptor)AbstractQuery.LastMergedByPropertyDescriptor, AbstractQuery.LastMergedByPropertyMetadata);						
						yield return Pair.Create((PropertyDescriptor)AbstractQuery.LastMergedDatePropertyDescriptor, AbstractQuery.LastMergedDatePropertyMetadata);						
						// The last two entries come from AbstractDataSet, so they follow all the
						// query properties.
						yield return Pair.Create((PropertyDescriptor)AbstractDataSet.IsClientSidePropertyDescriptor, AbstractDataSet.IsClientSidePropertyMetadata);						
						yield return Pair.Create((PropertyDescriptor)AbstractDataSet.StartIndexPropertyDescriptor, AbstractDataSet.StartIndexPropertyMetadata);
					}
				}

				/// <summary>
				/// Each triplet gives a parameter name, a flag and a type name. This kind offers
				/// exactly two parameters, and the flag is false on both.
				/// </summary>
				protected override IEnumerable<Triplet<string,bool,string>> SupportedOutputParameters {
					get {
						yield return Triplet.Create("List", false, "RecordList");						
						// Count is declared as LongInteger, next to the RecordList output above.
						yield return Triplet.Create("Count", false, "LongInteger");
					}
				}
				#endregion
								
			}
		}
	}
}
#pragma warning restore 109
