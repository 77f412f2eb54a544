/*
 * Identifies a model object across eSpaces by a chain of keys, one node per level from a root down
 * to the object. A root is an eSpace, a reference, or an anonymous structure or list type. Each
 * deeper level stores its object key, the collection index used to find it, and its parent node.
 * Create builds the chain upward from a live object, and Parse rebuilds it from the
 * slash-separated text that SerializeToString writes. GetObject, TryGetObject and
 * GetDeepestCompatibleParent walk the chain root first to find the object again inside a given
 * eSpace, and instances compare by value over the whole chain.
 */
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using System.Text;
using ServiceStudio.Model.Interfaces;
using BridaNia.ObjectKeys;
using Model = BridaNia.Model.Implementation;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.RuntimeCommon;
using System.Linq;
using System;
using C5;

namespace ServiceStudio.Model {
	public sealed class GlobalCompoundKey {

		private readonly ObjectKey key;
		/// <summary>
		/// Unknown for eSpace and reference roots; anonymous roots hold their own type's index;
		/// deeper levels hold the index used to look this level up under its parent.
		/// </summary>
		private readonly global::BridaNia.Model.Implementation.CollectionIndex referenceCollectionIndex;
		private readonly GlobalCompoundKey parent;

		/// <summary>
		/// A key that needs a parent is returned as a copy whose Parent is set to the previous
		/// level's key, so the stored key is left unchanged. That previous key must itself not need
		/// a parent, so only one level of parent is ever attached.
		/// </summary>
		public ObjectKey GetObjectKey() {
			if (key.NeedsParent) {
				parent.key.NeedsParent.MustBeFalse();

				ObjectKey result = key.Duplicate();
				result.Parent = parent.key;
				return result;
			} else {
				return key;
			}
		}

		/// <summary>
		/// Pairs the key of the chain's root with this level's resolved key from GetObjectKey.
		/// </summary>
		public global::BridaNia.ObjectKeys.GlobalObjectKey GetGlobalObjectKey() {
			return new global::BridaNia.ObjectKeys.GlobalObjectKey(Root.key, GetObjectKey());
		}

		public GlobalCompoundKey Parent {
			get {
				return parent;
			}
		}

		public global::BridaNia.Model.Implementation.CollectionIndex ReferenceCollectionIndex {
			get {
				return referenceCollectionIndex;
			}
		}

		/// <summary>
		/// Follows parent links until it reaches a node with no parent; a root returns itself.
		/// </summary>
		public GlobalCompoundKey Root {
			get {
				GlobalCompoundKey current = this;
				while (current.parent != null) {
					current = current.parent;
				}
				return current;
			}
		}

		/// <summary>
		/// The key must not be null. The final check requires that a node has no parent exactly
		/// when its index is Unknown or belongs to an anonymous type, and that every other node has
		/// a parent.
		/// </summary>
		private GlobalCompoundKey(ObjectKey key, global::BridaNia.Model.Implementation.CollectionIndex referenceCollectionIndex, GlobalCompoundKey parent) {
			this.key = key.AndCheckNotNull();
			this.referenceCollectionIndex = referenceCollectionIndex;
			this.parent = parent;
			(parent == null).MustBeEqualTo(referenceCollectionIndex == global::BridaNia.Model.Implementation.CollectionIndex.Unknown || AnonymousTypesInfo.Any(t => t.CollectionIndex == referenceCollectionIndex));
		}

		/// <summary>
		/// Links an anonymous-type kind to its collection index and to a text prefix, the index
		/// name plus a dot, that Parse looks for at the start of a root string.
		/// </summary>
		private class AnonymousTypeInfo {
			private AbstractObjectKind kind;
			private global::BridaNia.Model.Implementation.CollectionIndex collectionIndex;
			private string compoundKeyPrefix;

			public AbstractObjectKind Kind {
				get {
					return kind;
				}
			}

			public global::BridaNia.Model.Implementation.CollectionIndex CollectionIndex {
				get {
					return collectionIndex;
				}
			}

			public string CompoundKeyPrefix {
				get {
					return compoundKeyPrefix;
				}
			}

