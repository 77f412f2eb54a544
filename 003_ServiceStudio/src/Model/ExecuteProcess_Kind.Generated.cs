using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Processes.Nodes;
using BridaNia.Model.Common;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Attributes;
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

		partial class ExecuteProcess
		{

			public sealed partial class Kind : AbstractNamedProcessActivityKind<Kind>
			{

				/// <summary>
				/// Lists the child collections an execute-process node carries: its links, its
				/// metadata and the arguments passed to the launched process. The end node's kind
				/// overrides no collections here, so this node and the human activity are the only
				/// ones shown with child collections of their own.
				/// </summary>
				protected override IEnumerable<CollectionMetadata> GetCollections()
				{
					yield return AbstractNode.LinksCollectionMetadata;
					yield return AbstractProcessActivity.MetadataCollectionMetadata;
					yield return ProcessNodes.ExecuteProcess.ArgumentsCollectionMetadata;
				}

				/// <summary>
				/// Each pair binds a descriptor to the metadata the kind keeps for that saved
				/// property. The list runs from the general to the specific: node position and
				/// disabled flag, then the authoring fields shared by all process activities, then
				/// the named-activity fields, then this node's own fields.
				/// </summary>
				protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetProperties()
				{
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.CreatedByPropertyDescriptor, AbstractProcessActivity.CreatedByPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.LastModifiedByPropertyDescriptor, AbstractProcessActivity.LastModifiedByPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.LastModifiedDatePropertyDescriptor, AbstractProcessActivity.LastModifiedDatePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.LastMergedByPropertyDescriptor, AbstractProcessActivity.LastMergedByPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.LastMergedDatePropertyDescriptor, AbstractProcessActivity.LastMergedDatePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNamedProcessActivity.DescriptionPropertyDescriptor, AbstractNamedProcessActivity.DescriptionPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNamedProcessActivity.LabelPropertyDescriptor, AbstractNamedProcessActivity.LabelPropertyMetadata);
					// From here on the properties belong to the execute-process node itself. The
					// label and description above come from the named-activity base.
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.ExecuteProcess.NamePropertyDescriptor, ProcessNodes.ExecuteProcess.NamePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.ExecuteProcess.ProcessPropertyDescriptor, ProcessNodes.ExecuteProcess.ProcessPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.ExecuteProcess.CustomNamePropertyDescriptor, ProcessNodes.ExecuteProcess.CustomNamePropertyMetadata);
					// A flag read together with CustomName. Keep the two pairs next to each other
					// so the pair stays easy to find.
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.ExecuteProcess.CustomNameIsSuffixPropertyDescriptor, ProcessNodes.ExecuteProcess.CustomNameIsSuffixPropertyMetadata);
				}

				/// <summary>
				/// Each triplet gives a name, a flag and a type name for a value that expressions
				/// can read while the process runs.
				/// </summary>
				protected override IEnumerable<Triplet<string, bool, string>> GetRuntimeAttributes()
				{
					// ClosedInstant carries the DateTime type. The same name, flag and type are
					// declared in ExecuteProcessScopeEntry, so both places must change together.
					yield return Triplet.Create<string, bool, string>("ClosedInstant", true, "DateTime");
					// ActivityId passes an empty type name, unlike ClosedInstant. It has no
					// matching entry in ExecuteProcessScopeEntry.
					yield return Triplet.Create<string, bool, string>("ActivityId", true, "");
				}
			}
		}
	}
}
