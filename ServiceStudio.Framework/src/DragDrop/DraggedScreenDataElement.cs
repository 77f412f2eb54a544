/*
 * Represents dragged screen data as a path of tree elements running from a root element down to a
 * leaf, and answers the questions a drop target asks about it. Type and field details come from
 * the leaf, while the root anchors context lookups through the enclosing web content node.
 * Children, Parent and Append build new instances by extending or trimming the path instead of
 * changing this one. GetExpressionText turns the path into a dotted expression.
 * GetAllFieldsInOrder and GetEffectiveFieldToDrop walk the children recursively to choose which
 * fields a drop should create widgets for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using IType = ServiceStudio.PluginAPI.Model.IType;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using TypeKind = BridaNia.Model.Plugins.TypeKind;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.DragDrop
{
    public sealed class DraggedScreenDataElement : IDraggableObject, IScreenDataElement, IRecordable
    {
        /// <summary>
        /// Path from root to leaf. The constructor checks that the first entry is a root, and this
        /// class never modifies the array afterwards, so Leaf and Root stay fixed for the instance.
        /// </summary>
        private readonly ITreeElementWithTypeHierarchy[] elems;
        public ITreeElementWithTypeHierarchy Leaf => elems.Last();

        public IKey ObjectKey => Leaf.ObjectKey;

        public ITreeElementWithTypeHierarchyRoot Root => (ITreeElementWithTypeHierarchyRoot) elems[0];

        /// <summary>
        /// Finds the AbstractWebContentNode that encloses the root's model object. Display, picture
        /// and widget checks use it as their context.
        /// </summary>
        private NRNodes.AbstractWebContentNode ContentNode => ((IObject)Root).AsAbstractObject.FindParent<NRNodes.AbstractWebContentNode>();

        /// <summary>
        /// A recording refers to a dragged screen data path only to replay the drag; the path is not a model
        /// object and cannot be deleted.
        /// </summary>
        void IRecordable.Delete()
        {
            throw new NotSupportedException("A dragged screen data element cannot be deleted.");
        }

        internal DraggedScreenDataElement(ITreeElementWithTypeHierarchy elem) : this(elem.ToEnumerable()) { }

        /// <summary>
        /// ToArray copies the sequence, so later changes to the caller's sequence do not alter this
        /// path.
        /// </summary>
        public DraggedScreenDataElement(IEnumerable<ITreeElementWithTypeHierarchy> elems) : this(elems.ToArray()) { }

        /// <summary>
        /// The params array is stored as is. First throws InvalidOperationException on an empty
        /// path, and Root depends on this check when it casts elems[0].
        /// </summary>
        internal DraggedScreenDataElement(params ITreeElementWithTypeHierarchy[] elems)
        {
            elems.First().MustBe<ITreeElementWithTypeHierarchyRoot>();

            this.elems = elems;
        }

        public override string ToString()
        {
            return $"DraggedScreenDataElement: {elems.Select(e => ((IObject)e).AsAbstractObject.Name).StrCat(".")}";
        }

        /// <summary>
        /// Builds the expression fragment for one path element. Data sets get .List, output
        /// parameters are prefixed with their parent's scope name, and client variables are
        /// prefixed with their aggregator scope entry.
        /// </summary>
        private string GetElementExpressionText(ITreeElementWithTypeHierarchy elem, IModelObject context, bool singleRecord)
        {
            var containerElem = "";
            var currentElem = "";
            if (elem is AbstractDataSet)
            {
                currentElem = ".List";
            }
            else if (elem is GenericOutputParameter)
            {
                containerElem = $"{((IObject)elem).AsAbstractObject.GetParent().NameForScope}.";
            }
            else if (elem is ClientVariable)
            {
                containerElem = $"{((IObject)elem).AsAbstractObject.ParentAggregatorScopeEntry}.";
            }
            // A list in the middle of the path must go through its current record to reach its
            // attributes. A list at the leaf stays a whole list only when singleRecord is false.
            if (elem.Type is ListType && (elem != Leaf || singleRecord))
            {
                currentElem += ".Current";
            }

            return $"{containerElem}{((IObject)elem).AsAbstractObject.NameForScope}{currentElem}";
        }

        /// <summary>
        /// Walks up to the nearest data set or variable, starting with the root's own model object.
        /// A data set answers for itself. A variable answers false only when its type is a text or
        /// integer list, and true otherwise, including when it has no type.
        /// </summary>
        public bool ReturnsSingleChild()
        {
            var lastNode = ((IObject)Root).AsAbstractObject;
            while (!(lastNode is AbstractDataSet) && !(lastNode is AbstractVariable))
            {
                lastNode = lastNode.GetParent();
            }

            if (lastNode is AbstractDataSet abstractDataSet)
            {
                return abstractDataSet.ReturnsSingleChild();
            }

            if (lastNode is AbstractVariable v)
            {
                if (v.VariableType != null && v.VariableType.UnderlyingType.IsOneOf(BridaNia.RuntimeCommon.TypeKind.TextList, BridaNia.RuntimeCommon.TypeKind.IntegerList))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Joins the fragments with dots. A root data set GetUsers with a list type, followed by
        /// non-list attributes User and Name, gives GetUsers.List.Current.User.Name. The root alone
        /// with singleRecord false gives GetUsers.List.
        /// </summary>
        public string GetExpressionText(IModelObject context, bool singleRecord = true)
        {
            return elems.Select(e => GetElementExpressionText(e, context, singleRecord)).StrCat(".");
        }

        public bool IsAppropriateToBeDisplayed()
        {
            // A structure-typed element with no children counts as displayable without further
            // checks. Otherwise the leaf type must be displayable, and a leaf that is a structure
            // field must also pass the field's own check against the content node.
            if (Type != null && Type.TypeKind == TypeKind.Structure)
            {
                if (Children == null || Children.Count() == 0)
                {
                    return true;
                }
            }

            if (!Leaf.Type.IsAppropriateTypeToBeDisplayed()) { return false; }

            var field = Leaf as IStructureField;
            return field == null || field.IsAppropriateToBeDisplayed(ContentNode);
        }

        #region IScreenDataElement implementation

        public string Name => ((IObject)Leaf).AsAbstractObject.Name;

        /// <summary>
        /// GetEffectiveFieldToDrop compares this dotted string to find a matching child of the
        /// root.
        /// </summary>
        public string FullName => elems.Select(e => ((IObject)e).AsAbstractObject.Name).StrCat(".");

        public IType Type => Leaf.Type;
        /// <summary>
        /// Field details come only from a leaf that is an IStructureField. For any other leaf,
        /// Length and Decimals are null, both flags are false, and Label falls back to Name.
        /// </summary>
        public int? Length => (Leaf as IStructureField)?.Length;
        public int? Decimals => (Leaf as IStructureField)?.Decimals;
        public bool IsMandatory => (Leaf as IStructureField)?.IsMandatory == true;
        public bool IsAutoNumber => (Leaf as IStructureField)?.IsAutoNumber == true;
        public string Label => (Leaf as IStructureField)?.Label ?? Name;

        public IEnumerable<IScreenDataElement> Children
        {
            get
            {
                // Each read builds fresh elements, one per leaf attribute, appended to this path.
                // Sorting on the negated check puts master-source attributes first, since false
                // sorts before true, and the stable OrderBy keeps the rest in their original
                // order.
                return Leaf.GetElementAttributes().OrderBy(elem => !IsMasterSource(elem)).Select(elem => new DraggedScreenDataElement(elems.Concat(elem.ToEnumerable())));
            }
        }

        // if we try to drag some attributes from a master source that has more than 2 attributes, we will get more than one operation element that will conflict
        private bool IsMasterSource(AbstractAttribute elem)
        {
            // Only a root whose model object is a data set can match. The match also requires its
            // master entity to be the attribute's type.
            var screenDataSet = ((IObject)Root).AsAbstractObject as AbstractDataSet;
            if( screenDataSet != null && screenDataSet.GetMasterEntity() == elem.AttributeType)
            {
                return true;
            }
            return false;
        }

        IModelObject IScreenDataElement.Root => (IModelObject)Root;

        /// <summary>
        /// Drops the last element, so a root-only path has no parent. Each call creates a new
        /// instance.
        /// </summary>
        public IScreenDataElement Parent => elems.Count() < 2 ? null : new DraggedScreenDataElement(elems.Take(elems.Count() - 1));

        #endregion

        #region IModelObject implementation (plus inherited functions)

        public bool IsOfType<T>()
        {
            return Leaf is T;
        }

        bool IScreenDataElement.Equals(IModelObject obj)
        {
            // Compares the leaf with obj by reference, because == on interface-typed operands is
            // reference equality.
            return Leaf == obj;
        }

        public override bool Equals(object obj)
        {
            // Equal only when both paths hold the same elements in the same order.
            return obj is DraggedScreenDataElement elem && elems.SequenceEqual(elem.elems);
        }

        public override int GetHashCode()
        {
            // Equal paths share their first element, so hashing the root alone agrees with Equals.
            // Different paths under the same root therefore get the same hash.
            return Root.GetHashCode();
        }

        #endregion

        public IScreenDataElement Append(ITreeElementWithTypeHierarchy elem)
        {
            // Returns a longer path and leaves this instance unchanged.
            return new DraggedScreenDataElement(elems.Concat(elem.ToEnumerable()));
        }

        public IScreenDataElement Append(IStructureField field)
        {
            // The cast throws InvalidCastException for a field that is not an AbstractAttribute.
            return Append((AbstractAttribute) field);
        }

        /// <summary>
        /// Returns the structure identifier if present in the widget picture sources.
        /// </summary>
        private IScreenDataElement GetPictureAttribute()
        {
            if (!(Type is IStructureType structureType))
            {
                return null;
            }

            // The provider picks the attribute within the content node's context. The child is
            // then matched by name, so the result is null when no child has that name.
            var attribute = ServiceStudio.PluginAPI.Model.UI.UIProviders.PictureCommands.TryGetPictureAttribute(structureType, ContentNode);
            if (attribute == null)
            {
                return null;
            }

            return Children.FirstOrDefault(child => child.Name == attribute.Name);
        }

        // Returns all fields for a given type including nested structures
        private IEnumerable<IScreenDataElement> InnerGetAllFields()
        {
            // Yields nothing when the type kind has no widget descriptor in this content node. An
            // element without a type skips this check.
            if (Type != null && ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptorForType(Type.TypeKind, ContentNode) == null)
            {
                yield break;
            }

            // A childless element is a field in its own right and is yielded, unless it is the
            // identifier of its parent's structure type.
            if (Children == null || Children.Count() == 0)
            {
                var parentStructureType = Parent?.Type as IStructureType;
                if (parentStructureType != null && Leaf == parentStructureType.Identifier)
                {
                    yield break;
                }

                yield return this;
                yield break;
            }

            // Check for a picture attribute:
            // If the structure has a picture attribute we should always drop the attribute instead of the entire structure.
            var pictureAttribute = GetPictureAttribute();
            if (pictureAttribute != null)
            {
                yield return pictureAttribute;
                yield break;
            }

            foreach (var type in Children)
            {
                // Untyped and structure-typed children are skipped. The remaining children are
                // expanded recursively below.
                if (type.Type == null || type.Type.TypeKind == TypeKind.Structure)
                {
                    continue;
                }

                //Similar to the logic above we should skip static entities because we want to pass the structure instead, but only when they actually have multiple properties
                if (type.Type is IStructureType childStructureType && childStructureType.IsStaticEntity && Children.Count() != 1)
                {
                    continue;
                }

                // The cast holds because Children only creates DraggedScreenDataElement instances.
                foreach (var child in ((DraggedScreenDataElement) type).InnerGetAllFields())
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// This method will bring all fields within a single structure.
        /// Namely, we don't want to return dragged screen data elements that point to widgets that don't support such a type.
        /// </summary>
        /// <returns>A list of the fields brought, ordered by type</returns>
        public IEnumerable<IScreenDataElement> GetAllFieldsInOrder()
        {
            // Elements with no type or of kind ListRecord get the key false and come first. All
            // others follow, each group in the order it was found.
            return InnerGetAllFields().OrderBy(elem => elem.Type != null && elem.Type.TypeKind != TypeKind.ListRecord);
        }

        /// <summary>
        /// Returns a screen data element that replicates the logic when dropping something to an unknown widget.
        /// </summary>
        /// <returns>The screen data element chosen to create the widget from. Null if there's no choice.</returns>
        public IScreenDataElement GetEffectiveFieldToDrop()
        {
            // Identifier-typed elements are not dropped directly. Instead, the root child whose
            // type is the referenced structure is looked up, and for an entity its displayable
            // label or first small text attribute is returned.
            if (Type.TypeKind.IsOneOf(TypeKind.TextIdentifier, TypeKind.IntegerIdentifier, TypeKind.LongIntegerIdentifier))
            {
                var structureType = Type.GetIdentifierReferencedStructure();
                // Searches from a root-only path, so the candidates are the root's direct
                // children, not this element's.
                var draggedScreenData = new DraggedScreenDataElement(Root.ToEnumerable());
                var chosenChild = draggedScreenData.Children.FirstOrDefault(node => node.Type == structureType);
                if (chosenChild != null)
                {
                    var structureEntity = chosenChild.Type as AbstractEntity;
                    if (structureEntity != null)
                    {
                        var entityLabelAttribute = structureEntity.GetLabelOrFirstSmallTextAttribute();
                        // Once a label attribute exists, the lookup result is returned as is. A
                        // null here ends the search without trying the grid case below.
                        if (entityLabelAttribute != null)
                        {
                            var labelAttribute = chosenChild.Children.FirstOrDefault(attr => attr.Name == entityLabelAttribute.Name && attr.IsAppropriateToBeDisplayed());
                            return labelAttribute;
                        }
                    }
                }

                //Grid with mobile own type structures being own type structures
                if (((IObjectSignature)Root).Parent is DataScreenActionFlow)
                {
                    // Matches only a direct child of the root whose dotted full name equals this
                    // element's.
                    var gridDraggedElement = draggedScreenData.Children.FirstOrDefault(node => node.FullName == FullName);

                    if (gridDraggedElement != null)
                    {
                        return gridDraggedElement;
                    }
                }

                //No choice
                return null;
            }

            // Any other type is dropped as itself, but only when it is displayable.
            if (!IsAppropriateToBeDisplayed())
            {
                return null;
            }

            return this;
        }
    }
}