			public AnonymousTypeInfo(AbstractObjectKind kind, global::BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
				this.kind = kind;
				this.collectionIndex = collectionIndex;
				this.compoundKeyPrefix = collectionIndex.ToString() + ".";
			}
		}

		/// <summary>
		/// Recurses toward the root. References and eSpaces end the chain with the Unknown index.
		/// Anonymous types end it with their own index and a key made from their unique id.
		/// Placeholder widgets use the ReferencePlaceholder index under their owner. Any other
		/// object takes its parent from GetParentForGlobalKey, which must not be null.
		/// </summary>
		public static GlobalCompoundKey Create(AbstractObject obj) {
			if (obj is Reference reference) {
				return new GlobalCompoundKey(reference.ReferenceKey, global::BridaNia.Model.Implementation.CollectionIndex.Unknown, null);
			} else if (obj is ESpace eSpace) {
				return new GlobalCompoundKey(eSpace.Key, global::BridaNia.Model.Implementation.CollectionIndex.Unknown, null);
			} else if (obj is IAnonymousType anonymous) {
				// Single throws unless exactly one anonymous entry has this object's kind.
				AnonymousTypeInfo anonymousTypeInfo = AnonymousTypesInfo.Single(t => t.Kind == obj.AbstractObjectKind);
				return new GlobalCompoundKey(ObjectKey.NewKey(anonymous.UniqueId), anonymousTypeInfo.CollectionIndex, null);
			} else if (obj is WebWidgets.ReferencePlaceholder refToWebWidget) {
				return new GlobalCompoundKey(refToWebWidget.OriginalKey, global::BridaNia.Model.Implementation.CollectionIndex.ReferencePlaceholder, Create(refToWebWidget.Owner.AsAbstractObject));
			} else if (obj is NRWebWidgets.ReferencePlaceholder refToNRWebWidget) {
				return new GlobalCompoundKey(refToNRWebWidget.OriginalKey, global::BridaNia.Model.Implementation.CollectionIndex.ReferencePlaceholder, Create(refToNRWebWidget.Owner.AsAbstractObject));
			} else if (obj is IPlaceholderWidget refToWidget) {
				return new GlobalCompoundKey(refToWidget.AsAbstractObject.Key, global::BridaNia.Model.Implementation.CollectionIndex.ReferencePlaceholder, Create(((ServiceStudio.Model.Interfaces.IWidget)refToWidget).AsAbstractWidget.Owner.AsAbstractObject));
			} else {
				AbstractObject parentObj = obj.GetParentForGlobalKey().AndCheckNotNull();
				ObjectKey key;
				global::BridaNia.Model.Implementation.CollectionIndex currentCollectionIndex;
				// User-visible reference elements keep their original key and their own collection
				// index. Other objects must not be reference elements; they keep their key and map
				// their collection index to its reference form by tag name.
				if (obj is IUserVisibleReferenceElement userVisObj) {
					key = userVisObj.OriginalKey;
					currentCollectionIndex = obj.CollectionMetadata.Index;
				} else {
					obj.MustNotBe<IReferenceElement>();
					key = obj.Key;
					currentCollectionIndex = obj.CollectionMetadata.Index.GetReferenceCollectionIndex(obj.TagName);
				}
				return new GlobalCompoundKey(key, currentCollectionIndex, Create(parentObj));
			}
		}

		/// <summary>
		/// Splits at the last slash and parses the text before it recursively, so "a/b/c" becomes
		/// parent "a/b" and part "c". Text with no slash is a root: after a matching anonymous
		/// prefix the rest is parsed as the key under that index, and otherwise the whole text is a
		/// key with the Unknown index. A slash at position 0 gives a part with no parent.
		/// </summary>
		public static GlobalCompoundKey Parse(string str) {
			int endIndex = str.LastIndexOf('/');
			if (endIndex == -1) {
				AnonymousTypeInfo anonymousTypeInfo = AnonymousTypesInfo.Where(t => str.StartsWith(t.CompoundKeyPrefix)).SingleOrDefault();
				if (anonymousTypeInfo != null) {
					return new GlobalCompoundKey(ObjectKey.Parse(str.Substring(anonymousTypeInfo.CompoundKeyPrefix.Length)), anonymousTypeInfo.CollectionIndex, null);
				} else {
					return new GlobalCompoundKey(ObjectKey.Parse(str), global::BridaNia.Model.Implementation.CollectionIndex.Unknown, null);
				}
			}

			GlobalCompoundKey parent = (endIndex == 0) ? null : Parse(str.Substring(0, endIndex));
			CompoundKeyPart part = CompoundKeyPart.Parse(str.Substring(endIndex + 1));
			// A parsed key that needs a parent but has none gets the previous level's key,
			// matching what GetObjectKey attaches.
			if (part.ObjectKey.NeedsParent && part.ObjectKey.Parent == null && parent != null) {
				part.ObjectKey.Parent = parent.key;
			}
			return new GlobalCompoundKey(part.ObjectKey, part.CollectionIndex.ToCollectionIndex(), parent);
		}


