/*
 * Lists the properties of the execute-process node kind in layers, in a fixed order. The list
 * starts with node position and the disabled flag. It then gives the activity audit fields, then
 * the Description and Label shared by named activities, and last the fields specific to
 * ExecuteProcess. The first eight pairs match those of the End kind; named-activity and
 * process-execution fields take the place of End's TerminateProcess.
 */
using System;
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

		partial class ExecuteProcess
		{

			public sealed partial class Kind : AbstractNamedProcessActivityKind<Kind>
			{

				/// <summary>
				/// Yields fourteen descriptor and metadata pairs lazily, in the order written; any
				/// consumer that depends on position sees them in exactly this sequence.
				/// </summary>
				protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetProperties()
				{
					// These first three pairs come from AbstractNode and describe placement on the
					// canvas and whether the node is disabled.
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
					// The five audit pairs record who created, last modified and last merged the
					// node, and when, and are inherited from AbstractProcessActivity.
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.CreatedByPropertyDescriptor, AbstractProcessActivity.CreatedByPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.LastModifiedByPropertyDescriptor, AbstractProcessActivity.LastModifiedByPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.LastModifiedDatePropertyDescriptor, AbstractProcessActivity.LastModifiedDatePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.LastMergedByPropertyDescriptor, AbstractProcessActivity.LastMergedByPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.LastMergedDatePropertyDescriptor, AbstractProcessActivity.LastMergedDatePropertyMetadata);
					// Description and Label come from AbstractNamedProcessActivity, the base this
					// kind derives from through AbstractNamedProcessActivityKind.
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNamedProcessActivity.DescriptionPropertyDescriptor, AbstractNamedProcessActivity.DescriptionPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNamedProcessActivity.LabelPropertyDescriptor, AbstractNamedProcessActivity.LabelPropertyMetadata);
					// From here on, the pairs are declared on ExecuteProcess itself: Name, the
					// Process it runs, and a custom name with a flag on whether it is used as a
					// suffix.
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.ExecuteProcess.NamePropertyDescriptor, ProcessNodes.ExecuteProcess.NamePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.ExecuteProcess.ProcessPropertyDescriptor, ProcessNodes.ExecuteProcess.ProcessPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.ExecuteProcess.CustomNamePropertyDescriptor, ProcessNodes.ExecuteProcess.CustomNamePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.ExecuteProcess.CustomNameIsSuffixPropertyDescriptor, ProcessNodes.ExecuteProcess.CustomNameIsSuffixPropertyMetadata);
				}
			}
		}
	}
}
