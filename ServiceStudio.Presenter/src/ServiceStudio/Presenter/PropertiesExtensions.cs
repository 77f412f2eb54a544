using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Class with extensions methods in the Presenter for IProperties
    /// </summary>
    public static class PropertiesExtensions
    {
        /// <summary>
        /// Returns true only during a merge and only for children that should be left out. An
        /// expression itself is never excluded, a child inside an expression is excluded when it is
        /// not user visible, and any other child is excluded when IsUserVisibleInMerge is false.
        /// </summary>
        private static bool IncludeChildetWithIsAutoEnabled(IIntermediateObject childObj, MergeContext mergeContext)
        {
            bool isMerge = mergeContext.IsMerge();

            if (isMerge && childObj is IObject obj)
            {
                var abstractChildObj = obj.AsAbstractObject;
                if (abstractChildObj is AbstractObjectExpression)
                {
                    return false;
                }
                else if (abstractChildObj.IsInside<AbstractObjectExpression>())
                {
                    return !abstractChildObj.IsUserVisible;
                }
                else
                {
                    return !abstractChildObj.IsUserVisibleInMerge;
                }
            }

            return false;
        }

        [BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
        static internal IEnumerable<PropertyDescriptor> GetPropertyDescriptors(this AbstractObject obj)
        {
            return obj.GetPropertiesInOrder((propObj, prop) => prop.IsUserVisible(propObj), MergeContext.None, false).Select(tri => tri.Second);
        }

        /// <summary>
        /// This methods gets a triplet (owner, prop, processProperty) according to the filter:
        /// owner is the owner of the property, prop is the prop itself, and
        /// processProperty is true if the property change should be processed. This happens, for example, in the ClientSideEvent, when
        /// the name of the event is changed.
        /// </summary>
        /// <param name="filter">The filter for the returning property</param>
        /// <param name="mergeContext"></param>
        /// <param name="forFindText">if true, the properties of the preview screen (screen wireframe) are not computed</param>
        /// <returns></returns>
        public static IEnumerable<Triplet<AbstractObject, PropertyDescriptor, bool>> GetPropertiesInOrder(this AbstractObject obj, PropertyFilter filter, MergeContext mergeContext, bool forFindText)
        {
            // Text-resource entries from AssociatedOwnersPropertiesInOrder come after all regular
            // entries and are not run through the filter.
            return obj.PropertiesInOrderWithExtensions(filter, mergeContext, forFindText)
                .Concat(obj.AssociatedOwnersPropertiesInOrder(mergeContext))
                .Select(wrapper => Triplet.Create(wrapper.Owner, wrapper.Descriptor, wrapper.IsLastOfClientEvent));
        }
        
        static internal IEnumerable<PropertyEntry> GetAllProperties(this AbstractObject obj, PropertyFilter filter, MergeContext mergeContext)
        {
            return obj
                .PropertiesInOrderWithExtensions(filter, mergeContext, false)
                .Concat(obj.AssociatedOwnersPropertiesInOrder(mergeContext));
        }

        /// <summary>
        /// Almost the same as <see cref="GetPropertiesInOrder"/>, but cut out the unnecessary process property
        /// </summary>
        public static IEnumerable<Pair<AbstractObject, PropertyDescriptor>> GetProperties(this AbstractObject entryObj, PropertyFilter filter, MergeContext mergeContext, bool forFindText)
        {
            // Wrapper entries with no wrapped object refer to another object by name and are left
            // out; associated text-resource entries are not included.
            return entryObj.PropertiesInOrderWithExtensions(filter, mergeContext, forFindText)
                .Where(wrapper => !wrapper.IsReferenceByNameProperty())
                .Select(wrapper => Pair.Create(wrapper.Owner, wrapper.Descriptor));
        }

        static private IEnumerable<PropertyEntry> AssociatedOwnersPropertiesInOrder(this AbstractObject obj, MergeContext mergeContext)
        {
            // Text-resource entries exist only during a merge and only for kinds that store text
            // resources; otherwise nothing is yielded, not even for children.
            if (mergeContext.IsNone() || !obj.AbstractObjectKind.StoresTextResources)
            {
                yield break;
            }

            // Yields one behavior entry per resource name, followed by that resource's
            // translations; the last translation is flagged with IsLastOfClientEvent.
            var resourceGroups = obj.Match.Properties.OfType<ITextResourcePropertyPair>().GroupBy(pair => pair.ResourceName);
            foreach (var resourceGroup in resourceGroups)
            {
                // First() throws if a resource group has no
                // TextResourceTranslationBehaviorPropertyPair, so every group is expected to hold
                // one.
                yield return new PropertyEntry
                {
                    Owner = obj,
                    Descriptor = resourceGroup.OfType<TextResourceTranslationBehaviorPropertyPair>().First().Property
                };

                // The enumerator is advanced one step ahead so that the entry being yielded
                // already knows whether it is the last translation of its resource group.
                var translations = resourceGroup.OfType<TextResourceTranslationPropertyPair>().GetEnumerator();
                bool hasNext = translations.MoveNext();
                while (hasNext)
                {
                    var translation = translations.Current;
                    hasNext = translations.MoveNext();
                    yield return new PropertyEntry
                    {
                        Owner = obj,
                        Descriptor = translation.Property,
                        IsLastOfClientEvent = !hasNext
                    };
                }
            }

            // Children are visited in the order of obj.ChildCollections, so a collection index
            // that is not listed there is skipped.
            var childrenByIndex = obj.GetDirectChildrenOfType<IIntermediateObject>()
                .GroupBy(ch => ((IObject)ch).AsAbstractObject.CollectionMetadata.Index);

            foreach (var index in obj.ChildCollections.Select(cm => cm.Index))
            {
                var grouping = childrenByIndex.FirstOrDefault(gr => gr.Key == index);
                if (grouping == null)
                {
                    continue;
                }

                // Children for which IncludeChildetWithIsAutoEnabled returns true are left out;
                // outside a merge it always returns false, so no child is excluded.
                var directChildrenToShow = grouping.Where(childObj => !IncludeChildetWithIsAutoEnabled(childObj, mergeContext)).OrderBy(childObj => ((IObject)childObj).AsAbstractObject);
                foreach (var child in directChildrenToShow)
                {
                    foreach (var entry in ((IObject)child).AsAbstractObject.AssociatedOwnersPropertiesInOrder(mergeContext))
                    {
                        yield return entry;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one element's property entries: its own filtered properties, then extended
        /// properties, then each child collection's children and collection descriptors, all
        /// ordered and transformed. Recurses into each visible child, so entries from the whole
        /// subtree end up in one flat list.
        /// </summary>
        static private IEnumerable<PropertyEntry> PropertiesInOrderWithExtensions(this AbstractObject obj, PropertyFilter filter, MergeContext mergeContext, bool forFindText)
        {
            List<IPropertyDescriptor> orderedProperties = obj.PropertiesInOrder.ToList();
            List<PropertyEntry> properties = orderedProperties.OfType<PropertyDescriptor>()
                .Where(prop => filter(obj, prop))
                .Select(prop => new PropertyEntry { Owner = obj, Descriptor = prop })
                .ToList();

            IEnumerable<IPropertyExtender> extenders;
            foreach (var prop in PropertyExtender.ExtendedProperties(obj, mergeContext, forFindText, out extenders))
            {
                if (filter(obj, prop))
                {
                    IChildObjectPropertyDescriptor chProp = prop as IChildObjectPropertyDescriptor;

                    properties.Add(new PropertyEntry
                    {
                        Owner = obj,
                        Descriptor = prop,
                        Index = chProp != null ? chProp.CollectionIndex : obj is ESpace ? 0 : obj.CollectionMetadata.Index
                    });
                    // Extended properties are also appended to orderedProperties, so
                    // OrderProperties can place them instead of pushing them to the end.
                    orderedProperties.Add(prop);
                }
            }

            var childrenByIndex = obj.DirectChildren
                    .OfType<IIntermediateObject>()
                    .GroupBy(ch => ((IObject)ch).AsAbstractObject.CollectionMetadata.Index)
                    .OrderBy(gr => orderedProperties.OfType<ChildrenWrapperPropertyDescriptor>().IndexOf(p => p.CollectionIndex == gr.Key));

            var allIndexes = obj.ChildCollections.Select(cm => cm.Index);

            // A separate copy is taken so wrapper entries can be removed while child properties
            // are matched against them below.
            var wrapperProperties = properties
                .Where(prop => prop.Descriptor is IWrapperPropertyDescriptor)
                .ToList();
            foreach (var index in allIndexes)
            {
                IEnumerable<AbstractObject> children = Enumerable.Empty<AbstractObject>();
                var grouping = childrenByIndex.FirstOrDefault(gr => gr.Key == index);
                if (grouping != null)
                {
                    var directChildrenToShow = grouping.Where(childObj => !IncludeChildetWithIsAutoEnabled(childObj, mergeContext)).OrderBy(childObj => ((IObject)childObj).AsAbstractObject);
                    foreach (var child in directChildrenToShow)
                    {
                        if (child.ContributesWithProperties(UserSettings.Settings.Instance.ShowHiddenProperties))
                        {
                            AbstractObject childObj = ((IObject)child).AsAbstractObject;
                            var newPropInfos = childObj.PropertiesInOrderWithExtensions(filter, mergeContext, forFindText)
                                .Select(wrapper =>
                                {
                                    // SingleOrDefault throws if two wrapper entries wrap the same
                                    // property of the same object.
                                    var chp = wrapperProperties.SingleOrDefault(tupla => tupla.Descriptor is IWrapperPropertyDescriptor wp && wp.WrappedProperty == wrapper.Descriptor && wp.WrappedObject == wrapper.Owner);
                                    if (chp != null && chp.Descriptor is IChildObjectPropertyDescriptor childPropDesc)
                                    {
                                        // The matching wrapper replaces the child's own entry and
                                        // is removed from both lists, so the property shows only
                                        // once and cannot be matched again.
                                        properties.Remove(chp);
                                        wrapperProperties.Remove(chp);
                                        return new PropertyEntry
                                        {
                                            Owner = chp.Owner,
                                            Descriptor = chp.Descriptor,
                                            Index = childPropDesc.CollectionIndex,
                                        };
                                    }

                                    // An expression child takes the collection index of its
                                    // associated property; any other child takes the index of
                                    // obj's collection for the child's kind, so its properties
                                    // sort with that collection.
                                    if (child is AbstractExpression abstractExpression)
                                    {
                                        wrapper.Index = abstractExpression.AssociatedProperty.CollectionIndex;
                                    }
                                    else
                                    {
                                        // We need to update the collection index of the properties of the children
                                        wrapper.Index = obj.GetChildCollectionMetadataForKind(childObj.AbstractObjectKind).Index;
                                    }

                                    return wrapper;
                                })
                                .ToList();


                            bool isEvent = childObj is IClientSideEvent;
                            if (isEvent)
                            {
                                // Only the last property of a client-side event child is flagged,
                                // marking where that event's properties end.
                                var lastProp = newPropInfos.LastOrDefault();
                                if (lastProp != null) lastProp.IsLastOfClientEvent = true;
                            }
                            properties.AddRange(newPropInfos);
                        }
                    }
                    // children holds every child in the group, including those hidden above, and
                    // is passed to CollectionExtender.
                    children = grouping.Select(ch => ((IObject)ch).AsAbstractObject);
                }
                //Build child collection property descriptors and their respective info.
                properties.AddRange(CollectionExtender.ExtendCollection(obj, children, index, mergeContext, forFindText).Where((pd) => filter(obj, pd)).Select(prop => new PropertyEntry
                {
                    Index = index,
                    IsLastOfClientEvent = false,
                    Owner = obj,
                    Descriptor = prop
                }));
            }

            // Ordering runs after all entries are gathered because the extenders may reorder
            // orderedProperties.
            var ordered = properties.OrderProperties(obj, info => info.Descriptor, info => info.Index, extenders, orderedProperties).ToList();
            // Entries already transformed, for instance by a child's recursive call, are skipped
            // so a property is not transformed twice.
            ordered.Where(info => !info.IsTransformed).Apply(info =>
            {
                var transformed = PropertyTransformer.TransformProperty(obj, info.Descriptor, mergeContext, forFindText);
                if (transformed != info.Descriptor)
                {
                    // If the transformed value is not a PropertyDescriptor, the as cast sets
                    // Descriptor to null.
                    info.Descriptor = transformed as PropertyDescriptor;
                    info.IsTransformed = true;
                }
            });

            return ordered;
        }

        //Returns true if the property is a reference to the name of some object.
        static private bool IsReferenceByNameProperty(this PropertyEntry prop)
        {
            // Any descriptor that is not a wrapper is never treated as a name reference.
            var wrp = prop.Descriptor as IWrapperPropertyDescriptor;
            if (wrp != null)
            {
                return wrp.WrappedObject == null;
            }

            return false;
        }

        public static string GetOwner(this AbstractObject obj)
        {
            var referenceElement = obj as ITopLevelReferenceElement;
            if (referenceElement != null)
            {
                // AndCheckNotNull implies a top-level reference element is always expected to have
                // a Reference parent.
                var ownerRef = obj.FindParent<Reference>().AndCheckNotNull();
                if (ownerRef.IsServiceCenterReference)
                {
                    // Service-center references return an empty owner, the same result as an
                    // element with no owner.
                    return "";
                }

                if (ownerRef.ReferenceKind == ReferenceKind.Proxy)
                {
                    return "Web Service";
                }

                return ownerRef.DisplayName + StringResources.LookupString(44530) + ownerRef.ReferenceKind;
            }

            if (obj is SystemActionStructure)
            {
                return $"{obj.GetParent().DisplayName} SystemActions";
            }

            if (obj is WebReferenceStructure)
            {
                return $"{obj.GetParent().DisplayName} Web Service";
            }

            return string.Empty;
        }

        public static string GetGroup(PropertyDescriptor prop, AbstractObject obj)
        {
            string group = prop.GetGroup(obj);
            // The kind's group is used only when the descriptor gives no group, the property
            // should have one, and the object is an intermediate object; otherwise the result may
            // be null.
            return group ?? (prop.ShouldHaveGroup && obj is IIntermediateObject intermObj ? intermObj.IntermediateObjectKind.GetPropertyGroup(intermObj) : null);
        }

        /// <summary>
        /// For a certain property X of an object O, gets the Property Descriptor that holds the previous value for property X.
        /// </summary>
        /// <param name="obj">The object</param>
        /// <param name="prop">The property whose previous value we want to find</param>
        /// <returns>The Property Descriptor with the previous value for X</returns>
        public static IPreviousValuePropertyDescriptor GetAssociatedPreviousValuePropertyDescriptor(this PropertyDescriptor prop, AbstractObject obj)
        {
            // Returns null unless exactly one previous-value descriptor refers to prop.
            return obj.Properties.OfType<IPreviousValuePropertyDescriptor>().FirstIfSingleOrDefault(previousProp => previousProp.ReferedByNameProperty == prop);
        }
        
        /// <summary>
        /// Position properties in an order specified by a custom
        /// ordering sequence and generic comparers that take the object
        /// and a generic property as parameters. The ordering sequence
        /// must contain the properties in the chosen order, but it does
        /// not have to contain all the properties.
        /// </summary>
        /// <typeparam name="T">A generic type for the properties</typeparam>
        /// <param name="properties">The properties to order</param>
        /// <param name="owner">The object containing the ordered set of properties</param>
        /// <param name="getPropDesc">Receives the generic property and returns its property descriptor</param>
        /// <param name="getCollectionIndex">Receives the generic property and returns its collection index</param>
        /// <param name="extenders">Categories of extended properties</param>
        /// <param name="customSortedOrder">Contains an ordered collection of properties.</param>
        /// <returns>An orered collection of properties</returns>
        public static IOrderedEnumerable<T> OrderProperties<T>(this IEnumerable<T> properties,
            AbstractObject owner, Func<T, PropertyDescriptor> getPropDesc, Func<T, CollectionIndex> getCollectionIndex = null, IEnumerable<IPropertyExtender> extenders = null, IEnumerable<IPropertyDescriptor> customSortedOrder = null)
        {
            if (getCollectionIndex == null)
                getCollectionIndex = pi =>
                {
                    var childPropDesc = getPropDesc(pi) as IChildObjectPropertyDescriptor;
                    if (childPropDesc != null) return childPropDesc.CollectionIndex;
                    return default(CollectionIndex);
                };

            if (customSortedOrder == null)
                customSortedOrder = owner.PropertiesInOrder;
            // Each extender gets the order produced by the one before it, so the order of the
            // extenders matters.
            if (extenders != null) extenders.Apply(ex => customSortedOrder = ex.CustomizePropertiesOrder(owner, customSortedOrder.ToList()));

            var showHiddenProperties = UserSettings.Settings.Instance.ShowHiddenProperties;
            return properties.OrderBy(p => {
                // When hidden properties are shown, the "Hidden" group goes to the end. OrderBy is
                // stable, so ties keep their input order.
                if (showHiddenProperties && getPropDesc(p).GetGroup(null) == "Hidden") return Int32.MaxValue;

                int position = customSortedOrder.IndexOf(pd =>
                {
                    // A collection wrapper stands for every property with its collection index, so
                    // a child's properties take the position of that wrapper.
                    var cp = pd as ChildrenWrapperPropertyDescriptor;
                    if (cp != null)
                        return cp.CollectionIndex == getCollectionIndex(p);
                    return pd == getPropDesc(p);
                });

                // Properties not found in the sort order go after all listed ones, still in input
                // order.
                return (position == -1) ? Int32.MaxValue : position;
            });
        }

        /// <summary>
        /// Checks whether the widget has a style property
        /// </summary>
        /// <param name="widget">The widget to be checked</param>
        /// <returns>Whether the given widget has a style property.</returns>
        public static bool HasStyleProperty(this AbstractWidget widget)
        {
            return widget.GetStyleProperty() != null;
        }

        internal class PropertyEntry
        {
            public AbstractObject Owner { get; set; }

            public PropertyDescriptor Descriptor { get; set; }

            public CollectionIndex Index { get; set; }

            public bool IsLastOfClientEvent { get; set; }

            public bool IsTransformed { get; set; }

            public override string ToString()
            {
                return StringResources.LookupString(44066) + this.Owner + StringResources.LookupString(44064) + this.Descriptor + StringResources.LookupString(44064) + this.Index + StringResources.LookupString(44069);
            }
        }

        internal static string GetDisplayNameWithKind(AbstractObject abstractObject)
        {
            return "Associated Content controller: " + abstractObject.AbstractObjectKind.GetDisplayName(abstractObject);
        }
    }
}
