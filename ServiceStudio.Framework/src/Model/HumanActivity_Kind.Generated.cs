/*
 * Declares the collections a human activity node exposes and how each is exported. The Kind yields
 * collection metadata, two collections from the node and activity bases and then six of the
 * activity's own. Static descriptors tie each of those six collections to an accessor lambda and a
 * factory matched to its content: variables, ordered precedence lists, permissions, key filters or
 * parameters. HumanActivity also implements IParentProvider for permissions. Two extra property
 * descriptors of type PreviousValue are registered under fixed names.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Processes.Nodes;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.Model.Implementation.Keys;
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

		partial class HumanActivity : IParentProvider<Interfaces.Permissions.IPermission>
		{

			public sealed partial class Kind : AbstractNamedProcessActivityKind<Kind>
			{

				/// <summary>
				/// Yields eight collection metadata entries lazily: links and activity metadata
				/// first, then the six owned by HumanActivity in the order their export descriptors
				/// are declared below.
				/// </summary>
				protected override IEnumerable<CollectionMetadata> GetCollections()
				{
					// Links come from AbstractNode and Metadata from AbstractProcessActivity, so
					// every activity kind built on these bases can carry them.
					yield return AbstractNode.LinksCollectionMetadata;
					yield return AbstractProcessActivity.MetadataCollectionMetadata;
					// Each of these six metadata fields is also passed to the matching export
					// descriptor below, which keeps the collection list and the export list
					// paired.
					yield return ProcessNodes.HumanActivity.ActivityOutputParametersCollectionMetadata;
					yield return ProcessNodes.HumanActivity.ActivityCallbacksCollectionMetadata;
					yield return ProcessNodes.HumanActivity.ActivityActionsCollectionMetadata;
					yield return ProcessNodes.HumanActivity.PermissionsCollectionMetadata;
					yield return ProcessNodes.HumanActivity.EventFiltersCollectionMetadata;
					yield return ProcessNodes.HumanActivity.ArgumentsCollectionMetadata;
				}
			}

			/// <summary>
			/// A descriptor of type PreviousValue, registered on HumanActivity under the literal
			/// name PreviousEventProviderValue with its own metadata.
			/// </summary>
			public static readonly PropertyDescriptors.PropertyDescriptor PreviousEventProviderValueDescriptor = PropertyDescriptors.PropertyDescriptorFactory.New<HumanActivity, PreviousValue>("PreviousEventProviderValue", PreviousEventProviderValuePropertyMetadata);

			/// <summary>
			/// Built the same way as the descriptor above, under the name
			/// PreviousActivityScreenValue.
			/// </summary>
			public static readonly PropertyDescriptors.PropertyDescriptor PreviousActivityScreenValueDescriptor = PropertyDescriptors.PropertyDescriptorFactory.New<HumanActivity, PreviousValue>("PreviousActivityScreenValue", PreviousActivityScreenValuePropertyMetadata);

			#region Collections
			/// <summary>
			/// Every accessor lambda casts its argument to HumanActivity, so an object of any other
			/// type throws InvalidCastException when read.
			/// </summary>
			public static readonly CollectionExportDescriptor ActivityOutputParametersCollectionDescriptor = CollectionExportDescriptor.NewVariablesDescriptor<HumanActivity, Variables.ActivityOutput>(o => ((HumanActivity)o).ActivityOutputParameters, metadata: ActivityOutputParametersCollectionMetadata);
			/// <summary>
			/// Callbacks and actions both use precedence descriptors with includeKeyMapComponent
			/// set to true, which marks these two ordered collections as carrying a key map
			/// component on export.
			/// </summary>
			public static readonly CollectionExportDescriptor ActivityCallbacksCollectionDescriptor = CollectionExportDescriptor.NewPrecedenceDescriptor<HumanActivity, Flows.AbstractActivityCallback>(o => ((HumanActivity)o).ActivityCallbacks, metadata: ActivityCallbacksCollectionMetadata, includeKeyMapComponent: true);
			public static readonly CollectionExportDescriptor ActivityActionsCollectionDescriptor = CollectionExportDescriptor.NewPrecedenceDescriptor<HumanActivity, AbstractActivityElementAction>(o => ((HumanActivity)o).ActivityActions, metadata: ActivityActionsCollectionMetadata, includeKeyMapComponent: true);
			/// <summary>
			/// Permissions get their own factory, which takes only the owner type and no element
			/// type.
			/// </summary>
			public static readonly CollectionExportDescriptor PermissionsCollectionDescriptor = CollectionExportDescriptor.NewPermissionsDescriptor<HumanActivity>(o => ((HumanActivity)o).Permissions, metadata: PermissionsCollectionMetadata);
			/// <summary>
			/// A filter passes verifyFilters only if it has an attribute, that attribute is an
			/// identifier, and it has a value; for example, a filter with an identifier attribute
			/// but a null Value fails the check.
			/// </summary>
			public static readonly CollectionExportDescriptor EventFiltersCollectionDescriptor = CollectionExportDescriptor.NewKeyFilters<HumanActivity, EventFilter>(o => ((HumanActivity)o).EventFilters, verifyFilters: i => i.Attribute != null && i.Attribute.IsIdentifierAttribute && i.Value != null, metadata: EventFiltersCollectionMetadata);
			/// <summary>
			/// Arguments are exported through the parameter factory, with Argument as the element
			/// type.
			/// </summary>
			public static readonly CollectionExportDescriptor ArgumentsCollectionDescriptor = CollectionExportDescriptor.NewParameterDescriptor<HumanActivity, Argument>(o => ((HumanActivity)o).Arguments, metadata: ArgumentsCollectionMetadata);
			#endregion

		}
	}
}
