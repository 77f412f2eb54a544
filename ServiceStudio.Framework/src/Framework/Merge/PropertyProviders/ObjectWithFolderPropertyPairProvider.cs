/*
 * Reports a folder difference for a merge match whose objects have a model folder. AppliesTo
 * accepts a match when any side holds such an object. GetExtraProperties then compares the local
 * and foreign folders through their Match objects. Only when a difference results does it yield
 * one FolderPropertyPair carrying the local, foreign and base folders.
 */
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;
using static ServiceStudio.Framework.DependencyInjection.AutoRegistryDependency;
using ServiceStudio.Framework.DependencyInjection.KnownServices;

namespace ServiceStudio.Framework.Merge.PropertyProviders
{
    [BindKnownService(typeof(IMergePropertyPairProvider))]
    public sealed partial class ObjectWithFolderPropertyPairProvider: DependencyInjection.AutoRegistryDependency.Of<IMergePropertyPairProvider,ObjectWithFolderPropertyPairProvider>, IMergePropertyPairProvider
    {
        public bool AppliesTo(Match match)
        {
            return (match.AnyObject is IObjectWithModelFolder);
        }

        /// <see cref="IMergePropertyPairProvider.GetExtraProperties"/>
        public IEnumerable<PropertyPair> GetExtraProperties(Match match)
        {
            IObjectWithModelFolder localObject = match.LocalObject as IObjectWithModelFolder;
            IObjectWithModelFolder foreignObject = match.ForeignObject as IObjectWithModelFolder;

            // If either side is missing or has no model folder, nothing is yielded.
            if (localObject != null && foreignObject != null)
            {
                // Folders are compared by their Match, and a null folder gives a null Match, so
                // two objects without folders count as equal.
                DifferenceType difference = match.CheckDifference<IObjectWithModelFolder>(delegate(IObjectWithModelFolder obj1, IObjectWithModelFolder obj2) { return obj1.Folder?.Match == obj2.Folder?.Match; });
                if (difference != DifferenceType.None)
                {
                    IObjectWithModelFolder baseObject = match.BaseObject as IObjectWithModelFolder;
                    yield return new FolderPropertyPair(match, difference, localObject.Folder, foreignObject.Folder, baseObject?.Folder);
                }
            }
        }
    }
}
