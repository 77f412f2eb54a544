/*
 * Resolves a compound key, relative to an element of an OML document, either to the XElement it
 * points at or to its ObjectKey. Each public method creates a visitor that branches on the kind of
 * key. Nested parent keys are resolved by calling back into these public methods, each time from
 * the visitor's current reference element. A null key yields null, and system keys throw
 * InvalidOperationException.
 */
using System;
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

#nullable enable

namespace BridaNia.Model.Implementation.Oml {
	public static class CompoundKeyXElementResolver {
		public static XElement? GetReferedElement(CompoundKey? key, Oml oml, XElement relativeTo) {
			if (key == null) {
				return null;
			}

			var visitor = new FindElementByCompoundKeyVisitor(oml, relativeTo);
			key.Accept(visitor);
			return visitor.Element;
		}

		public static ObjectKey? GetKey(CompoundKey? key, Oml oml, XElement relativeTo) {
			if (key == null) {
				return null;
			}

			var visitor = new FindObjectKeyByCompoundKeyVisitor(oml, relativeTo);
			key.Accept(visitor);
			return visitor.Key;
		}

		private sealed class FindElementByCompoundKeyVisitor : ICompoundKeyVisitor {
			public XElement? Element { get; private set; }
			private readonly XElement referenceElement;
			private readonly Oml oml;

			public FindElementByCompoundKeyVisitor(Oml oml, XElement elementContext) {
				referenceElement = elementContext;
				this.oml = oml;
			}

			void ICompoundKeyVisitor.Visit(ChildCompoundKey childCompoundKey) {
				// A child key with no explicit parent is looked up directly under the reference
				// element.
				var referedParent = childCompoundKey.Parent == null
									? referenceElement
									: GetReferedElement(childCompoundKey.Parent, oml, referenceElement);

				if (referedParent == null) {
					Element = null;
					return;
				}

				// Children sit inside a collection header element of their owner, chosen by the
				// collection index. A missing parent or missing collection leaves Element null.
				var collection = oml.GetHeaderElement(
					referedParent,
					childCompoundKey.ChildPart.CollectionIndex.ToCollectionIndex()
				);

				if (collection == null) {
					Element = null;
					return;
				}

				var objectKey = childCompoundKey.ChildPart.ObjectKey;

				// A linear scan returns the first child whose parsed key attribute compares equal.
				// If none matches, Element stays null.
				foreach(var refChild in collection.Elements()) {
					var child = ObjectKey.Parse(refChild.GetAttribute(CommonAttributeName.OslObjectKey));
					if (child.CompareTo(objectKey) == 0) {
						Element = refChild;
						return;
					}
				}

				Element = null;
			}

			void ICompoundKeyVisitor.Visit(CurrentCompoundKey currentCompoundKey) => Element = referenceElement;

			void ICompoundKeyVisitor.Visit(ParentCompoundKey parentCompoundKey) {
				// Going up two levels skips the enclosing collection element and reaches the
				// owning object. Any nested parent key is then resolved from that owner.
				var parent = referenceElement.Parent.Parent;
				var parentKey = parentCompoundKey.ParentKey;
				Element = parentKey == null ? parent : GetReferedElement(parentKey, oml, parent);
			}

			void ICompoundKeyVisitor.Visit(RootCompoundKey rootCompoundKey) {
				// This reads the whole eSpace into a new element instead of walking up from the
				// reference element.
				using var reader = oml.GetESpaceXmlReader();
				Element = reader.ToXElement();
			}

			void ICompoundKeyVisitor.Visit(SystemCompoundKey systemCompoundKey) => throw new InvalidOperationException();
		}

		private sealed class FindObjectKeyByCompoundKeyVisitor : ICompoundKeyVisitor {
			public ObjectKey? Key { get; private set; }

			private readonly XElement referenceElement;
			private readonly Oml oml;

			public FindObjectKeyByCompoundKeyVisitor(Oml oml, XElement elementContext) {
				referenceElement = elementContext;
				this.oml = oml;
			}

			private static ObjectKey GetKeyFromElement(XElement referenceElement) => ObjectKey.Parse(referenceElement.GetAttribute(CommonAttributeName.OslObjectKey));

			void ICompoundKeyVisitor.Visit(ChildCompoundKey childCompoundKey) {
				Key = childCompoundKey.ChildPart.ObjectKey;

				// A key that needs a parent is copied before its Parent is set, so the key held by
				// the compound key is left unchanged.
				if (Key.NeedsParent) {
					DebugExtensions.MustNotBeSet(Key.Parent);
					Key = Key.Duplicate();

					if (childCompoundKey.Parent == null) {
						Key.Parent = GetKeyFromElement(referenceElement);
					} else {
						Key.Parent = GetKey(childCompoundKey.Parent, oml, referenceElement);
					}
				}
			}

			void ICompoundKeyVisitor.Visit(CurrentCompoundKey currentCompoundKey) => Key = GetKeyFromElement(referenceElement);

			void ICompoundKeyVisitor.Visit(ParentCompoundKey parentCompoundKey) {
				var parent = referenceElement.Parent.Parent;
				var parentKey = parentCompoundKey.ParentKey;
				Key = parentKey == null ? GetKeyFromElement(parent) : GetKey(parentKey, oml, parent);
			}

			void ICompoundKeyVisitor.Visit(RootCompoundKey rootCompoundKey) {
				using var reader = oml.GetESpaceXmlReader();
				// Only the root's key attribute is read, and the reader is disposed immediately
				// after.
				Key = ObjectKey.Parse(reader.GetAttribute(CommonAttributeName.OslObjectKey));
			}

			void ICompoundKeyVisitor.Visit(SystemCompoundKey systemCompoundKey) => throw new InvalidOperationException();
		}
	}
}
