using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Model.API.V1;
using ServiceStudio.ModelEvents;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using static ServiceStudio.Framework.Merge.MergeUnitCheckHelper;
using BridaNiaModel = BridaNia.Model;

namespace ServiceStudio.Model.API
{
    /// <summary>
    /// Provides utility methods to work with the Service Studio Model API
    /// </summary>
    internal static class ModelAPI
    {
        /// <summary>
        /// Discovers the Model classes in the assemblies specified.
        /// If the assemblies are not supplied, then the current assembly will be used.
        /// </summary>
        public static void DiscoverTypes(IEnumerable<Assembly> assemblies)
        {
            // Event handlers are registered before model classes are discovered.
            DiscoverModelEventsHandlers(assemblies);
            ModelFactory.DiscoverModelClasses<BridaNia.Model.IObjectSignature>(assemblies);
        }

        /// <summary>
        /// Find and registers all ModelEventHandlers in assemblies
        /// </summary>
        private static void DiscoverModelEventsHandlers(IEnumerable<Assembly> assemblies)
        {
            assemblies.Apply(asm =>
            {
                TypeLoader.DiscoverTypesInAssembly(asm, type =>
                {
                    // Each non-abstract IModelEventsHandler type needs a public parameterless
                    // constructor, because Activator creates it.
                    if (!type.IsAbstract)
                    {
                        ModelEventsHandler.RegisterModelEventsHandler(new ModelEventsHandlerWrapper(Instantiate<BridaNia.Model.Events.IModelEventsHandler>(type)));
                    }
                },
                typeof(BridaNia.Model.Events.IModelEventsHandler));
            });
        }

        private static T Instantiate<T>(Type type)
        {
            return (T)Activator.CreateInstance(type);
        }

        /// <summary>
        /// Merge model objects from sourceESpace or any of its dependencies, into targetESpace.
        /// Generally objects do not need to exist in source, or target espace, a merge can compensate for object creation, modification and deletion.
        /// </summary>
        /// <param name="objects">objects to merge</param>
        /// <param name="sourceESpace">ESpace containing the objects</param>
        /// <param name="targetESpace">ESpace to merge objects into</param>
        /// <param name="getIncludeDependencies">function to verify, for a given object, if it's dependencies need to be merged</param>
        /// <param name="getIncludeChildren">function to verify, for a given object, if it's children need to be merged</param>
        /// <param name="pairings">source espace objects to match with predetermined local target objects</param>
        /// <returns>merged model objects</returns>
        internal static IEnumerable<AbstractObject> Merge(
            IEnumerable<AbstractObject> objects,
            AbstractObject sourceESpace,
            AbstractObject targetESpace,
            Func<AbstractObject, bool> getIncludeDependencies,
            Func<AbstractObject, bool> getIncludeChildren,
            IEnumerable<(AbstractObject sourceObject, AbstractObject localObject)> pairings
        )
        {
            // Empty or null input returns an empty result before the eSpaces are checked.
            if (objects.IsNullOrEmpty())
            {
                return Enumerable.Empty<AbstractObject>();
            }
            if (sourceESpace == targetESpace)
            {
                throw new ArgumentException("The source and target eSpace cannot be the same");
            }
            // The match tree is disposed at the end of the method, after the local objects have
            // been read from it.
            using var mergeContext = new MatchTree(targetESpace, sourceESpace);
            mergeContext.IsProgrammaticMerge = true;
            // Treat this merge as a modification, so the merge performed on collections integrates the inserted objects on the local ESpace, instead of
            // directly incorporating the inserted object on a collection present on the merge source.
            mergeContext.TreatMergeAsModification = true;

            if (pairings != null)
            {
                // Pair manually specified pairing overrides
                foreach (var (sourceObject, localObject) in pairings)
                {
                    // Explicit pairings are matched under the source parent's match before the
                    // merge runs. Each source object must therefore have a parent that already has
                    // a Match.
                    Match.Create(sourceObject.GetParent().Match, mergeContext, localObject, sourceObject);
                }
            }

            foreach (var obj in objects)
            {
                bool includeDependencies = getIncludeDependencies(obj);
                bool includeChildren = getIncludeChildren(obj);
                // Set merge unit checkboxes on object itself, dependencies if selected, and children if selected (include dependencies for children objects if dependencies are selected)
                MergeUtils.SetIsChecked(obj.Match, true.ToMergeUnitCheck(), includeDependencies,
                    includeChildren, includeChildren);
            }

            mergeContext.Merge();

            // Returns the local counterpart of each input, in input order, as a list so it is
            // fixed now rather than evaluated later.
            return objects.Select(o => o.Match.LocalObject).ToList();
        }

    }
}
