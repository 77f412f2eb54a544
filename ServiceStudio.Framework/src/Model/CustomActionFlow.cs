/*
 * Exposes a custom action flow through the public IFlow and IAction interfaces by forwarding to
 * the flow's own members. Scalar properties read and write the underlying properties directly.
 * Model sequences are wrapped in SequenceOfModelObjects with an identity conversion, which lets
 * interface callers see metadata, input parameters and local variables as their interface types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using C5;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Integrations;
using BridaNia.Model.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.CrashAPI;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Extensions;
using nro = ServiceStudio.Model.NRNodes;


namespace ServiceStudio.Model
{
	public static partial class Flows
	{
		public partial class CustomActionFlow : IFlow, IExposedAction
		{

			#region IExposedFlow

			String IFlow.CreatedBy { get { return CreatedBy; } set { CreatedBy = value; } }
			String IFlow.Description { get { return Description; } set { Description = value; } }
			String IFlow.LastMergedBy { get { return LastMergedBy; } set { LastMergedBy = value; } }
			DateTime IFlow.LastMergedDate { get { return LastMergedDate; } set { LastMergedDate = value; } }
			String IFlow.LastModifiedBy { get { return LastModifiedBy; } set { LastModifiedBy = value; } }
			DateTime IFlow.LastModifiedDate { get { return LastModifiedDate; } set { LastModifiedDate = value; } }
			IEnumerable<String> IFlow.TextResourcesIds { get { return GetTextResourcesIds(); } }

			ISequence<IMetadata> IFlow.Metadata
			{
				// The getter lambda is evaluated on each access, so the wrapper reflects the
				// current Metadata rather than a snapshot. The element conversion is the identity.
				get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c); }
			}
			/// <summary>
			/// Returns an empty sequence when the flow has no TextResources object or its Resources
			/// is null.
			/// </summary>
			IEnumerable<ITextResource> IFlow.TextResources { get { return TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); } }

			/// <summary>
			/// A new metadata object is created through ModelFactory with this flow as parent, a
			/// null second argument, the given name, and managedBy as its only extra constructor
			/// argument.
			/// </summary>
			T IFlow.CreateMetadata<T>(String name, String managedBy) { return ModelFactory.Create<T>(this, null, name, new object[] { managedBy }); }
			/// <summary>
			/// The public Culture value is converted to a CultureInfo before the translation is
			/// created or updated.
			/// </summary>
			void IFlow.CreateOrUpdateTranslation(Culture culture, String id, String value) { CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value); }
			void IFlow.SetTranslationBehavior(String id, TranslationBehavior behavior) { CreateOrUpdateTranslationBehavior(id, behavior); }
			#endregion

			#region IAction
			ISequence<BridaNia.Model.IInputParameter> BridaNia.Model.Logic.IAction.InputParameters
			{
				get { return new SequenceOfModelObjects<BridaNia.Model.IInputParameter, Variables.CustomActionInput>(() => InputParameters, c => c); }
			}
			ISequence<BridaNia.Model.ILocalVariable> BridaNia.Model.Logic.IAction.LocalVariables
			{
				get { return new SequenceOfModelObjects<BridaNia.Model.ILocalVariable, Variables.LocalVariable>(() => LocalVariables, c => c); }
			}
		#endregion
		}
	}
}
