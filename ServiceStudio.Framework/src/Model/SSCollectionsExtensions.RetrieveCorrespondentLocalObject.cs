using System;
using System.Diagnostics.CodeAnalysis;

using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class SSCollectionsExtensions
    {
        /// <summary>
        /// Returns the correspondent type of a foreign element in the local eslapace.
        /// This can be done in 3 ways:
        /// - If the type is eSpace-local, return it (IsLocal() == true)
        /// - If the type is a dependent eSpace, use the ExporterDependency to get the correspondentobject
        /// - If the type is a provider eSpace, use the matched references provider namespace
        /// </summary>
        /// <typeparam name="Type"></typeparam>
        /// <param name="foreign"></param>
        /// <returns></returns>
        public static Type RetrieveCorrespondentLocalObject<Type>(this Type foreign)
            where Type : AbstractObject
        {

            // A local object is returned unchanged. Otherwise the cast needs Match.LocalObject to
            // be of the same type as foreign, or it throws InvalidCastException.
            Type result = foreign.IsLocal() ? foreign : (Type)foreign.Match.LocalObject;

            return result;
        }

        /// <summary>
        /// True when the object is on the local side of the merge: it has no match, or its match's
        /// local object is the object itself.
        /// </summary>
        private static bool IsLocal(this AbstractObject obj)
        {
            return obj.Match == null || obj.Match.IsLocalObject(obj);
        }
    }
}