		internal static GlobalCompoundKey Create(SystemCompoundKey systemCompoundKey) {
			return new GlobalCompoundKey(systemCompoundKey.Key, global::BridaNia.Model.Implementation.CollectionIndex.Unknown, null);
		}

		public override string ToString() {
			return this.SerializeToString();
		}

		public string SerializeToString() {
			StringBuilder buffer = new StringBuilder();
			this.SerializeToString(buffer);
			return buffer.ToString();
		}

		/// <summary>
		/// Roots with the Unknown index write only the key in "S" format and must have no parent.
		/// Every other level writes its parents first, followed by a slash, and then its own index
		/// and key as a CompoundKeyPart.
		/// </summary>
		private void SerializeToString(StringBuilder buffer) {
			if (this.referenceCollectionIndex != global::BridaNia.Model.Implementation.CollectionIndex.Unknown) {
				if (this.parent != null) {
					parent.SerializeToString(buffer);
					buffer.Append('/');
				}
				new CompoundKeyPart(this.referenceCollectionIndex.ToLocalKeyValue(), this.key).SerializeToString(buffer);
			} else {
				this.parent.MustNotBeSet();
				buffer.Append(this.key.ToString("S"));
			}
		}

		/// <summary>
		/// Matches the eSpace itself when its key is equal, and otherwise the one reference with
		/// this key; Single throws if none or several match. Valid only on a root with the Unknown
		/// index.
		/// </summary>
		private AbstractObject GetRoot(ESpace eSpace) {
			this.parent.MustNotBeSet();
			this.referenceCollectionIndex.MustBeEqualTo(global::BridaNia.Model.Implementation.CollectionIndex.Unknown);

			if (eSpace.Key == key) {
				return eSpace;
			} else {
				return eSpace.References.Single(reference => reference.ReferenceKey == key);
			}
		}

		/// <summary>
		/// Same lookup as GetRoot, but returns null when no reference matches; SingleOrDefault
		/// still throws when several match.
		/// </summary>
		private AbstractObject TryGetRoot(ESpace eSpace) {
			this.parent.MustNotBeSet();
			this.referenceCollectionIndex.MustBeEqualTo(global::BridaNia.Model.Implementation.CollectionIndex.Unknown);

			if (eSpace.Key == key) {
				return eSpace;
			} else {
				return eSpace.References.SingleOrDefault(reference => reference.ReferenceKey == key);
			}
		}

		/// <summary>
		/// Under top-level reference elements and their parents, children are found in the
		/// reference collection index: local keys match by local part, and other keys by the
		/// child's original key. Elsewhere the local collection index is used and the full key must
		/// match. Single throws unless exactly one child matches.
		/// </summary>
		private AbstractObject GetChild(AbstractObject parentObject) {
			if (parentObject is ITopLevelReferenceElement || parentObject is ITopLevelReferenceElementParent) {
				if (key.IsLocal) {
					return parentObject.GetChildCollectionForGlobalKey(referenceCollectionIndex).Single(obj => obj.Key.LocalPart == key.LocalPart);
				} else {
					return parentObject.GetChildCollectionForGlobalKey(referenceCollectionIndex).Single(obj => ((IUserVisibleReferenceElement) obj).OriginalKey == key);
				}
			} else {
				return parentObject.GetChildCollectionForGlobalKey(referenceCollectionIndex.GetLocalCollectionIndex()).Single(obj => obj.Key == key);
			}
		}

