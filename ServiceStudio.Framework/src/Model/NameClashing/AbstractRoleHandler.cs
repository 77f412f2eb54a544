/*
 * Gathers the names a role may not take from three sources. The first is the other roles in the
 * eSpace. The second is names tied to role actions, built from the Check, Grant and Revoke
 * prefixes with the Role suffix. The third is names left after removing the "Not " prefix from
 * certain exception names.
 */
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using EntityActions = ServiceStudio.Model.EntityActions;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model.NameClashing
{
    public sealed class AbstractRoleHandler : ObjectWithAbstractElementActionSignaturesAbstractHandler<AbstractRoleHandler, AbstractRole>
    {
        private static readonly Pair<string, string>[] AllRoleActionsPrefixesAndSuffixes;

        /// <summary>
        /// Only the first entry is read. Its trailing space is part of the match and of the length
        /// removed.
        /// </summary>
        private static readonly string[] AllRoleExceptions;

        static AbstractRoleHandler()
        {
            AllRoleActionsPrefixesAndSuffixes = new[]
            {
                Pair.Create("Check", "Role"),
                Pair.Create("Grant", "Role"),
                Pair.Create("Revoke", "Role"),
            };
            AllRoleExceptions = new[] { "Not " };
        }

        public override IEnumerable<string> GetNamesToNameClash(AbstractRole clashAgainst, AbstractObject parent)
        {
            // Starts with a concrete list that the later AddRange calls append to. The role itself
            // is excluded, and duplicates are kept.
            List<string> clashNames = new List<string>(clashAgainst.OwnerESpace.GetAllChildrenOfType<AbstractRole>().Where(
                                                                    role => role != clashAgainst).Select(role => role.Name));
            
            clashNames.AddRange(GetAdditionalNamesToClash<AbstractRoleAction>(clashAgainst.OwnerESpace, AllRoleActionsPrefixesAndSuffixes));

            // An exception named "Not Manager" reserves "Manager". RoleException instances and the
            // exception keyed FixedKeys.NotRegisteredException are skipped. StartsWith without a
            // comparison argument uses the current culture.
            clashNames.AddRange(clashAgainst.OwnerESpace.GetAllChildrenOfType<AbstractException>().Where(
                                                                            exception => exception.Name.StartsWith(AllRoleExceptions[0])
                                                                            && !(exception is RoleException) 
                                                                            && exception.Key != FixedKeys.NotRegisteredException).Select(exception => exception.Name.Substring(AllRoleExceptions[0].Length)));

            return clashNames;
        }
    }
}
