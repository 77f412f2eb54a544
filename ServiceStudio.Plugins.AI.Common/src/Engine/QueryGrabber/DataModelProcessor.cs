/*
 * Turns an eSpace's entities into plain DataModel, Entity, Attribute and StaticRecord objects
 * meant for JSON serialization. GetDataModelInfo fills the header from the eSpace and hands off to
 * GetDataModelEntities. That method gathers referenced and own entities through
 * GetEntitiesToProcess, orders them, and maps each one with its attributes and static records.
 * Four read-only flags, fixed at construction, decide what is filtered, ordered and collected.
 * Entities and static records come from iterators, so the work runs only when DataModel.entities
 * is enumerated, and it runs again on each enumeration.
 */
using Newtonsoft.Json;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Plugins.AI.Common.Engine.QueryGrabber {
    /// <summary>
    /// Extracts and serializes data model information from an eSpace (or OML) for AI processing.
    ///
    /// * Composed eSpaces (with "References" to other eSpaces) have no difference for this subsystem. We handle them implicitly, by ignoring eSpace boundaries.
    /// </summary>
    public class DataModelProcessor {
        /// <summary>
        /// When false, description is null and static entities get an empty record sequence instead
        /// of their records.
        /// </summary>
        public readonly bool CollectEverything;
        /// <summary>
        /// Sorting by Name applies to entities, attributes and static records alike, except for
        /// collections that are ISSSequence.
        /// </summary>
        public readonly bool UseStableCollectionOrder;
        /// <summary>
        /// Applied per attribute in GetEntityAttributes and per entity in GetDataModelEntities.
        /// </summary>
        public readonly bool IgnoreInvalidAttributes;
        /// <summary>
        /// Excludes entities whose IsRestrictedInQueries is set, before the option filter runs.
        /// </summary>
        public readonly bool IgnoreRestrictedEntities;

        /// <param name="collectEverything">Collect all information, including entity descriptions and static records.</param>
        /// <param name="useStableCollectionOrder">
        /// If true, we'll not use the "SSModel" implementation order, but a stable order by name instead.
        /// </param>
        /// <param name="ignoreInvalidAttributes">
        /// When set, entities with no valid attributes are also ignored.
        /// </param>
        public DataModelProcessor(bool collectEverything = true, bool useStableCollectionOrder = true, bool ignoreInvalidAttributes = true, bool ignoreRestrictedEntities = false) {
            this.CollectEverything = collectEverything;
            this.UseStableCollectionOrder = useStableCollectionOrder;
            this.IgnoreInvalidAttributes = ignoreInvalidAttributes;
            this.IgnoreRestrictedEntities = ignoreRestrictedEntities;
        }

        /// <summary>
        /// omlPath is always empty and isMobile is left unset. entities is still unenumerated when
        /// this returns, so the eSpace is read later, at serialization time.
        /// </summary>
        public DataModel GetDataModelInfo(ESpace eSpace, EntitiesToProcess entitiesToProcess = EntitiesToProcess.All) {
            var data = new DataModel() {
                ssVersion = eSpace.Oml.Header.Version.ToString(),
                omlName = eSpace.Name,
                omlKey = eSpace.Key.ToString(),
                omlKind = eSpace.ESpaceType.ToString(),
                omlPath = string.Empty,
                entities = GetDataModelEntities(eSpace, entitiesToProcess),
            };
            return data;
        }

        private IEnumerable<Entity> GetDataModelEntities(ESpace eSpace, EntitiesToProcess entitiesToProcess) {
            var entitiesToIterate = GetEntitiesToProcess(eSpace, entitiesToProcess);

            // Holds every entity that passed the filters, including ones later skipped for lacking
            // valid attributes; GetDataType uses it to decide whether an identifier attribute gets
            // an fkRefKey.
            var availableEntities = new HashSet<AbstractEntity>(entitiesToIterate);
            foreach (AbstractEntity ent in InStableOrder(entitiesToIterate)) {
                /* ent may be a ReferenceEntity, a wrapper for an Entity instance in another eSpace. Specific details are stored there; it holds a pointer to access some properties of the backing object. */
                var refEnt = ent as ReferenceEntity;
                var coreEnt = ent as AbstractCoreEntity;

                // Materialized so the emptiness check and the emitted attributes share one
                // enumeration.
                var attrs = GetEntityAttributes(ent, availableEntities).ToArray();
                if (IgnoreInvalidAttributes && attrs.IsEmpty()) {
                    continue;
                }

                // Every reference entity is marked public, and only own entities are asked
                // IsPublic(). lastModifiedDate is null unless the entity is an AbstractCoreEntity,
                // and it is formatted with the invariant culture so its text does not depend on
                // the machine's locale. staticRecords is null for non-static entities.
                yield return new Entity {
                    key = ent.Key.ToString(),
                    name = ent.Name,
                    prettyName = ent.PrettyName,
                    isHidden = !ent.IsUserVisible,
                    isStatic = ent.IsStaticEntity,
                    isClient = ent.IsClientEntity,
                    isPublic = (refEnt != null || ent.IsPublic()),
                    isPublicReadOnly = ent.ExposeReadOnly,
                    hasProcessEvents = ent.ExposeProcessEvents,
                    description = CollectEverything ? ent.Description : null,
                    label = ent.GetLabel()?.Name,
                    labelPlural = ent.PrettyNamePlural,
                    refKey = refEnt?.OriginalKey.ToString(),
                    refOmlKey = refEnt?.Parent.ReferenceKey.ToString(),
                    lastModifiedDate = coreEnt?.LastModifiedDate.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    attributes = attrs,
                    staticRecords = (ent.IsStaticEntity) ? GetStaticEntityRecords(ent) : null,
                };
            }
        }

        /* Conceptually covers entities from Reference objects, i.e. Entities from composed eSpaces. */
        private IEnumerable<AbstractEntity> GetEntitiesToProcess(ESpace eSpace, EntitiesToProcess entitiesToProcess) {
            // References come first and own entities follow. When stable ordering is on, OrderBy
            // keeps this order among equal names.
            var refEntities = from reference in eSpace.References
                              from ent in reference.ReferenceEntities
                              select ent;

            var entities = refEntities.Cast<AbstractEntity>().Concat(eSpace.Entities);
            // Applied before the option switch, so restricted entities are left out in every mode.
            if(IgnoreRestrictedEntities) {
                entities = entities.Where(e => !e.IsRestrictedInQueries);
            }

            /* Filter entities according to user's option */
            IEnumerable<AbstractEntity> entitiesToIterate;
            // Client keeps IsClientEntity entities and Server keeps the rest. All,
            // CurrentAndReferencedInModule and PublicInAllModules all keep the full sequence. Any
            // other enum value throws.
            switch (entitiesToProcess) {
                case EntitiesToProcess.All:
                    entitiesToIterate = entities;
                    break;
                case EntitiesToProcess.Client:
                    entitiesToIterate = entities.Where(e => e.IsClientEntity);
                    break;
                case EntitiesToProcess.Server:
                    entitiesToIterate = entities.Where(e => !e.IsClientEntity);
                    break;
                case EntitiesToProcess.CurrentAndReferencedInModule:
                    entitiesToIterate = entities;
                    break;
                case EntitiesToProcess.PublicInAllModules:
                    // The module's own entities are in reach of its server-side data sets whether
                    // public or not; the other modules' are the public ones it references.
                    entitiesToIterate = entities;
                    break;
                default:
                    throw new InvalidOperationException($"Missing a case for {entitiesToProcess}");
            }
            return entitiesToIterate;
        }

        /// <summary>
        /// Type and fkRefKey come from GetDataType, and autoNumber is the bool's text, such as
        /// "True". maxLength and defaultValue are null when the attribute has no such value.
        /// </summary>
        private IEnumerable<Attribute> GetEntityAttributes(AbstractEntity ent, HashSet<AbstractEntity> availableEntities) {
            foreach (var attr in InStableOrder(ent.EntityAttributes)) {
                if (IgnoreInvalidAttributes && !attr.IsValid) {
                    continue;
                }

                var dataType = GetDataType(attr, availableEntities, out var fkRefKey);

                yield return new Attribute {
                    key = attr.Key.ToString(),
                    name = attr.Name,
                    type = dataType?.DisplayName,
                    autoNumber = attr.IsAutoNumber.ToString(),
                    isPrimary = attr.IsIdentifierAttribute,
                    isMandatory = attr.IsMandatory,
                    maxLength = attr.Length?.GetText(),
                    defaultValue = attr.DefaultValue?.GetText(),
                    fkRefKey = fkRefKey?.ToString()
                };
            }
        }

        /// <summary>
        /// An identifier of an entity in availableEntities keeps its identifier type and reports
        /// that entity's key as fkRefKey. Any other identifier is resolved through
        /// AbstractType.GetFinalType, with no key. Non-identifier types pass through unchanged. For
        /// example, a Customer Identifier attribute gets Customer's key only when Customer passed
        /// the filters.
        /// </summary>
        private AbstractType GetDataType(AbstractEntityAttribute attr, HashSet<AbstractEntity> availableEntities, out BridaNia.ObjectKeys.ObjectKey fkRefKey) {
            switch (attr.Type) {
                case EntityIdentifierType eit:
                    if (availableEntities.Contains(eit.Parent)) {
                        fkRefKey = eit.Parent.Key;
                        return eit;
                    } else {
                        fkRefKey = null;
                        return AbstractType.GetFinalType(eit);
                    }
                default:
                    fkRefKey = null;
                    return attr.Type;
            }
        }

        private IEnumerable<StaticRecord> GetStaticEntityRecords(AbstractEntity ent) {
            // Checked inside the iterator, so a static entity still gets an empty sequence rather
            // than null.
            if (!CollectEverything) {
                yield break;
            }
            foreach (var rec in InStableOrder(ent.GetStaticRecords())) {
                yield return new StaticRecord {
                    key = rec.Key.ToString(),
                    label = rec.Name
                };
            }
        }

        /// <summary>
        /// ISSSequence collections keep their own order even when stable ordering is requested.
        /// Other collections are sorted by Name with a stable sort, so duplicate names keep their
        /// input order.
        /// </summary>
        private IEnumerable<T> InStableOrder<T>(IEnumerable<T> collection) where T : AbstractObject {
            if (!UseStableCollectionOrder || collection is ISSSequence) {
                return collection;
            }
            return collection.OrderBy(obj => obj.Name);
        }


        /// <summary>
        /// Root serialized object; its public field names become the JSON property names, and
        /// isMobile stays false because GetDataModelInfo never sets it.
        /// </summary>
        public class DataModel {
            public string ssVersion;
            public string omlPath;
            public string omlKey;
            public string omlName;
            public string omlKind;
            public bool isMobile;
            public IEnumerable<Entity> entities;
        }


        /// <summary>
        /// refKey and refOmlKey are filled only for reference entities, pointing to the original
        /// entity's key and its reference's key.
        /// </summary>
        public class Entity {
            public string key;
            public string name;
            public string prettyName;
            public bool isHidden;

            public bool isStatic;
            public bool isClient;
            public bool isPublic;
            public bool isPublicReadOnly;
            public bool hasProcessEvents;
            public string description;
            public string label;
            public string labelPlural;
            public string refKey;
            public string refOmlKey;
            public string lastModifiedDate;
            public IEnumerable<Attribute> attributes;
            public IEnumerable<StaticRecord> staticRecords;
        }


        /// <summary>
        /// fkRefKey is set only when the type is an identifier of an entity included in the same
        /// output.
        /// </summary>
        public class Attribute  {
            public string key;
            public string name;
            public string type;
            public string autoNumber;
            public bool isPrimary;
            public bool isMandatory;
            public string maxLength;
            public string defaultValue;
            public string fkRefKey;
        }


        /// <summary>
        /// Carries a static record's key, with the record's Name as label.
        /// </summary>
        public class StaticRecord {
            public string key;
            public string label;
        }
    }
}
