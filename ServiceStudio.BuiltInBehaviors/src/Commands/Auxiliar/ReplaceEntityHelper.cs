/*
 * Rebinds a data set or aggregate from the entities it currently queries to a newly chosen entity
 * and the entities that entity references, then updates the model objects that depended on the old
 * ones. ReplaceData gathers the attributes actually in use and calls MapEntities to pair origin
 * entities and attributes with target ones. It hands both maps to an
 * AbstractDataSet.ReplacementPlan, executes the plan, and then patches implicit-parameter holders
 * and static-entity expressions that the plan does not cover. Entities are paired by mutual best
 * score, and attributes through a cascade of name, identifier, type-and-length, type and name
 * rules that skip target attributes already taken. A separate group of string helpers builds
 * old-to-new name replacement tables from "Get"-prefixed dataset names, and all progress goes to
 * one trace switch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model.Logic.Aggregates;
using ServiceStudio.Common;
using BridaNia.Model.Data;
using ServiceStudio.Model;
using static ServiceStudio.Model.BasicTypes;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using CollectionsExtensions = BridaNia.RuntimeCommon.CollectionsExtensions;
using DateTime = ServiceStudio.Model.BasicTypes.DateTime;

namespace ServiceStudio.Commands.Auxiliar {
    /// <summary>
    /// All members are static and no state is kept between calls apart from the fixed constants,
    /// the compatibility table and the trace switch; results leave through return values and out
    /// parameters.
    /// </summary>
    public static class ReplaceEntityHelper {
        /// <summary>
        /// Required leading text of dataset names in both naming-table builders; it is stripped off
        /// to get the base name, so "GetOrders" yields "Orders".
        /// </summary>
        private const string DatasetNamePrefix = "Get";
        /// <summary>
        /// Appended after a dot to form the ".List" replacement for a data action's output object
        /// in the data-action source table.
        /// </summary>
        private const string DatasetList = "List";

        /// <summary>
        /// Single trace switch that every StartOperation, WriteLine and indentation call in this
        /// class writes through; operations opened on it are closed on each return path, so the
        /// trace nesting stays balanced.
        /// </summary>
        private static readonly TraceSwitch ReplaceDataTrace = new OSTraceSwitch("ReplaceData", null);


        // A dictionary that for each type maps to the list of types that it is compatible with.
        private static readonly Dictionary<AbstractTypeKind, IEnumerable<AbstractTypeKind>> TypeCompatibility = new Dictionary<AbstractTypeKind, IEnumerable<AbstractTypeKind>>
        {
            { DateTime.Kind.Instance, new AbstractTypeKind[] { Date.Kind.Instance, Time.Kind.Instance } },
            { Date.Kind.Instance, new AbstractTypeKind[] { DateTime.Kind.Instance  } },
            { Time.Kind.Instance, new AbstractTypeKind[] { DateTime.Kind.Instance  } }
        };

        /// <summary>
        /// Calculates a mapping between the attributes of two entities:
        /// origin entity and target entity. Giving a dictionary that maps
        /// the attributes of the origin to the corresponding attribute of
        /// the target entity.
        /// </summary>
        /// <remarks>
        /// This method is only meant to be used with a single entity,
        /// for multiple entities the overloaded method should be used instead.
        /// </remarks>
        /// <param name="originEntity">Origin entity</param>
        /// <param name="targetEntity">Target entity</param>
        /// <param name="unmatchedAttributes">Attributes that were not able to be mapped</param>
        /// <returns>Dictionary with the mapping between attributes</returns>
        internal static Dictionary<AbstractEntityAttribute, AbstractEntityAttribute> MapSingleEntity(AbstractEntity originEntity, AbstractEntity targetEntity, out IList<AbstractEntityAttribute> unmatchedAttributes) {
            // Passing the growing map into GetMatchingAttribute makes later origin attributes skip
            // target attributes already claimed, so the result depends on the order of
            // originEntity.EntityAttributes: if two origin attributes could both take the same
            // target attribute, the first one listed gets it and the second falls through to
            // weaker rules or ends up unmatched.
            var attrs = new Dictionary<AbstractEntityAttribute, AbstractEntityAttribute>();
            unmatchedAttributes = new List<AbstractEntityAttribute>();

            foreach (var origin in originEntity.EntityAttributes) {
                var matchingAttr = GetMatchingAttribute(origin, targetEntity, attrs);

                if (matchingAttr != null) {
                    attrs.Add(origin, matchingAttr);
                } else {
                    unmatchedAttributes.Add(origin);
                }
            }

            // Each origin attribute ends up either as a key here or in unmatchedAttributes, never
            // both; CountMappedAttributes uses only this dictionary's Count.
            return attrs;
        }

        /// <summary>
        /// Calculates a mapping between the attributes of two sets of entities:
        /// origin entities and target entities. Giving a dictionary that maps
        /// the attributes of the origin to the corresponding attribute of
        /// the target entities, also giving a mapping of corresponding entities.
        /// </summary>
        /// <param name="inUseAttributes">Attributes being used in the sample</param>
        /// <param name="mainOriginEntity">Main origin entity</param>
        /// <param name="originEntities">Origin entities</param>
        /// <param name="mainTargetEntity">Main target entity</param>
        /// <param name="targetEntities">Target entities</param>
        /// <param name="mappedEntities">Dictionary to be filled with the entity mapping</param>
        /// <param name="unmatchedAttributes">Attributes that were not able to be mapped</param>
        /// <param name="orderAttrs">Function used to order the attributes contained in the entities</param>
        /// <returns>Dictionary with the mapping between attributes</returns>
        internal static Dictionary<AbstractEntityAttribute, AbstractEntityAttribute> MapEntities(AbstractEntity mainOriginEntity, IEnumerable<AbstractEntity> originEntities, AbstractEntity mainTargetEntity, IEnumerable<AbstractEntity> targetEntities, IEnumerable<AbstractEntityAttribute> inUseAttributes, out Dictionary<AbstractEntity, AbstractEntity> mappedEntities, out IList<AbstractEntityAttribute> unmatchedAttributes, Func<AbstractEntityAttribute, int> orderAttrs) {
            // Opens the [Mapping] trace operation, which is closed just before the return. The
            // phases below run in a fixed order because each later phase reads the entity and
            // attribute maps filled by the earlier ones.
            ServiceStudio.Common.TraceExtensions.StartOperation(ReplaceDataTrace, "[Mapping]");

            var attrMap = new Dictionary<AbstractEntityAttribute, AbstractEntityAttribute>();
            var tempMappedEntities = new Dictionary<AbstractEntity, AbstractEntity>();
            var tempUnmatchedAttributes = new List<AbstractEntityAttribute>();

            ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, "Main entities matched: " + mainOriginEntity.DisplayName + " -> " + mainTargetEntity.DisplayName);

            // Seeds the entity map with the main pair, so attributes of the main origin entity
            // resolve to the main target entity without any scoring, and
            // KnownMatchForOriginAttrEntity never sends the main entity to GetBestEntityMatch.
            tempMappedEntities[mainOriginEntity] = mainTargetEntity;
            // Only attributes listed in inUseAttributes take part. They are sorted by the caller's
            // priority, ties broken by position within the parent, so higher-priority attributes
            // claim target attributes and drive entity matching first.
            var allOriginAttributesOrdered = originEntities
                .AllAttributes()
                .Where(attr => inUseAttributes.Contains(attr))
                .OrderBy(attr => orderAttrs(attr))
                .ThenBy(attr => attr.GetIndexInParentSequence())
                .ToList();

            // Returns the cached target for an origin entity, or scores a new one with
            // GetBestEntityMatch and caches it. A null result is not cached, so a later call for
            // the same entity scores again against the then-current set of already mapped targets.
            AbstractEntity KnownMatchForOriginAttrEntity(AbstractEntity origin) {
                AbstractEntity match = null;
                if (!tempMappedEntities.ContainsKey(origin)) {
                    match = GetBestEntityMatch(mainOriginEntity, mainTargetEntity, originEntities, targetEntities, origin, tempMappedEntities.Values);
                    if (match != null) {
                        tempMappedEntities[origin] = match;
                    }
                } else {
                    match = tempMappedEntities[origin];
                }
                return match;
            }

            // first calculate the attributes that we have some useful certainty about
            foreach (var originAttr in allOriginAttributesOrdered.Where(attr => !(attr.Type is EntityIdentifierType))) {
                ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, "Iterating attribute " + originAttr.GetAttributeFullNameForLogging() + " for mapping its entity");

                // Worked example: with three target entities and three entries already in the
                // entity map, the loop stops here and the remaining attributes are left for the
                // second pass.
                if (tempMappedEntities.Count == targetEntities.Count()) {
                    // we don't have any hopes of finding a new entity match anymore
                    break;
                }

                // A null here means the owner could not be matched yet; the attribute is put in
                // neither map, so the second pass can retry it once other entities are mapped.
                var orgAttrParent = KnownMatchForOriginAttrEntity(originAttr.GetParent());

                if (orgAttrParent != null) {
                    var targetAttr = GetMatchingAttribute(originAttr, orgAttrParent, attrMap);
                    if (targetAttr == null) {
                        tempUnmatchedAttributes.Add(originAttr);
                    } else {
                        attrMap[originAttr] = targetAttr;
                    }
                }
            }

            ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, "Mapping remainder of attributes using the mapped entities");

            // now iterate over the attributes that we don't have certainty about
            foreach (var originAttr in allOriginAttributesOrdered.Where(oa => !(oa.Type is EntityIdentifierType) && !attrMap.ContainsKey(oa) && !tempUnmatchedAttributes.Contains(oa))) {
                if (tempMappedEntities.ContainsKey(originAttr.GetParent())) {
                    var matchingAttr = GetMatchingAttribute(originAttr, tempMappedEntities[originAttr.GetParent()], attrMap);
                    if (matchingAttr == null) {
                        tempUnmatchedAttributes.Add(originAttr); 
                    } else {
                        attrMap[originAttr] = matchingAttr;
                    }
                } else {
                    tempUnmatchedAttributes.Add(originAttr); 
                }
            }

            ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, "Mapping remainder of attributes using order");

            // now iterate over the attributes that are still unmatched
            foreach (var originAttr in tempUnmatchedAttributes.ToList()) {
                if (tempMappedEntities.ContainsKey(originAttr.GetParent())) {
                    var matchedEntity = tempMappedEntities[originAttr.GetParent()];
                
                    // Fallback that ignores name and type: it takes the first unused attribute of
                    // the matched entity that is not a foreign key, not the identifier and not
                    // binary, so a text origin attribute can land on a number attribute.
                    var anyAttributeThatIsNotFK = matchedEntity.EntityAttributes.FirstOrDefault(te => !(te.Type is EntityIdentifierType) && !te.IsIdentifierAttribute && te.Type.UnderlyingType != TypeKind.Binary && !attrMap.ContainsValue(te));
                    if (anyAttributeThatIsNotFK != null) {
                        attrMap[originAttr] = anyAttributeThatIsNotFK;
                        tempUnmatchedAttributes.Remove(originAttr);
                    } else {
                        // The last resort accepts any unused attribute, identifiers and foreign
                        // keys included, but only while attrMap is still empty, so at most one
                        // attribute can be placed this way.
                        var anyAttribute = matchedEntity.EntityAttributes.FirstOrDefault(te => !attrMap.ContainsValue(te));
                        if (anyAttribute != null && attrMap.IsEmpty()) {
                            attrMap[originAttr] = anyAttribute;
                            tempUnmatchedAttributes.Remove(originAttr);
                        } else {
                            ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, "Unable to map attribute " + originAttr.GetAttributeFullNameForLogging());
                        }
                    }
                }
            }

            // handle FK attributes
            foreach (var originAttr in allOriginAttributesOrdered.Where(oa => oa.Type is EntityIdentifierType)) {
                // fkParentEntity is the entity whose identifier this attribute holds; attributes
                // whose identifier type has no entity parent are skipped and land in neither map.
                if (originAttr.Type is EntityIdentifierType fkType && fkType.GetParent() is AbstractEntity fkParentEntity) {
                    // When both ends are mapped and the key is not self-referencing, the target
                    // owner's foreign key pointing at the mapped referenced entity is taken. A
                    // self-referencing key goes to the next branch, where the cached owner match
                    // makes it look for a self-referencing key in the target owner.
                    if (tempMappedEntities.ContainsKey(fkParentEntity) && tempMappedEntities.ContainsKey(originAttr.GetParent()) && fkParentEntity != originAttr.GetParent()) {
                        var matchingAttr = GetAttributeFKWithSpecifiedParent(tempMappedEntities[originAttr.GetParent()], tempMappedEntities[fkParentEntity]);
                        if (matchingAttr == null) {
                            tempUnmatchedAttributes.Add(originAttr);
                            ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, "Unable to map attribute " + originAttr.GetAttributeFullNameForLogging());
                        } else {
                            attrMap[originAttr] = matchingAttr;
                            ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, $"Mapped FK attribute {originAttr.GetAttributeFullNameForLogging()} with {matchingAttr.GetAttributeFullNameForLogging()} using previously calculated entities mapping");
                        }
                    } else if (tempMappedEntities.TryGetValue(originAttr.GetParent(), out var targetEntity)) {
                        // Tries to match the referenced entity now; a success adds an entity pair
                        // that later foreign keys reuse.
                        var fkMappedEntity = KnownMatchForOriginAttrEntity(fkParentEntity);
                        if (fkMappedEntity == null) {
                            // With no entity for the referenced side, falls back to an exact name
                            // match in the target owner; the fresh empty map means target
                            // attributes already claimed are not excluded here.
                            var matchingAttr = GetMatchingAttributeByName(originAttr, targetEntity, new Dictionary<AbstractEntityAttribute, AbstractEntityAttribute>());
                            if (matchingAttr != null) {
                                attrMap[originAttr] = matchingAttr;
                                ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, $"Mapped FK attribute {originAttr.GetAttributeFullNameForLogging()} with {matchingAttr.GetAttributeFullNameForLogging()} using name");
                            } else {
                                tempUnmatchedAttributes.Add(originAttr);
                                ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, "Unable to map attribute " + originAttr.GetAttributeFullNameForLogging());
                            }
                        } else {
                            var matchingAttr = GetAttributeFKWithSpecifiedParent(tempMappedEntities[originAttr.GetParent()], fkMappedEntity);
                            if (matchingAttr == null) {
                                tempUnmatchedAttributes.Add(originAttr);
                                ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, "Unable to map attribute " + originAttr.GetAttributeFullNameForLogging());
                            } else {
                                attrMap[originAttr] = matchingAttr;
                                ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, $"Mapped FK attribute {originAttr.GetAttributeFullNameForLogging()} with {matchingAttr.GetAttributeFullNameForLogging()} using entities mapping");
                            }
                        }
                    } else {
                        tempUnmatchedAttributes.Add(originAttr);
                        ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, "Unable to map attribute " + originAttr.GetAttributeFullNameForLogging());
                    }
                }
            }

            // handle image attributes
            foreach (var oattr in tempUnmatchedAttributes.ToList().Where(oa => oa.Type is ServiceStudio.Model.BasicTypes.BinaryData)) {
                var binaryAttr = targetEntities.AllAttributes().FirstOrDefault(te => te.Name.Equals(oattr.Name) && te.Type is ServiceStudio.Model.BasicTypes.BinaryData);
                if (binaryAttr != null) {
                    attrMap[oattr] = binaryAttr;
                    tempUnmatchedAttributes.Remove(oattr);
                    tempMappedEntities[oattr.GetParent()] = binaryAttr.GetParent();
                }
            }

            // for entities that have not been mapped, add them with a null map to the target entity for completeness sake
            originEntities.Apply(origEnt => {
                if (!tempMappedEntities.ContainsKey(origEnt) && !tempMappedEntities.ContainsValue(origEnt)) {
                    // add it as empty to "reserve" its spot in the mapping
                    tempMappedEntities.Add(origEnt, null);
                }
            });

            mappedEntities = tempMappedEntities;
            unmatchedAttributes = tempUnmatchedAttributes;

            ServiceStudio.Common.TraceExtensions.EndOperation(ReplaceDataTrace, "[Mapping]");

            return attrMap;
        }

        /// <summary>
        /// Tries the matching rules from most to least specific and returns the first hit, logging
        /// which rule produced it: name and compatible type, identifier to identifier, compatible
        /// type with equal length, compatible type alone, and name alone. Each rule skips target
        /// attributes already present as values in map. For example, origin Name has no same-named
        /// target, but target Title has the same type and length and the origin entity has no
        /// Title, so Name pairs with Title at the length step.
        /// </summary>
        private static AbstractEntityAttribute GetMatchingAttribute(AbstractEntityAttribute originAttribute, AbstractEntity targetEntity, Dictionary<AbstractEntityAttribute, AbstractEntityAttribute> map) {
            AbstractEntityAttribute matchingAttribute;

            matchingAttribute = originAttribute.GetMatchingAttributeByNameAndType(targetEntity, map);
            if (matchingAttribute != null) {
                ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, $"Mapped attribute {originAttribute.GetAttributeFullNameForLogging()} with {matchingAttribute.GetAttributeFullNameForLogging()} using name and type({originAttribute.Type.DisplayName})");
                return matchingAttribute;
            }

            // Identifier attributes are paired with the target's first unused identifier
            // regardless of name and type, once the name rule has failed.
            if (originAttribute.IsIdentifierAttribute) {
                matchingAttribute = originAttribute.GetMatchingIdentifierAttribute(targetEntity, map);
                if (matchingAttribute != null) {
                    ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, $"Mapped identifier {originAttribute.GetAttributeFullNameForLogging()} with {matchingAttribute.GetAttributeFullNameForLogging()} identifier");
                    return matchingAttribute;
                }
            }

            // The length rule runs only for attributes whose Length is set; for the others the
            // plain type rule comes next.
            if (originAttribute.Length != null) {
                matchingAttribute = originAttribute.GetMatchingAttributeByTypeAndLength(targetEntity, map);
                if (matchingAttribute != null) {
                    ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, $"Mapped attribute {originAttribute.GetAttributeFullNameForLogging()} with {matchingAttribute.GetAttributeFullNameForLogging()} using type({originAttribute.Type.DisplayName}) and length({originAttribute.Length.ToString()})");
                    return matchingAttribute;
                }
            }

            matchingAttribute = originAttribute.GetMatchingAttributeByType(targetEntity, map);
            if (matchingAttribute != null) {
                ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, $"Mapped attribute {originAttribute.GetAttributeFullNameForLogging()} with {matchingAttribute.GetAttributeFullNameForLogging()} using type({originAttribute.Type.DisplayName})");
                return matchingAttribute;
            }

            matchingAttribute = originAttribute.GetMatchingAttributeByName(targetEntity, map);
            if (matchingAttribute != null) {
                ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, $"Mapped attribute {originAttribute.GetAttributeFullNameForLogging()} with {matchingAttribute.GetAttributeFullNameForLogging()} using name");
                return matchingAttribute;
            }

            return null;
        }

        /// <summary>
        /// Returns the first attribute of targetEntity whose identifier type belongs to
        /// parentEntity, that is, the first foreign key pointing at it; when several such keys
        /// exist the later ones are never chosen, and null means none exists.
        /// </summary>
        private static AbstractEntityAttribute GetAttributeFKWithSpecifiedParent(AbstractEntity targetEntity, AbstractEntity parentEntity) {
            foreach (var atr in targetEntity.EntityAttributes.Where(oa => oa.Type is EntityIdentifierType)) {  
                if (atr.Type is EntityIdentifierType fkType) {
                   
                    if (fkType.GetParent() is AbstractEntity parentEnt && parentEnt.Equals(parentEntity)) {
                        return atr;
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Besides a compatible type and equal Length, the candidate must be unmapped and must have
        /// no same-named compatible partner in the origin attribute's own entity; that reverse
        /// check leaves such a candidate free for its namesake.
        /// </summary>
        private static AbstractEntityAttribute GetMatchingAttributeByTypeAndLength(this AbstractEntityAttribute originAttribute, AbstractEntity targetEntity, Dictionary<AbstractEntityAttribute, AbstractEntityAttribute> map) {
            return targetEntity.EntityAttributes.FirstOrDefault(te => te.TypeForScope.IsCompatibleWith(originAttribute.TypeForScope) && te.Length == originAttribute.Length && !map.ContainsValue(te) && te.GetMatchingAttributeByNameAndType(originAttribute.GetParent(), map) == null);
        }

        /// <summary>
        /// Same as the length rule without the Length comparison, including the reverse
        /// name-and-type check against the origin attribute's entity.
        /// </summary>
        private static AbstractEntityAttribute GetMatchingAttributeByType(this AbstractEntityAttribute originAttribute, AbstractEntity targetEntity, Dictionary<AbstractEntityAttribute, AbstractEntityAttribute> map) {
            return targetEntity.EntityAttributes.FirstOrDefault(te => te.TypeForScope.IsCompatibleWith(originAttribute.TypeForScope) && !map.ContainsValue(te) && te.GetMatchingAttributeByNameAndType(originAttribute.GetParent(), map) == null);
        }

        /// <summary>
        /// Name comparison is exact and case-sensitive, while types need only be compatible, so a
        /// Date attribute matches a same-named DateTime attribute.
        /// </summary>
        private static AbstractEntityAttribute GetMatchingAttributeByNameAndType(this AbstractEntityAttribute originAttribute, AbstractEntity targetEntity, Dictionary<AbstractEntityAttribute, AbstractEntityAttribute> map) {
            return targetEntity.EntityAttributes.FirstOrDefault(te => te.Name == originAttribute.Name && te.TypeForScope.IsCompatibleWith(originAttribute.TypeForScope) && !map.ContainsValue(te));
        }

        /// <summary>
        /// Name-only match: a target attribute of any type is accepted, which is why
        /// GetMatchingAttribute tries this rule last.
        /// </summary>
        private static AbstractEntityAttribute GetMatchingAttributeByName(this AbstractEntityAttribute originAttribute, AbstractEntity targetEntity, Dictionary<AbstractEntityAttribute, AbstractEntityAttribute> map) {
            return targetEntity.EntityAttributes.FirstOrDefault(te => te.Name == originAttribute.Name && !map.ContainsValue(te));
        }

        /// <summary>
        /// Only applies to identifier origin attributes: it returns the first identifier attribute
        /// of the target not already mapped, and null for any other origin attribute.
        /// </summary>
        private static AbstractEntityAttribute GetMatchingIdentifierAttribute(this AbstractEntityAttribute originAttribute, AbstractEntity targetEntity, Dictionary<AbstractEntityAttribute, AbstractEntityAttribute> map) {
            return originAttribute.IsIdentifierAttribute ? targetEntity.EntityAttributes.FirstOrDefault(te => te.IsIdentifierAttribute && !map.ContainsValue(te)) : null;
        }

        /// <summary>
        /// Entities of the given set that own an attribute listed among the referers of ent's
        /// identifier type, each once; an entity without an identifier type has no referrers.
        /// Because of the Distinct, counting a single entity in the result gives 0 or 1.
        /// </summary>
        private static IEnumerable<AbstractEntity> GetAllReferring(this IEnumerable<AbstractEntity> entities, AbstractEntity ent) {
            return ent.IdentifierType != null
                ? ent.IdentifierType.ReferersOfType<AbstractEntityAttribute>().Select(attr => attr.GetParent()).Distinct().Intersect(entities)
                : Enumerable.Empty<AbstractEntity>();
        }

        /// <summary>
        /// Entities that ent's foreign-key attributes point to, each once, taken only from ent's
        /// own attributes; the set argument does not narrow the result, and a count for a single
        /// entity is 0 or 1.
        /// </summary>
        private static IEnumerable<AbstractEntity> GetReferredBy(this IEnumerable<AbstractEntity> entities, AbstractEntity ent) {
            return ent.EntityAttributes.Select(attr => attr.Type).OfType<EntityIdentifierType>().Select(id => id.Parent).Distinct();
        }

        /// <summary>
        /// Two types are compatible when they are the same object or when firstType's kind lists
        /// secondType's kind in TypeCompatibility. The table pairs DateTime with Date and with Time
        /// in both directions, while Date and Time never pair with each other.
        /// </summary>
        private static bool IsCompatibleWith(this AbstractType firstType, AbstractType secondType) {
            return firstType == secondType || (TypeCompatibility.TryGetValue(firstType.AbstractTypeKind, out var list) && secondType != null && list.Contains(secondType.AbstractTypeKind));
        }

        /// <summary>
        /// Scores candidate target entities against toMatch and returns every candidate tied for
        /// best. Returns null when toMatch neither refers to nor is referred by the main origin
        /// entity, and an empty sequence when no candidate qualifies.
        /// </summary>
        private static IEnumerable<AbstractEntity> GetBestEntityMatches(AbstractEntity mainOriginEntity, AbstractEntity mainTargetEntity, IEnumerable<AbstractEntity> originEntities, IEnumerable<AbstractEntity> targetEntities, AbstractEntity toMatch, IEnumerable<AbstractEntity> alreadyMappedEntities) {
            ServiceStudio.Common.TraceExtensions.StartOperation(ReplaceDataTrace, "Get best match for entity: " + toMatch.DisplayName);

            // outScore is 1 when the main origin entity holds a foreign key to toMatch, and
            // inScore is 1 when toMatch holds a foreign key to the main origin entity; otherwise
            // each is 0.
            var outScore = originEntities.GetReferredBy(mainOriginEntity).Count(e => e == toMatch);
            var inScore = originEntities.GetAllReferring(mainOriginEntity).Count(e => e == toMatch);

            if (outScore == 0 && inScore == 0) {
                ServiceStudio.Common.TraceExtensions.EndOperation(ReplaceDataTrace, "Entity " + toMatch.DisplayName + " isn't related to " + mainOriginEntity.DisplayName);
                return null;
            }

            // Candidates exclude the main entity of the target set, entities already used as
            // targets, and entities whose IsClientEntity differs from the main target's. The chain
            // keeps the group with matching static-ness when one exists, then narrows to the
            // lowest outScoreDiff, inScoreDiff, attrDiff and editDist in turn, each tier only
            // breaking ties left by the one before. The candidates still tied at the end are all
            // returned; with no candidates FirstOrDefault yields null.
            var result = (from pair in targetEntities.GetComplementaryEntities().Where(ent => !alreadyMappedEntities.Contains(ent) && ent.IsClientEntity == mainTargetEntity.IsClientEntity)
                          select new {
                              // Worked example: the main origin Order has a foreign key to
                              // Customer, so Customer has outScore 1 and inScore 0. Among
                              // candidates of equal static-ness, Client, which the main target
                              // references, gets outScoreDiff (1-1)²=0 and Product, not
                              // referenced, gets (0-1)²=1, so Client wins that tier whatever the
                              // name distances. If 3 of Customer's 5 attributes map into a
                              // candidate, its attrDiff is (3-5)²=4.
                              ent = pair,
                              typeMatch = (pair.IsStaticEntity == toMatch.IsStaticEntity) ? 1 : 0,
                              outScoreDiff = SquaredDifference(targetEntities.GetReferredBy(mainTargetEntity).Count(e => e == pair), outScore),
                              inScoreDiff = SquaredDifference(targetEntities.GetAllReferring(mainTargetEntity).Count(e => e == pair), inScore),
                              attrDiff = SquaredDifference(CountMappedAttributes(toMatch, pair), toMatch.EntityAttributes.Count()),
                              editDist = EditDistance(pair.DisplayName, toMatch.DisplayName)
                          })
                .GroupBy(s => s.typeMatch)
                .OrderByDescending(g => g.Key)
                .FirstOrDefault()?
                .OrderBy(s => s.outScoreDiff)
                .GroupBy(s => s.outScoreDiff)
                .First()
                .OrderBy(s => s.inScoreDiff)
                .GroupBy(s => s.inScoreDiff)
                .First()
                .OrderBy(s => s.attrDiff)
                .GroupBy(s => s.attrDiff)
                .First()
                .OrderBy(s => s.editDist)
                .GroupBy(s => s.editDist)
                .First();


            // Each tied candidate is traced with all of its scores.
            if (result != null) {
                result.Apply(ent => ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, $"Entity:{ent.ent.DisplayName}|SameType:{ent.typeMatch}|Refered:{ent.outScoreDiff}|Referes:{ent.inScoreDiff}|AttrDiff:{ent.attrDiff}|NameDiff:{ent.editDist}"));
            } else {
                ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, "No entities to match found");
            }

            ServiceStudio.Common.TraceExtensions.EndOperation(ReplaceDataTrace, "Get best match for entity: " + toMatch.DisplayName);

            return result?.Select(s => s.ent) ?? Enumerable.Empty<AbstractEntity>();
        }

        /// <summary>
        /// Accepts a candidate only when the match is mutual. For each forward best candidate in
        /// turn, the roles are swapped and the candidate is scored against the origin entities, and
        /// it is returned as soon as toMatch appears among its own best matches. For example, if
        /// Customer's best targets are Client and Account, but Client's best origin is Supplier and
        /// Account's is Customer, Account is chosen.
        /// </summary>
        private static AbstractEntity GetBestEntityMatch(AbstractEntity mainOriginEntity, AbstractEntity mainTargetEntity, IEnumerable<AbstractEntity> originEntities, IEnumerable<AbstractEntity> targetEntities, AbstractEntity toMatch, IEnumerable<AbstractEntity> alreadyMappedEntities) {
            ServiceStudio.Common.TraceExtensions.StartOperation(ReplaceDataTrace, "Matching entity: " + toMatch.DisplayName);
            var bestMatches = GetBestEntityMatches(mainOriginEntity, mainTargetEntity, originEntities, targetEntities, toMatch, alreadyMappedEntities);
            // Null here comes only from the no-relation case, so no scoring took place.
            if (bestMatches == null) {
                ServiceStudio.Common.TraceExtensions.EndOperation(ReplaceDataTrace, "Unable to match the entity: " + toMatch.DisplayName);
                return null;
            }

            foreach (var match in bestMatches) {
                ServiceStudio.Common.TraceExtensions.StartOperation(ReplaceDataTrace, "Reverse match check");
                // The reverse call passes the same alreadyMappedEntities filter, and the origin
                // set's main entity is excluded from its candidates.
                var revMatches = GetBestEntityMatches(mainTargetEntity, mainOriginEntity, targetEntities, originEntities, match, alreadyMappedEntities);
                ServiceStudio.Common.TraceExtensions.EndOperation(ReplaceDataTrace, "Reverse match check");

                if (revMatches.Contains(toMatch)) {
                    ServiceStudio.Common.TraceExtensions.EndOperation(ReplaceDataTrace, "Matching successful");

                    ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, "Mapped " + toMatch.DisplayName + " with " + match.DisplayName);

                    return match;
                }
            }
            ServiceStudio.Common.TraceExtensions.EndOperation(ReplaceDataTrace, "Unable to matching the entity: " + toMatch.DisplayName);
            return null;
        }

        /// <summary>
        /// Number of attributes of e1 that MapSingleEntity can pair into e2, used as the attrDiff
        /// input when scoring a candidate; it runs the whole matching cascade for each candidate
        /// and discards the unmatched list.
        /// </summary>
        internal static int CountMappedAttributes(AbstractEntity e1, AbstractEntity e2) {
            return ReplaceEntityHelper.MapSingleEntity(e1, e2, out var _).Count;
        }

        /// <summary>
        /// Square of x minus y, so the sign is lost and larger gaps weigh more: (3, 5) and (5, 3)
        /// both give 4.
        /// </summary>
        internal static int SquaredDifference(int x, int y) {
            return (x - y) * (x - y);
        }

        /// <summary>
        /// Formats an attribute as Entity.Attribute from display names for trace and telemetry
        /// output.
        /// </summary>
        private static string GetAttributeFullNameForLogging(this AbstractEntityAttribute attr) {
            return attr.GetParent().DisplayName + "." + attr.DisplayName;
        }

        /// <summary>
        /// Counts Error and Warning messages from verifying eSpace, ignoring other message types;
        /// ReplaceData calls it before and after the replacement and reports the differences, so a
        /// negative difference means problems were removed.
        /// </summary>
        private static void GetESpaceErrorsAndWarnings(ESpace eSpace, out int errors, out int warnings) {
            int errorMessages = 0;
            int warningMessages = 0;
            eSpace.Verify().Apply(msg => {
                if (msg.Type == MessageType.Error) {
                    errorMessages++;
                } else if (msg.Type == MessageType.Warning) {
                    warningMessages++;
                }
            });
            errors = errorMessages;
            warnings = warningMessages;
        }

        /// <summary>
        /// Flattens the attributes of all given entities in order without removing duplicates; the
        /// result is lazy, so it reflects the entities' attributes at enumeration time.
        /// </summary>
        internal static IEnumerable<AbstractEntityAttribute> AllAttributes(this IEnumerable<AbstractEntity> entities) {
            return entities.SelectMany(ent => ent.EntityAttributes);
        }

        /// <summary>
        /// Returns the first entity that no other entity in the set refers to, self-references
        /// ignored, or null when each entity is referred to by another; when several qualify, the
        /// enumeration order decides.
        /// </summary>
        private static AbstractEntity GetMainEntity(this IEnumerable<AbstractEntity> entities) {
            foreach (var entity in entities) {
                if (entities.GetAllReferring(entity).Where(ent => !ent.Equals(entity)).Count() == 0) {
                    return entity;
                }
            }
            return null;
        }

        /// <summary>
        /// All entities except the one GetMainEntity picks; GetMainEntity is evaluated again for
        /// each element, and when it returns null nothing is excluded.
        /// </summary>
        private static IEnumerable<AbstractEntity> GetComplementaryEntities(this IEnumerable<AbstractEntity> entities) {
            return entities.Where(ent => ent != entities.GetMainEntity());
        }

        /// <summary>
        /// Returns entity first, followed by each entity that one of its foreign-key attributes
        /// points to, with duplicates removed, so a self-referencing key still leaves entity in
        /// once. Entities that refer to this one are not included.
        /// </summary>
        internal static IEnumerable<AbstractEntity> GetConnectedEntitiesAndSelf(this AbstractEntity entity) {
            var l = new List<AbstractEntity>();
            l.Add(entity);
            foreach (var eatt in entity.EntityAttributes) {
                if (eatt.Type is EntityIdentifierType eident) {
                    if (eident.GetParent() is AbstractEntity ent) {
                        l.Add(ent);
                    }
                }
            }

            return l.Distinct();
        }

        /// <summary>
        /// Replaces the entities used by the aggregate with the given entity and the entities connected to it,
        /// mapping the attributes in use and updating the objects that refer to them.
        /// </summary>
        /// <param name="aggregate">Aggregate whose data is being replaced</param>
        /// <param name="entity">Entity that shall be bound to the Aggregate</param>
        /// <param name="refererComparer">Filter for the referers taken into account</param>
        /// <param name="attrsMapping">Mapping between the original and the new attributes</param>
        /// <param name="tryGetReplacement">Function giving the replacement for a dynamic sort expression</param>
        /// <param name="orderAttributes">Function to order attributes by priority</param>
        /// <returns>Collection of objects changed by the replacement</returns>
        internal static IEnumerable<AbstractObject> ReplaceData(this IAggregate aggregate, IEntitySignature entity, Func<AbstractObject, bool> refererComparer, 
                  out Dictionary<AbstractEntityAttribute, AbstractEntityAttribute> attrsMapping, out Func<AbstractExpression, string> tryGetReplacement, Func<AbstractEntityAttribute, int> orderAttributes) {
            // The aggregate and entity are cast to AbstractDataSet and AbstractEntity, so any
            // other implementation throws InvalidCastException here.
            return ((AbstractDataSet)aggregate).ReplaceData((AbstractEntity)entity, refererComparer, out attrsMapping, out tryGetReplacement, orderAttributes);
        } 

        /// <summary>
        /// Replaces the entities used by the data set with the given entity and the entities connected to it,
        /// mapping the attributes in use and updating the objects that refer to them.
        /// </summary>
        /// <param name="sourceDataSet">Data set whose data is being replaced</param>
        /// <param name="entity">Entity that shall be bound to the data set</param>
        /// <param name="refererComparer">Filter for the referers taken into account</param>
        /// <param name="attrsMapping">Mapping between the original and the new attributes</param>
        /// <param name="tryGetReplacement">Function giving the replacement for a dynamic sort expression</param>
        /// <param name="orderAttributes">Function to order attributes by priority</param>
        /// <returns>Collection of objects changed by the replacement</returns>
        internal static IEnumerable<AbstractObject> ReplaceData(this AbstractDataSet sourceDataSet, AbstractEntity entity, Func<AbstractObject, bool> refererComparer, 
                 out Dictionary<AbstractEntityAttribute, AbstractEntityAttribute> attrsMapping, out Func<AbstractExpression,string> tryGetReplacement, Func<AbstractEntityAttribute, int> orderAttributes) {
            // The trace operation opened here ends with the concluding line below, and the eSpace
            // error and warning counts taken now are compared with those taken after the
            // replacement.
            ServiceStudio.Common.TraceExtensions.StartOperation(ReplaceDataTrace, "Replace Data using " + entity.DisplayName);
            GetESpaceErrorsAndWarnings(sourceDataSet.OwnerESpace, out int errorsBefore, out int warningsBefore);

            //Mapping
            var objectsWithChanges                   = new List<AbstractObject>();
            // Distinct entities the query reads; the sequence is lazy and may be extended below.
            var usedEntities                         = sourceDataSet.EntitiesUsedInQuery.Distinct();
            var allAttributesRelatedToEntities       = ReplaceEntityHelper.AllAttributes(usedEntities);
            // An attribute counts as in use when at least one of its referers passes
            // refererComparer and IsBeingUsed reports that referer as using it; only these
            // attributes are offered to the mapping.
            var filteredAttributes = allAttributesRelatedToEntities
                .Where(attr => attr.Referers.Where(r => refererComparer(r)).Any(referer => attr.IsBeingUsed(referer, attr)))
                .ToList();
            // Attributes reached from the implicit parameters' parsed expressions: each one typed
            // with an entity identifier pulls that identifier's entity into usedEntities and its
            // identifier attribute into filteredAttributes, so that entity is mapped too. Elements
            // with no attribute yield null and fail the type test.
            sourceDataSet.ImplicitParameters.SelectMany(implParam => implParam.Referers.OfType<ParsedExpression>().SelectMany(exp => exp.ExpressionElements.Select(elem => elem.TryGetAttribute())))
                .Distinct()
                .Apply(obj => {
                    if ((obj?.AttributeType as EntityIdentifierType) is EntityIdentifierType type) {
                        // Concat can add an entity already present; Distinct is applied where
                        // usedEntities is passed to MapEntities.
                        usedEntities = usedEntities.Concat(new [] { type.Parent });
                        filteredAttributes.Add(type.Parent.GetIdentifier() as AbstractEntityAttribute);
                    }
                });

            // Objects that the implicit parameter values refer to, that pass refererComparer and
            // carry a type property; ToList fixes the set now, before plan.Execute changes the
            // model.
            var implParamHolders = sourceDataSet.ImplicitParameters.SelectMany(implParam => implParam.Value.ReferedObjects.Where(obj => refererComparer(obj))).OfType<IObjectWithTypeProperty>().ToList();
            // All Static entities that are defined as ParsedExpression's in Data Sets
            var parsedExpEntities    = usedEntities.Where(ent => ent.IsStaticEntity).SelectMany(ent => ent.Referers.Where(r => refererComparer(r))).ToList();
            // Target side of the mapping: the chosen entity plus the entities it references.
            IEnumerable<AbstractEntity>   relatedEntties = entity.GetConnectedEntitiesAndSelf();

            ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, $"Trying to replace {string.Join(", " , usedEntities.Select(ent => ent.DisplayName))} for {string.Join(", ", relatedEntties.Select(ent => ent.DisplayName))}");
            ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, "Attributes being used");
            ServiceStudio.Common.TraceExtensions.IncrIndentation(ReplaceDataTrace);
            // The trace lists each used entity with its in-use attributes indented beneath it.
            usedEntities.Apply(ent => {
                ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, ent.DisplayName);
                ServiceStudio.Common.TraceExtensions.IncrIndentation(ReplaceDataTrace);
                filteredAttributes.Where(attr => attr.GetParent().Equals(ent)).Apply(attr => ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, attr.DisplayName));
                ServiceStudio.Common.TraceExtensions.DecrIndentation(ReplaceDataTrace);
            });
            ServiceStudio.Common.TraceExtensions.DecrIndentation(ReplaceDataTrace);

            //Map sample/current entity with new entity, type of attribute replacement decided using orderAttributes function
            var attrMapping = ReplaceEntityHelper.MapEntities(WidgetExtensions.GetMasterEntity(sourceDataSet), usedEntities.Distinct(), entity, relatedEntties, filteredAttributes.Distinct(), out Dictionary<AbstractEntity, AbstractEntity> mappedEntities, out IList<AbstractEntityAttribute> unmatchedAttributes, orderAttributes);
            attrsMapping = attrMapping;
            var plan = new AbstractDataSet.ReplacementPlan(sourceDataSet);
            plan.MapAttributes(attrMapping);
            // Entity pairs with a null target are passed to the plan as well.
            mappedEntities.Apply(mapping => plan.MapEntity(mapping.Key, mapping.Value));

            // Execute Replacement Plan, notify changes on the objects
            foreach (var affObjAndProps in plan.Execute()) {
                AbstractObject objWithChanges = affObjAndProps.Key;
                foreach (PropertyDescriptor property in affObjAndProps.Value) {
                    objWithChanges.NotifyPropertyChange(property);
                }
                objectsWithChanges.Add(objWithChanges);
            }
            
            tryGetReplacement = plan.GetDynamicSortReplacementPlanFunc();

            // Handle properties not handled previously in the replacement plan, change Implicit Param Holders structure (Object Types/Entity Identifier Types)
            implParamHolders.Apply(obj => {
                // Only holders typed with the identifier of an entity that received a non-null
                // target change: the type becomes the new entity's identifier type and, when the
                // name is writable, the old pretty name inside it is replaced by the new one, so
                // with pretty names Customer and Client a holder named CustomerId becomes
                // ClientId.
                if (obj.Type is EntityIdentifierType type && mappedEntities.TryGetValue(type.Parent, out AbstractEntity newAbstractEntity) && newAbstractEntity != null)                {
                    if (obj is IObjectWithWritableName iface) {
                        iface.SetName(obj.AsAbstractObject.Name.Replace(type.Parent.GetPrettyName(), newAbstractEntity.GetPrettyName()));
                    }
                    obj.Type = newAbstractEntity.IdentifierType;
                    // Holders are appended to the changed objects even if the plan already listed
                    // them.
                    objectsWithChanges = objectsWithChanges.Concat(new[] { obj.AsAbstractObject }).ToList();
                }
            });

            // Handle parsed expressions in Static Entities
            foreach (KeyValuePair<AbstractEntity, AbstractEntity> pair in mappedEntities.Where(pair => pair.Key.IsStaticEntity && pair.Value != null)) {
                foreach (var prsExp in parsedExpEntities) {
                    prsExp.DoForSelfAndAllChildren(o => {
                                          if (o is ParsedExpression parsedExp) 
                                                parsedExp.ReplaceReferences(pair.Key, pair.Value);
                    });
                }
            }

            LogSummary(attrMapping, mappedEntities, unmatchedAttributes, objectsWithChanges);

            GetESpaceErrorsAndWarnings(sourceDataSet.OwnerESpace, out int errorsAfter, out int warningsAfter);

            // Target attributes that no origin attribute was mapped to, reported only through
            // telemetry.
            var allTargetAttrsMapped = attrMapping.Values;                
            var unmatchedAttributesInTarget = relatedEntties.AllAttributes().Where(a => !allTargetAttrsMapped.Contains(a));

            // Error and warning figures are the after counts minus the before counts.
            ServiceStudio.Common.TraceExtensions.EndOperation(ReplaceDataTrace, $"Replace Data operation concluded changing {objectsWithChanges.Count()} objects, adding {errorsAfter - errorsBefore} errors and {warningsAfter - warningsBefore} warnings.");

            // # Telemetry
            SSTelemetry.SystemEvent.Create("Replace Data", null, new TelemetryParameters {
                    { "objectsWithChanges", objectsWithChanges.Count() },
                    { "newErrors",          errorsAfter - errorsBefore },
                    { "newWarnings",        warningsAfter - warningsBefore},
                    { "mappedEntities",     mappedEntities.Select(me => new TelemetryParameters { { me.Key.DisplayName, me.Value?.DisplayName } })},
                    { "mappedAttrs",        attrMapping.Select(ma => new TelemetryParameters { { ma.Key.GetAttributeFullNameForLogging(), ma.Value.GetAttributeFullNameForLogging() } })},
                    { "unmatchedSampleAttrs", unmatchedAttributes.Select(u => u.DisplayName)},
                    { "unmatchedTargetAttrs", unmatchedAttributesInTarget.Select(u => u.DisplayName) }
            });
            return objectsWithChanges;
        }

        /// <summary>
        /// Builds name replacement tables for a widget whose source moves to the dataset
        /// newDatasetName: a table of word replacements is returned and a table for source
        /// expressions goes to sourceMapping. Both are null when there is no widget source, the new
        /// name is empty, the names lack the Get prefix, or the source is neither a data set nor
        /// inside a data action of the content node.
        /// </summary>
        internal static Dictionary<string, string> DecideMappingStrategy(ServiceStudio.Model.Interfaces.IContentNode contentNode, IWidgetDataSource widgetSource, string newDatasetName, out Dictionary<string, string> sourceMapping) {
            sourceMapping = null;

            if (widgetSource == null || StringUtils.IsEmpty(newDatasetName)) {
                return null;
            }

            // Content nodes of other types leave iwContNode null, so both lookups below find
            // nothing and the method returns null.
            var iwContNode = contentNode as ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode;
            var widgetSourceAsScreenDataElement = widgetSource.AsScreenDataElement;
            // Keys are compared through their string forms; a data set of the node whose key
            // equals the source's ObjectKey means the widget reads that data set directly, and the
            // widget source's name serves as the old dataset name.
            if (iwContNode?.DataSets.FirstOrDefault(item => item.Key.ToString() == widgetSourceAsScreenDataElement?.ObjectKey.ToString()) != null) {
                return MappingFromEntityToEntity(widgetSource.Name, newDatasetName, out sourceMapping);
            }

            // Otherwise the widget is looked for in a data action: the one whose key string equals
            // the key of the parent of the source element's root.
            var myDataActionFlow = iwContNode?.DataActions.FirstOrDefault(item => item.Key.ToString() == widgetSourceAsScreenDataElement?.Root.GetParent().Key);
            if (myDataActionFlow == null) {
                return null;
            }

            // widget is in a dataAction
            var pDatActParentName = myDataActionFlow.DisplayName;
            var pDatActObjName = widgetSourceAsScreenDataElement.Name;

            // ToDictionary copies the returned table, and the null-conditional passes a null
            // result through.
            return MappingFromDataActionToEntity(pDatActParentName, pDatActObjName, newDatasetName, out sourceMapping)?.ToDictionary(pair => pair.Key, pair => pair.Value);
        }
        /// <summary>
        /// Requires datasetName to start with "Get". The data action name and its output object
        /// name are each mapped, in original, lower-case, singular and lower-case singular forms,
        /// to the matching form of the dataset's base name. Indexer initializers let a later entry
        /// overwrite an earlier one with the same key, for example when the object name is already
        /// lower case, instead of throwing.
        /// </summary>
        private static Dictionary<string, string> MappingFromDataActionToEntity(string dataActionParentName, string dataActionObjName, string datasetName, out Dictionary<string, string> sourceMapping) {
            sourceMapping = null;
            if (!datasetName.StartsWith(DatasetNamePrefix)) {
                return null;
            }

            var baseName = datasetName.Remove(0, DatasetNamePrefix.Length);

            // Pluralizer supplies the singular forms; for example "GetCustomers" gives baseName
            // "Customers" and lower-case plural "customers".
            var entityName = Pluralizer.ToSingular(baseName);
            var pLowerEntityName = baseName.ToLower();
            var sLowerEntityName = entityName.ToLower();

            var pParentName = dataActionParentName.ToLower();
            var sParentName = Pluralizer.ToSingular(dataActionParentName);
            
            var sLowerParentName = sParentName.ToLower();

            var pObjName = dataActionObjName.ToLower();
            var sObjName = Pluralizer.ToSingular(dataActionObjName);
            
            var sLowerObjName = sObjName.ToLower();

            var mapping = new Dictionary<string, string>
            {
                [dataActionObjName] = baseName,
                [pObjName] = pLowerEntityName,
                [sObjName] = entityName,
                [sLowerObjName] = sLowerEntityName,
                [dataActionParentName] = baseName,
                [pParentName] = pLowerEntityName,
                [sParentName] = entityName,
                [sLowerParentName] = sLowerEntityName
            };

            // Worked example: data action FetchOrders with output Orders and dataset GetCustomers
            // gives FetchOrders.Orders.Length to GetCustomers.Count, .Orders to .List, and
            // FetchOrders to GetCustomers.
            sourceMapping = new Dictionary<string, string> {
                [dataActionParentName + "." + dataActionObjName + ".Length"] = datasetName + ".Count",
                ['.' + dataActionObjName] = '.' + DatasetList,
                [dataActionParentName] = datasetName
            };

            return mapping;
        }
        /// <summary>
        /// Both names must be non-null and start with "Get"; otherwise null is returned with a null
        /// sourceMapping. The word table maps the old base name's lower-case plural, singular and
        /// lower-case singular forms to the new one's, and the source table maps the old base name
        /// to the new one, so GetOrders to GetCustomers gives orders to customers and Orders to
        /// Customers.
        /// </summary>
        private static Dictionary<string, string> MappingFromEntityToEntity(string datasetName, string newDatasetName, out Dictionary<string, string> sourceMapping) {
            sourceMapping = null;

            if (datasetName == null || newDatasetName == null || !datasetName.StartsWith(DatasetNamePrefix) || !newDatasetName.StartsWith(DatasetNamePrefix)) {
                return null;
            }

            var baseName = datasetName.Remove(0, DatasetNamePrefix.Length);
            
            var pLowerEntityName = baseName.ToLower();
            var sEntityName = Pluralizer.ToSingular(baseName);
            var sLowerEntityName = sEntityName.ToLower();

            var newBaseName = newDatasetName.Remove(0, DatasetNamePrefix.Length);

            var pLowerNewEntityName = newBaseName.ToLower();
            var sNewEntityName = Pluralizer.ToSingular(newBaseName);
            var sLowerNewEntityName = sNewEntityName.ToLower();

            // If Pluralizer leaves a name unchanged, its lower-case singular and plural keys
            // coincide and the later entry overwrites the earlier one without an exception.
            var mapping = new Dictionary<string, string>
            {
                [sLowerEntityName] = sLowerNewEntityName,
                [pLowerEntityName] = pLowerNewEntityName,
                [sEntityName] = sNewEntityName
            };

            sourceMapping = new Dictionary<string, string> {
                [baseName] = newBaseName
            };

            return mapping;
        }

        /// <summary>
        /// Writes attribute pairs, entity pairs (with an empty right side for entities without a
        /// target), unmatched origin attributes and changed objects to the trace, each section
        /// indented one level under the Summary heading.
        /// </summary>
        private static void LogSummary(Dictionary<AbstractEntityAttribute, AbstractEntityAttribute> attrsMapping, Dictionary<AbstractEntity, AbstractEntity> mappedEntities, IList<AbstractEntityAttribute> unmatchedAttributes, IList<AbstractObject> objectsWithChanges) {
            ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, "Summary");
            ServiceStudio.Common.TraceExtensions.IncrIndentation(ReplaceDataTrace);

            ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, "AttributesMapping");
            ServiceStudio.Common.TraceExtensions.IncrIndentation(ReplaceDataTrace);
            attrsMapping.Apply(attr => ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, attr.Key.GetAttributeFullNameForLogging() + " -> " + attr.Value.GetAttributeFullNameForLogging()));
            ServiceStudio.Common.TraceExtensions.DecrIndentation(ReplaceDataTrace);

            ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, "EntityMapping");
            ServiceStudio.Common.TraceExtensions.IncrIndentation(ReplaceDataTrace);
            mappedEntities.Apply(ent => ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, ent.Key.DisplayName + " -> " + ent.Value?.DisplayName));
            ServiceStudio.Common.TraceExtensions.DecrIndentation(ReplaceDataTrace);

            ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, "UnmatchedAttributes");
            ServiceStudio.Common.TraceExtensions.IncrIndentation(ReplaceDataTrace);
            unmatchedAttributes.Apply(attr => ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, attr.GetAttributeFullNameForLogging()));
            ServiceStudio.Common.TraceExtensions.DecrIndentation(ReplaceDataTrace);

            ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, "ChangedObjects");
            ServiceStudio.Common.TraceExtensions.IncrIndentation(ReplaceDataTrace);
            objectsWithChanges.Apply(obj => ServiceStudio.Common.TraceExtensions.WriteLine(ReplaceDataTrace, $"{obj.DisplayName}({obj.Key})"));
            ServiceStudio.Common.TraceExtensions.DecrIndentation(ReplaceDataTrace);

            ServiceStudio.Common.TraceExtensions.DecrIndentation(ReplaceDataTrace);
        }

        /// <summary>
        /// Optimal string alignment distance: the Levenshtein edit count extended with swaps of two
        /// adjacent characters, where no substring is edited twice. Comparison is case-sensitive
        /// and uses an (m+1)×(n+1) table; "ab" against "ba" gives 1 through the transposition step,
        /// and "" against "Client" gives 6.
        /// </summary>
        private static int EditDistance(string original, string modified) {
            int lenOrig = original.Length;
            int lenDiff = modified.Length;


            // Cell [i, j] holds the distance between the first i characters of original and the
            // first j characters of modified; row 0 and column 0 are the costs of building from or
            // reducing to an empty string.
            var matrix = new int[lenOrig + 1, lenDiff + 1];
            for (int i = 0; i <= lenOrig; i++) {
                matrix[i, 0] = i; // deletion
            }

            for (int j = 0; j <= lenDiff; j++) {
                matrix[0, j] = j; // insersion
            }

            for (int i = 1; i <= lenOrig; i++) {
                for (int j = 1; j <= lenDiff; j++) {
                    int cost = modified[j - 1] == original[i - 1] ? 0 : 1;
                    var vals = new[] {
                        matrix[i - 1, j    ] + 1,     // deletion
                        matrix[i,     j - 1] + 1,     // insertion
                        matrix[i - 1, j - 1] + cost   // substitution
                    };
                    matrix[i, j] = vals.Min();

                    // transposition
                    if (i > 1 && j > 1 && original[i - 1] == modified[j - 2] && original[i - 2] == modified[j - 1]) {
                        matrix[i, j] = Math.Min(matrix[i, j], matrix[i - 2, j - 2] + cost);
                    }
                }
            }

            return matrix[lenOrig, lenDiff];
        }
    }
}
