/*
 * Handles objects whose names must also avoid the names implied by action signatures.
 * GetAdditionalNamesToClash collects every IGlobalExecuteActionTarget under a parent and drops
 * those of the excluded type. InnerGetAdditionalNamesToClash then strips each matching prefix and
 * suffix from their names to recover the implied names.
 */
using ServiceStudio.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.ModelExtensions;

namespace ServiceStudio.Model.NameClashing
{

    /// <summary>
    /// Handles name clash of Web Screens and Web Flows and other objects, taking into account the action signatures defined inside
    /// </summary>
    public abstract class ObjectWithAbstractElementActionSignaturesAbstractHandler<ConcreteType, ObjectType> : AutoRegistryNameClashHandler<ConcreteType, ObjectType, AbstractObject>
        where ConcreteType : ObjectWithAbstractElementActionSignaturesAbstractHandler<ConcreteType, ObjectType>, new()
        where ObjectType : AbstractObject
    {
        protected IEnumerable<string> GetAdditionalNamesToClash<ExceptType>(AbstractObject nameclashParent, IEnumerable<Pair<string, string>> actionSignaturePrefixesAndSuffixes)
        {
            // The targets are copied into a list once, so each prefix/suffix pair in the nested
            // query below iterates the same snapshot.
            List<IGlobalExecuteActionTarget> allActionsToPossibleClash = new List<IGlobalExecuteActionTarget>(nameclashParent.GetAllChildrenOfType<IGlobalExecuteActionTarget>().Where(action => !(action is ExceptType)));

            return InnerGetAdditionalNamesToClash(allActionsToPossibleClash, actionSignaturePrefixesAndSuffixes);
        }

        IEnumerable<string> InnerGetAdditionalNamesToClash(List<IGlobalExecuteActionTarget> allActionsToPossibleClash, IEnumerable<Pair<string, string>> actionSignaturePrefixesAndSuffixes)
        {
            // Crosses every prefix/suffix pair with every action. A name that starts with First
            // and ends with Second yields the text between them. For example, the pair ("Launch",
            // "") and an action "LaunchOrder" give "Order". Actions with a null name are skipped.
            // A name matching several pairs yields one entry per pair, so duplicates are possible.
            return from prefixAndSuffix in actionSignaturePrefixesAndSuffixes
                   from action in allActionsToPossibleClash
                   select new
                   {
                       prefixAndSuffix,
                       action
                   } into a
                   where a.action.AsAbstractObject.Name != null && a.action.AsAbstractObject.Name.StartsWith(a.prefixAndSuffix.First) && a.action.AsAbstractObject.Name.EndsWith(a.prefixAndSuffix.Second)
                   select a.action.AsAbstractObject.Name.Substring(a.prefixAndSuffix.First.Length, a.action.AsAbstractObject.Name.Length - a.prefixAndSuffix.First.Length - a.prefixAndSuffix.Second.Length);
        }
    }
}