		/// <summary>
		/// Mirrors GetChild but returns null when the collection is absent or nothing matches. In
		/// the non-reference branch, local keys match by local part here, while GetChild compares
		/// full keys.
		/// </summary>
		private AbstractObject TryGetChild(AbstractObject parentObject) {
			if (parentObject is ITopLevelReferenceElement || parentObject is ITopLevelReferenceElementParent) {
				System.Collections.Generic.IEnumerable<AbstractObject> childCollectionWhereObjCanBeFilled = parentObject.GetChildCollectionForGlobalKey(referenceCollectionIndex);

				if (childCollectionWhereObjCanBeFilled == null) {
					return null;
				}

				if (key.IsLocal) {
					return childCollectionWhereObjCanBeFilled.SingleOrDefault(obj => obj.Key.LocalPart == key.LocalPart);
				} else {
					return (AbstractObject) childCollectionWhereObjCanBeFilled.OfType<IUserVisibleReferenceElement>().SingleOrDefault(obj => ((IUserVisibleReferenceElement) obj).OriginalKey == key);
				}
			} else {
				if (key.IsLocal) {
					return parentObject.GetChildCollectionForGlobalKey(referenceCollectionIndex.GetLocalCollectionIndex())?.SingleOrDefault(obj => obj.Key.LocalPart == key.LocalPart);
				} else {
					return parentObject.GetChildCollectionForGlobalKey(referenceCollectionIndex.GetLocalCollectionIndex())?.SingleOrDefault(obj => obj.Key == key);
				}
			}
		}

		/// <summary>
		/// Resolves the parent chain by recursion and then this level under the result. Anonymous
		/// roots are found by comparing the type's unique id with the key as a Guid, and First
		/// throws if none matches.
		/// </summary>
		public AbstractObject GetObject(ESpace eSpace) {
			if (eSpace == null) {
				throw new System.ArgumentNullException("eSpace argument must not be null");
			}

			if (this.parent == null) {
				if (AnonymousTypesInfo.Any(t => t.CollectionIndex == referenceCollectionIndex)) {
					return eSpace.GetChildCollectionForGlobalKey(referenceCollectionIndex).Cast<IAnonymousType>().First(t => t.UniqueId.Equals(key.AsGuid)).AsAbstractObject;
				} else {
					return GetRoot(eSpace);
				}
			} else {
				return GetChild(parent.GetObject(eSpace));
			}
		}

		/// <summary>
		/// Unlike GetObject, returns null as soon as any level cannot be resolved, and has no null
		/// check on eSpace.
		/// </summary>
		public AbstractObject TryGetObject(ESpace eSpace) {
			if (parent == null) {
				if (AnonymousTypesInfo.Any(t => t.CollectionIndex == referenceCollectionIndex)) {
					return (AbstractObject) eSpace.GetChildCollectionForGlobalKey(referenceCollectionIndex).Cast<IAnonymousType>().FirstOrDefault(t => t.UniqueId.Equals(key.AsGuid));
				} else {
					return TryGetRoot(eSpace);
				}
			} else {
				AbstractObject obj = parent.TryGetObject(eSpace);
				if (obj != null) {
					return TryGetChild(obj);
				} else {
					return null;
				}
			}
		}

		/// <summary>
		/// Returns the object for the deepest prefix of this chain that resolves in the referer
		/// eSpace. For a chain R, B, C where the referer holds R and B but not C, the result is B;
		/// if R is missing from the referer, the result is null.
		/// </summary>
		public AbstractObject GetDeepestCompatibleParent(ESpace sourceESpace, ESpace refererESpace) {
			return InnerGetDeepestCompatibleParent(sourceESpace, refererESpace).First;
		}

		/// <summary>
		/// The flag stays true while every level so far has resolved. After the first miss, the
		/// last resolved object is passed up unchanged with false, so deeper levels stop trying.
		/// </summary>
		private Pair<AbstractObject, bool> InnerGetDeepestCompatibleParent(ESpace sourceESpace, ESpace refererESpace) {
			if (parent == null) {
				GetRoot(sourceESpace); // Throws if not in source ESpace.
				var target = TryGetRoot(refererESpace);
				return Pair.Create(target, target != null);
			} else {
				Pair<AbstractObject, bool> parentResult = parent.InnerGetDeepestCompatibleParent(sourceESpace, refererESpace);
				if (!parentResult.Second) {
					return parentResult;
				} else {
					var target = TryGetChild(parentResult.First);
					return target == null ? Pair.Create(parentResult.First, false) : Pair.Create(target, true);
				}
			}
		}

