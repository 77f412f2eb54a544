/*
 * Static helpers for trees of compound data types. They find the type-bearing object behind a tree
 * node, walk up to the nearest editable ancestor, follow a path of attribute names down from a
 * root object, and locate an attribute whose name has just changed. The path methods descend one
 * level per name through the current type's GetElementAttributes and match names with Single, so a
 * name that is missing or appears twice throws. Small predicates then pick out anonymous structure
 * attributes and anonymous record types.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.View;
using ServiceStudio.Commands;
using ServiceStudio.Framework.Commands;

namespace ServiceStudio.Presenter.CompoundDataTypes
{
	public static class CompoundDataTypeHelper
	{
		public static IObjectWithTypeProperty GetObjectWithTypeProperty<T>(this TreeViewNode<T> obj) where T : class, ICommandTarget
		{
			// Ad hoc node data takes precedence, so a node wrapping another object reports that
			// wrapped object rather than its own Object.
			if (obj.AdhocData is IObjectInAdhocTreeNode objectInAdhocTreeNode)
			{
				return objectInAdhocTreeNode.Object as IObjectWithTypeProperty;
			}

			return obj.Object as IObjectWithTypeProperty;
		}

		/// <summary>
		/// Gets the node on the encompassing <paramref name="obj" />
		/// parent chain that should be edited according
		/// to his changed display name.
		/// </summary>
		/// <param name="obj">The encompassed node.</param>
		/// <returns>The encompassing node.</returns>
		public static TreeViewNode<T> GetEditableNode<T>(this TreeViewNode<T> obj) where T : class, ICommandTarget
		{
			// The search starts at the node itself, so a writable node with a type property
			// returns itself, and null comes back if no ancestor up to the root qualifies.
			for (TreeViewNode<T> node = obj; node != null; node = node.Parent)
			{
				if (!node.IsReadOnly && node.Object is IObjectWithTypeProperty)
				{
					return node;
				}
			}

			return null;
		}

		public static AbstractObject GetTargetObject(AbstractObject rootParent, string[] pathFromParentToTarget)
		{
			AbstractObject targetObject = rootParent;

			for (int i = 0; i < pathFromParentToTarget.Length; i++)
			{
				string attributeName = pathFromParentToTarget[i];
				// Each step looks the name up in the current object's type and then moves into
				// that attribute. For example, the path ["Address", "Street"] yields the root's
				// Address attribute, then the Street attribute of Address's type.
				AbstractAttribute attribute = (targetObject as IObjectWithTypeProperty).Type.GetElementAttributes().Single(x => x.Name == attributeName);

				targetObject = attribute;
			}

			return targetObject;
		}

		public static AbstractAttribute GetTargetAttributeAfterRename<T>(TreeViewNode<T> rootNode, AbstractType rootType, string[] pathFromAncestorToTarget)
			where T : class, ICommandTarget
		{
			TreeViewNode<T> node = rootNode;
			AbstractType current = rootType;

			// Every name except the last is followed, moving through child nodes and attribute
			// types in step, because the last name may be the stale, pre-rename one.
			foreach (string attributeName in pathFromAncestorToTarget.Take(pathFromAncestorToTarget.Length - 1))
			{
				node = node.Children.Single(x => x.DisplayName == attributeName);
				current = current.GetElementAttributes().Single(x => x.DisplayName == attributeName).AttributeType;
			}

			List<AbstractAttribute> attributes = current.GetElementAttributes().ToList();
			// These are attributes of the final type that have no child node with the same display
			// name, meaning their new name is not yet in the tree.
			List<AbstractAttribute> anonymAttributesUnSaved = attributes.Where(attribute => !node.Children.Any(x => x.DisplayName == attribute.DisplayName)).ToList();

			// If every attribute still has a node, the last path name is matched directly.
			// Otherwise exactly one unmatched attribute is expected: with children A and B and
			// attributes A and C, C is returned.
			return anonymAttributesUnSaved.IsNullOrEmpty()
				? attributes.Single(x => x.DisplayName == pathFromAncestorToTarget.Last())
				: anonymAttributesUnSaved.Single();
		}

		public static bool IsNameOrTypePropertyInAnonymousStructure(AbstractObject obj, PropertyDescriptor propertyDescriptor)
		{
			return IsAnonymousStructureAttribute(obj) && propertyDescriptor.IsOneOf(AnonymousStructureAttribute.NamePropertyDescriptor, AnonymousStructureAttribute.TypePropertyDescriptor);
		}

		/// <summary>
		/// True for an anonymous record type and for a list of anonymous records: the compound
		/// types whose attributes are edited in place in the tree.
		/// </summary>
		public static bool IsAnonymousRecordOrAnonymousRecordList(this AbstractType type)
		{
			return type is AnonymousStructure || (type is ListType listType && listType.ElementType is AnonymousStructure);
		}

		public static bool IsAnonymousStructureAttribute(AbstractObject obj)
		{
			return obj is AnonymousStructureAttribute;
		}
	}
}
