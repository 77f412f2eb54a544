/*
 * Lists the properties of the End process node kind, in a fixed order. The list begins with the
 * node's canvas position and disabled flag. It continues with the creation, modification and merge
 * audit fields taken from the activity base. It ends with End's own TerminateProcess property.
 * Enumerating the kind passes the base enumeration through unchanged.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Processes.Nodes;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.Model.Implementation.Keys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio;
using ServiceStudio.CopyPaste;
using ServiceStudio.UserSettings;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
	partial class ProcessNodes
	{

		partial class End
		{

			public sealed partial class Kind : AbstractProcessActivityKind<Kind>
			{

				/// <summary>
				/// Yields nine descriptor and metadata pairs lazily, in the order shown, so
				/// anything that walks them sees node fields first, then activity audit fields,
				/// then End's own property.
				/// </summary>
				protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetProperties()
				{
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.AbstractProcessActivity.CreatedByPropertyDescriptor, ProcessNodes.AbstractProcessActivity.CreatedByPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.AbstractProcessActivity.LastModifiedByPropertyDescriptor, ProcessNodes.AbstractProcessActivity.LastModifiedByPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.AbstractProcessActivity.LastModifiedDatePropertyDescriptor, ProcessNodes.AbstractProcessActivity.LastModifiedDatePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.AbstractProcessActivity.LastMergedByPropertyDescriptor, ProcessNodes.AbstractProcessActivity.LastMergedByPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.AbstractProcessActivity.LastMergedDatePropertyDescriptor, ProcessNodes.AbstractProcessActivity.LastMergedDatePropertyMetadata);
					// TerminateProcess is the only property here declared on End itself; every
					// pair before it comes from AbstractNode or AbstractProcessActivity.
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.End.TerminateProcessPropertyDescriptor, ProcessNodes.End.TerminateProcessPropertyMetadata);
				}

				/// <summary>
				/// Re-yields each entry of the base enumerator in the same order without filtering
				/// or adding any.
				/// </summary>
				public override IEnumerator<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetEnumerator() {
				// The using block disposes the base enumerator both when the loop finishes and
				// when a caller stops iterating early and disposes this iterator.
				using (var entries = base.GetEnumerator()) {
				while (entries.MoveNext())
				yield return entries.Current;
				}
				}
			}
		}
	}
}
