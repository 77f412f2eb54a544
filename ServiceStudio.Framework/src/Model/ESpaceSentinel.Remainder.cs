/*
 * Gives the sentinel its identity inside the model: its kind instance, its typed ESpace parent,
 * visitor dispatch and a name taken from the parent. It also marks the sentinel as not deletable
 * by users, not a merge unit and not searchable. Scope-cache invalidation for referrers is a
 * no-op.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using ServiceStudio.Commands;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.DragDrop;
using BridaNia.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model {
	sealed partial class ESpaceSentinel : ISSSerializable {		

		/// <summary>
		/// Nothing to invalidate: the method body is empty.
		/// </summary>
		void IReferedInScope.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers() {
		}

		public sealed override AbstractObjectKind AbstractObjectKind {
			get {
				return AbstractObjectKind<ESpaceSentinel.Kind>.Instance;
			}
		}

		public ESpace Parent { 
			// The parent is cast to ESpace, so a parent of another type throws an
			// InvalidCastException, while a missing parent yields null.
			get { return (ESpace)GetParent(); }
		}

		/// <summary>
		/// Actions get both the ESpace parent and the sentinel.
		/// </summary>
		public sealed override void Execute(ParentDependentAction action) {
			action.Execute(Parent, this);
		}
		
		[DebuggerNonUserCode]
		public sealed override void Accept(Visitor visitor)  {
			visitor.Visit(this);
		}
		[DebuggerNonUserCode]
		protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
			return visitor.OnEnter(this);
		}
		[DebuggerNonUserCode]
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)  {
			visitor.OnExit(this);
		}
		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
			if (typeof(Type) == typeof(IIntermediateObject)) yield return MetadataCollectionMetadata; else 
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
			if (typeof(Type) == typeof(IIntermediateObject)) yield return MetadataCollectionMetadata; else 
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}


		/// <summary>
		/// Mirrors the parent's name. Extended-name parents use the FixName form, others use their
		/// plain Name, and an empty result falls back to base.Name. With no parent the name is
		/// "Unknown".
		/// </summary>
		public sealed override string Name {
			get {
				if (GetParent() != null) {
					if (!GetParent().AbstractObjectKind.HasExtendedName && !StringUtils.IsEmpty(GetParent().Name) || GetParent().AbstractObjectKind.HasExtendedName && !StringUtils.IsEmpty(GetParent().Name.FixName())) {
						return GetParent().AbstractObjectKind.HasExtendedName ? GetParent().Name.FixName() : GetParent().Name;
					}
					else {
						return base.Name;
					}
				}
				else {
					return "Unknown";
				}
			}
		}

		public override bool CanBeUserDeleted {
			get {
				return false;
			}
		}

		public override bool IsMergeUnit {
			get {
				return false;
			}
		}

		public override bool SupportsFind {
			get {
				return false;
			}
		}
	}
}
