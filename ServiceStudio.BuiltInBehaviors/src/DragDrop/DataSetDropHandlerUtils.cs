using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.DragDrop {
    //This class is responsible for creating as many datasource attributes (custom columns) as possible for the dragged object list.
    //The returned dictionary will have a set of corresponding dsAtributes for each dataSource to which those attributes belong.
    //This will cause the dgridDataSet to filter out attributes in a foreach loop and generate one imported element for each entry in the dictionary
    internal static class DataSetDropHandlerUtils {

        /// <summary>
        /// Returns null when any dragged object yields nothing or when the objects come from
        /// different data sources, so a mixed or partly unusable selection imports nothing at all.
        /// An empty selection also gives null.
        /// </summary>
        public static IDictionary<IDataSource, HashSet<IDataSourceAttribute>> TryGetDraggedDataSourceAttributes(AbstractObject dropTarget, IDraggableObject draggableObj) {
            Dictionary<IDataSource, HashSet<IDataSourceAttribute>> dsToAttr = new Dictionary<IDataSource, HashSet<IDataSourceAttribute>>();

            IDataSource firstDsFound = null;
            foreach (AbstractObject draggedObject in GetDraggedAbstractObjects(draggableObj)) {
                IDataSource currentDragged = null;
                // currentDragged is the data source that owns the dragged attribute, or the
                // dragged data source itself; it is compared across objects below.
                IDictionary<IDataSource, HashSet<IDataSourceAttribute>> draggedAttributes = TryGetDraggedDataSourceAttribute(draggedObject, dropTarget, out currentDragged);

                if (draggedAttributes.IsNullOrEmpty()) {
                    return null;
                }

                //compute dataSource of currentDragged
                if (firstDsFound == null) {
                    firstDsFound = currentDragged;
                } else if (firstDsFound != currentDragged) {
                    // Reference comparison: two attributes of the same entity pass, but one
                    // attribute from each of two entities returns null.
                    return null; //dragged objets from different datasets
                }

                //merge dictionaries
                foreach (KeyValuePair<IDataSource, HashSet<IDataSourceAttribute>> kvp in draggedAttributes) {
                    DataSetDropHandlerUtils.AddToSetDictionary(dsToAttr, kvp.Key, kvp.Value);
                }
            }

            // Callers get null rather than an empty dictionary, so a null check is enough to
            // reject the drop.
            return !dsToAttr.IsEmpty() ? dsToAttr : null;
        }


        /// <summary>
        /// mainSource is null and the result is null when the object is neither an attribute nor a
        /// data source, or when the data set does not allow its source.
        /// </summary>
        public static IDictionary<IDataSource, HashSet<IDataSourceAttribute>> TryGetDraggedDataSourceAttribute(AbstractObject draggedObject, AbstractObject dropTarget, out IDataSource mainSource) {
            Dictionary<IDataSource, HashSet<IDataSourceAttribute>> dsToAttr = null;
            mainSource = null;

            // Assumes the drop target sits inside an AbstractDataSet; if none is found, dataSet is
            // null and the Allows calls below throw.
            AbstractDataSet dataSet = dropTarget.FindParentOrSelf<AbstractDataSet>();
            //compute if draggedObject is AttributeHolder
            IDataSourceAttribute dsAttribute = draggedObject as IDataSourceAttribute;
            if (dsAttribute != null) {
                IDataSource dsAttributeOwner = dsAttribute.Object.GetParent() as IDataSource;
                if (dsAttributeOwner != null && dataSet.Allows(dsAttributeOwner)) {
                    mainSource = dsAttributeOwner;

                    dsToAttr = new Dictionary<IDataSource, HashSet<IDataSourceAttribute>>();

                    //attributes referring entities can not be imported. by consequence, we only import their respective labels
                    AbstractEntityAttribute entityLabel = GetReferredEntityLabel(dsAttribute);
                    if (entityLabel != null &&
                        entityLabel.GetParent().IsStaticEntity &&
                        dataSet.Allows(entityLabel.GetParent()) &&
                        !BelongsToPreviewOf(entityLabel.GetParent(), entityLabel, dataSet)
                        ) {
                        // The owner is still added, with an empty set, so the merged dictionary
                        // names it as a source even though only the label is imported.
                        DataSetDropHandlerUtils.AddToSetDictionary(dsToAttr, dsAttributeOwner, Enumerable.Empty<IDataSourceAttribute>());
                        DataSetDropHandlerUtils.AddToSetDictionary(dsToAttr, entityLabel.GetParent(), entityLabel);
                    } else {
                        DataSetDropHandlerUtils.AddToSetDictionary(dsToAttr, dsAttributeOwner, dsAttribute);
                    }
                }
            } else {
                //compute if draggedObject is DataSource
                IDataSource ds = draggedObject as IDataSource;
                if (ds != null && dataSet.Allows(ds)) {
                    mainSource = ds;
                    // Null when ds is not an AbstractEntity, which makes the whole drag fail in
                    // the caller.
                    dsToAttr = TryGetDraggedEntityAttribute(ds);

                    if (dsToAttr != null) {
                        //dataset cannot have static entities as dataSource -> replace referenced entities by source labels
                        ReplaceEntityReferencesByLabels(dataSet, dsToAttr);
                    }
                }
            }
            return dsToAttr;
        }

        /// <summary>
        /// Returns null for attributes that are not entity references, or when the referred entity
        /// has neither a label nor a text attribute.
        /// </summary>
        private static AbstractEntityAttribute GetReferredEntityLabel(IDataSourceAttribute dsAttribute) {
            IEntityReferenceType entityReference = dsAttribute.Type as IEntityReferenceType;

            if (entityReference != null) {
                AbstractEntityAttribute attr = entityReference.GetLabelOrFirstTextAttributeForReferedEntity(null);
                if (attr != null) {
                    return attr;
                }
            }
            return null;
        }

        /// <summary>
        /// True only when the label is already used by an attribute reference inside a table
        /// operation that belongs directly to the data set's table; such a label is not added a
        /// second time.
        /// </summary>
        private static bool BelongsToPreviewOf(IDataSource dataSource, IDataSourceAttribute dsAttribute, AbstractDataSet dataset) {
            //If there is no preview, we are dealing with a DB
            if (dataset.Table == null) {
                return false;
            }
            // Any stops at the first matching referer, so the cost depends on how many references
            // the attribute has.
            return dsAttribute.Object.ReferersOfType<AttributeReference>().Any(delegate (AttributeReference attrRef) {
                AbstractTableOperation table = attrRef.FindParent<AbstractTableOperation>();
                return table != null && (table.Parent == dataset.Table && attrRef.Attribute == dsAttribute);
            });
        }

        //If table is static, some reference attributes might belong to a different static entity.
        //This can occur when the entity in the page is a specialization and an ImportAttributes action is draged from that page
        //In this scenario, the action will import the original entity (of the repository). However, the dsAttributes will be associated
        //with the entity specialization. By consequence, these attributes cannot be imported. Therefore, dsAttributes of reference type
        //must be replaced by corresponding link attributes from the original entity
        private static void ReplaceEntityReferencesByLabels(AbstractDataSet targetDataSet, IDictionary<IDataSource, HashSet<IDataSourceAttribute>> dsAttributeDict) {
            //iterate a static copy of the datasource-attrs pairs (since we will be changing "values" in foreach with newly added entity links - equivalent to dangous and costly inner removed and map add)
            foreach (KeyValuePair<IDataSource, HashSet<IDataSourceAttribute>> kvp in dsAttributeDict.ToArray()) {
                //extract all entities referenced by entity reference attributes
                AbstractEntityAttribute[] referedEntityLabels = kvp.Value.Select(attr => GetReferredEntityLabel(attr)).Where(attr => attr != null && targetDataSet.Allows(attr) && attr.GetParent().IsStaticEntity).ToArray();
                //extract all the non reference type attributes
                IEnumerable<IDataSourceAttribute> nonReferenceAttrs = kvp.Value.Where(attr => !(attr.Type is IEntityReferenceType));

                // A set holding only reference attributes whose labels were all filtered out is
                // left unchanged, because clearing it would leave its source with nothing to
                // import.
                if (referedEntityLabels.Any() || nonReferenceAttrs.Any()) {
                    // Every reference-typed attribute is removed, including those whose label
                    // failed the Allows or static check; those are simply dropped.
                    kvp.Value.RemoveWhere(attr => attr.Type is IEntityReferenceType);

                    foreach (AbstractEntityAttribute label in referedEntityLabels) {
                        // May add values to another key's set during the loop; the ToArray
                        // snapshot above keeps the dictionary from being enumerated while it
                        // changes.
                        AddToSetDictionary(dsAttributeDict, label.GetParent(), label);
                    }
                }
            }
        }

        /// <summary>
        /// Merges into an existing set rather than replacing it, so duplicates collapse and later
        /// calls never lose earlier attributes.
        /// </summary>
        private static void AddToSetDictionary<K, V>(IDictionary<K, HashSet<V>> dict, K key, IEnumerable<V> values) {
            HashSet<V> existingValue = dict.GetValueOrDefault(key);
            if (existingValue == null) {
                dict.Add(key, values.LegacyToHashSet());
            } else {
                existingValue.AddRange(values);
            }
        }

        private static void AddToSetDictionary<K, V>(IDictionary<K, HashSet<V>> dict, K key, V value) {
            AddToSetDictionary(dict, key, value.ToEnumerable());
        }

        private static Dictionary<IDataSource, HashSet<IDataSourceAttribute>> TryGetDraggedEntityAttribute(IDataSource dataSource) {
            AbstractEntity entity = dataSource as AbstractEntity;
            if (entity != null) {
                Dictionary<IDataSource, HashSet<IDataSourceAttribute>> dsToAttr = new Dictionary<IDataSource, HashSet<IDataSourceAttribute>>();

                IEnumerable<AbstractAttribute> attributes = LegacyWidgetDropHandler.GetAttributes(null, entity, false, false, null, attr => true);

                if (attributes.IsEmpty()) {
                    //this can happen if we are dragging an entity from SMM
                    IDataSourceAttribute entityLabel = entity.GetLabel() ?? entity.GetIdentifier() as IDataSourceAttribute ?? entity.EntityAttributes.FirstOrDefault();
                    if (entityLabel != null) {
                        dsToAttr.Add(entity, new HashSet<IDataSourceAttribute> {entityLabel});
                    }
                } else {
                    // Groups attributes by owning data source. For example, with attributes from
                    // entities A, A, B, the loop runs twice, giving A with two attributes and B
                    // with one. Each pass removes one group, so the loop ends.
                    while (!attributes.IsEmpty()) {
                        AbstractAttribute firstAttr = attributes.First();
                        var sameParent = attributes.Where(attr => attr.GetParent() == firstAttr.GetParent()).ToList();
                        var otherParents = attributes.Where(attr => attr.GetParent() != firstAttr.GetParent()).ToList();
                        // Add throws on a duplicate key, but that cannot happen because each pass
                        // takes every attribute of that parent.
                        dsToAttr.Add((IDataSource)firstAttr.GetParent(), sameParent.Cast<IDataSourceAttribute>().LegacyToHashSet());
                        attributes = otherParents;
                    }
                }

                // The dragged entity is always present as a key, even with no attributes of its
                // own, so it stays the main source.
                if (!dsToAttr.IsEmpty() && !dsToAttr.ContainsKey(entity)) {
                    dsToAttr.Add(entity, new HashSet<IDataSourceAttribute>());
                }

                return dsToAttr;
            }
            return null;
        }

        /// <summary>
        /// Never returns null: an unknown draggable gives an empty list.
        /// </summary>
        public static IEnumerable<AbstractObject> GetDraggedAbstractObjects(IDraggableObject draggableObj) {
            List<AbstractObject> objects = new List<AbstractObject>();
            MultipleSelectionDrag multiDrag = draggableObj as MultipleSelectionDrag;
            if (multiDrag != null) {
                objects.AddRange(multiDrag.GetWrappedObjects<AbstractObject>());
            } else {
                AbstractObject singleObj = draggableObj as AbstractObject;
                if (singleObj != null) {
                    objects.Add(singleObj);
                }
            }
            return objects;
        }

        public static IDataSource GetDraggedDataSource(IDraggableObject draggedObject) {
            // When the drag is not a data source, the first dragged object must be a data source
            // attribute; otherwise Cast or First throws.
            return draggedObject is IDataSource ? (IDataSource) draggedObject : ((IImportTarget) GetDraggedAbstractObjects(draggedObject).Cast<IDataSourceAttribute>().First()).Object.FindParent<IDataSource>();
        }

    }
}