		/// <summary>
		/// Compares root-first paths; on success next is the key of the component right after the
		/// prefix. An equal path has no next component, so false is returned.
		/// </summary>
		public bool StartsWith(GlobalCompoundKey other, out global::BridaNia.ObjectKeys.ObjectKey next) {
			LinkedList<GlobalCompoundKey> thisComponents = new LinkedList<GlobalCompoundKey>();
			var scanPath = this;
			do {
				thisComponents.InsertFirst(scanPath);
				scanPath = scanPath.parent;
			} while (scanPath != null);

			LinkedList<GlobalCompoundKey> otherComponents = new LinkedList<GlobalCompoundKey>();
			scanPath = other;
			do {
				otherComponents.InsertFirst(scanPath);
				scanPath = scanPath.parent;
			} while (scanPath != null);

			// The other chain must be strictly shorter. For example, this R/X/Y against other R/X
			// compares two levels and returns Y's key, with its parent key attached by
			// GetObjectKey.
			if (thisComponents.Count <= otherComponents.Count) {
				next = null;
				return false;
			}

			for (int i = 0; i < otherComponents.Count; i++) {
				scanPath = thisComponents[i];
				other = otherComponents[i];
				// Levels are compared by key and index only; position in the root-first list takes
				// the place of comparing parent links.
				if (scanPath.key != other.key || scanPath.referenceCollectionIndex != other.referenceCollectionIndex) {
					next = null;
					return false;
				}
			}

			next = thisComponents[otherComponents.Count].GetObjectKey();
			return true;
		}

		private static global::BridaNia.Model.Implementation.CollectionIndex GetReferenceCollectionIndex(AbstractObject obj) {
			return obj.CollectionMetadata.Index.GetReferenceCollectionIndex(obj.TagName);
		}

		/// <summary>
		/// Anonymous types that form roots of their own; the constructor check, Create, Parse and
		/// the root lookups all consult this list.
		/// </summary>
		private static readonly AnonymousTypeInfo[] AnonymousTypesInfo = new[] {
			new AnonymousTypeInfo(AbstractRecordKind<AnonymousStructure.Kind>.Instance, global::BridaNia.Model.Implementation.CollectionIndex.AnonymousStructures),
			new AnonymousTypeInfo(AbstractSerializableTypeKind<ListType.Kind>.Instance, global::BridaNia.Model.Implementation.CollectionIndex.ListTypes)
		};

		/// <summary>
		/// Hashes the key without its own Parent, together with the index and the parent chain, so
		/// equal chains hash alike.
		/// </summary>
		public override int GetHashCode() {
			return key.GetHashCodeIgnoringParent() ^ referenceCollectionIndex.GetHashCode() ^ ObjectUtils.SafeGetHashCode(parent);
		}

		public override bool Equals(object obj) {
			GlobalCompoundKey other = obj as GlobalCompoundKey;
			// Equal only when key and index match at this level and, through the recursive parent
			// comparison, at every ancestor.
			return other != null && key == other.key && referenceCollectionIndex == other.referenceCollectionIndex && Object.Equals(parent, other.parent);
		}

		/// <summary>
		/// Two nulls are equal, a null and a non-null are not, and otherwise Equals decides.
		/// </summary>
		public static bool operator ==(GlobalCompoundKey a, GlobalCompoundKey b) {
			if (Object.ReferenceEquals(a, null)) {
				return Object.ReferenceEquals(b, null);
			} else {
				return a.Equals(b);
			}
		}

		public static bool operator !=(GlobalCompoundKey a, GlobalCompoundKey b) {
			if (Object.ReferenceEquals(a, null)) {
				return !Object.ReferenceEquals(b, null);
			} else {
				return !a.Equals(b);
			}
		}
	}
}
