/*
 * Exposes WebExternalSite through the IFlowNode and IExternalSite interfaces using explicit
 * implementations that forward to the node's own members. Child collections are handed out as
 * SequenceOfModelObjects wrappers over a delegate that returns the node's sequence, with an
 * identity conversion for each element. Interface writes go through the same property setters as
 * direct use, so the normalization, locking and change recording in the generated part still
 * apply.
 */
using BridaNia.ObjectKeys;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using static ServiceStudio.Model.ESpace;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Enumerations;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		public sealed partial class WebExternalSite : AbstractNode, IWebDestination
		{
			#region IFlowNode

			ISequence<IMetadata> IFlowNode.Metadata
			{
				get
				{
					// A lambda is passed instead of the sequence itself, so Metadata is read when
					// the wrapper invokes it, not when this getter runs.
					return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
				}
			}

			IEnumerable<ITextResource> IFlowNode.TextResources
			{
				get
				{
					IEnumerable<ITextResource> result = TextResources?.Resources;
					// TextResources may be null, and then the null-conditional gives null, so
					// callers get an empty sequence rather than null.
					return result ?? Enumerable.Empty<ITextResource>();
				}
			}

			T IFlowNode.CreateMetadata<T>(string name, string managedBy)
			{
				// The caller chooses which metadata type T is created; this node is passed to the
				// factory as the first argument and the second argument is left null.
				return API.ModelFactory.Create<T>(this, null, name, managedBy);
			}

			void IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
			{
				// The enumeration culture is converted to a CultureInfo so that the node's
				// existing translation method can be reused.
				CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			}
			void IFlowNode.SetTranslationBehavior(string id, TranslationBehavior behavior)
			{
				CreateOrUpdateTranslationBehavior(id, behavior);
			}

			#endregion

			#region IExternalSite

			string BridaNia.Model.UI.Web.IExternalSite.CreatedBy { get { return CreatedBy; } set { CreatedBy = value; } }
			string BridaNia.Model.UI.Web.IExternalSite.Description { get { return Description; } set { Description = value; } }
			bool BridaNia.Model.UI.Web.IExternalSite.IsFrequentDestination { get { return IsFrequentDestination; } set { IsFrequentDestination = value; } }
			string BridaNia.Model.UI.Web.IExternalSite.LastMergedBy { get { return LastMergedBy; } set { LastMergedBy = value; } }
			DateTime BridaNia.Model.UI.Web.IExternalSite.LastMergedDate { get { return LastMergedDate; } set { LastMergedDate = value; } }
			string BridaNia.Model.UI.Web.IExternalSite.LastModifiedBy { get { return LastModifiedBy; } set { LastModifiedBy = value; } }
			DateTime BridaNia.Model.UI.Web.IExternalSite.LastModifiedDate { get { return LastModifiedDate; } set { LastModifiedDate = value; } }
			/// <summary>
			/// The setter goes through SetName, so the value is stripped of newlines, may be
			/// altered by name-clash resolution and triggers the before-name-change callback.
			/// </summary>
			string BridaNia.Model.UI.Web.IExternalSite.Name { get { return Name; } set { SetName(value); } }
			/// <summary>
			/// The interface's URL is stored in the FixedURL property.
			/// </summary>
			string BridaNia.Model.UI.Web.IExternalSite.URL { get { return FixedURL; } set { FixedURL = value; } }
			ISequence<BridaNia.Model.IInputParameter> BridaNia.Model.UI.Web.IExternalSite.InputParameters
			{
				get
				{
					return new SequenceOfModelObjects<BridaNia.Model.IInputParameter, Variables.ConstantDBInputParameter>(() => InputParameters, c => c);
				}
			}

			BridaNia.Model.IInputParameter BridaNia.Model.UI.Web.IExternalSite.CreateInputParameter(string name, IKey key)
			{
				// The key is converted to an object key, and the new parameter is constructed with
				// this node as its first argument.
				return new Variables.ConstantDBInputParameter(this, AbstractObject.ToObjectKey(key), name);
			}
			#endregion
		}
	}
}
