/*
 * Records a difference in an object's folder found during a merge. The local and foreign folders
 * are kept as fields. Their display names, together with the base folder's, go to the base pair
 * under the property name "Folder".
 */
using BridaNia.Model.Implementation;
using static ServiceStudio.Framework.DependencyInjection.AutoRegistryDependency;
using ServiceStudio.Framework.DependencyInjection.KnownServices;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;

namespace ServiceStudio.Framework.Merge.PropertyProviders
{
    public sealed partial class ObjectWithFolderPropertyPairProvider : Of<IMergePropertyPairProvider, ObjectWithFolderPropertyPairProvider>, IMergePropertyPairProvider
    {
		private sealed partial class FolderPropertyPair : MergeExtraPropertyPair
		{
			internal AbstractModelFolder localFolder;
			internal AbstractModelFolder foreignFolder;
			public FolderPropertyPair(Match match, DifferenceType difference, AbstractModelFolder localFolder, AbstractModelFolder foreignFolder, AbstractModelFolder baseFolder)
			: base(match, "Folder", localFolder?.DisplayName, foreignFolder?.DisplayName, baseFolder?.DisplayName, difference, false)
			{
				this.localFolder = localFolder;
				this.foreignFolder = foreignFolder;
			}

			/// <summary>
			/// With both folders set, the report reads as a move from local to foreign. With only
			/// local set, it reads as moved out of a folder. Otherwise the foreign folder's name is
			/// used, so that folder is expected to be set.
			/// </summary>
			public override string GetARRDifferenceReport()
			{
				if (localFolder != null && foreignFolder != null)
				{
					return $"Moved from folder '{localFolder.DisplayName}' to '{foreignFolder.DisplayName}'";
				}
				if (localFolder != null)
				{
					return $"Moved out of folder '{localFolder.DisplayName}'";
				}
				return $"Moved to folder '{foreignFolder.DisplayName}'";
			}
		}
    }
}
