using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		public sealed partial class WebEntry : AbstractNode, BridaNia.Model.UI.Web.IEntry, IBreakpointable
		{
			#region Private

			protected override void InnerAddModelFeaturesUsages(System.Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptors.PropertyDescriptor> addUsage)
			{
				base.InnerAddModelFeaturesUsages(addUsage);

				// Reports the elements-metadata feature as used as soon as any metadata child has
				// no model feature or a different one; an empty Metadata sequence adds nothing.
				if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
				{
					addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
				}
			}

			internal override void RefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, IImportAdditionalData> additionalDataGetter)
			{
				base.RefreshState(reason, wasSet, additionalDataGetter);

				// Keeps at most one default entry across the whole eSpace: whichever entry was
				// just set to default wins and every other entry is cleared.
				if (IsDefault)
				{
					// Only an explicit set of IsDefault clears the flag on the other entries, so
					// refreshes for other reasons never take the default away from a sibling.
					if (wasSet(IsDefaultPropertyMetadata))
					{
						//make one IsDefault entry
						ModelExtensions.GetAllChildrenOfType<WebEntry>(OwnerESpace)
						               .Where(entry => entry != this && entry.IsDefault)
						               .Apply(entry => entry.IsDefault = false);
					}
				}
				else if (reason == RefreshReason.MergedObject || reason == RefreshReason.ImportedObject)
				{
					//by default make any web entry a default web entry
					if (!ModelExtensions.GetAllChildrenOfType<WebEntry>(OwnerESpace).Any(entry => entry.IsDefault))
					{
						// A merged or imported entry becomes the default only when no entry in the
						// eSpace is one yet, so an existing default is never replaced.
						IsDefault = true;
					}
				}
			}

			public override void OnAfterInit()
			{
				base.OnAfterInit();

				//by default make the web entry a default web entry
				if (!ModelExtensions.GetAllChildrenOfType<WebEntry>(OwnerESpace).Any(entry => entry.IsDefault))
				{
					// Setting IsDefault here runs before any RefreshState, so a brand-new entry in
					// an eSpace with no default ends up as the single default.
					IsDefault = true;
				}
			}
			#endregion
		}
	}
}
