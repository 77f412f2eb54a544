/*
 * Holds an entity diagram's properties and keeps its relationship links in step with the entity
 * attributes that refer to other entities. When an attribute's type changes or a diagram entity is
 * added, affected diagram entities are reconciled. For each one, the links its attributes should
 * have are computed, stale links are deleted and missing ones are created. Each property setter
 * follows the same path: normalise the value, return early if nothing changed, then inside the
 * write lock record an undo step, assign the field and raise a property update. Property
 * descriptors are cached per instance, looked up by name, and validated with a 2000-character
 * limit on Description.
 */
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ServiceStudio.Model
{
	public static partial class Flows
	{

		/// <summary>
		/// Flow that represents diagrams of entities and relationships betwheen them
		/// </summary>
		public sealed partial class EntityDiagram : AbstractFlow, IObjectWithChangeTracking
		{
			/// <summary>
			/// The attribute's parent is the entity, and every DiagramEntity referring to it is
			/// reconciled. Each one's Parent is cast to EntityDiagram, so a DiagramEntity referer
			/// whose parent is another kind of object would throw InvalidCastException.
			/// </summary>
			internal static void OnEntityAttributeTypeChanged(AbstractEntityAttribute attr)
			{
				var diagramEntities = attr.GetParent().ReferersOfType<Nodes.DiagramEntity>();
				foreach (var diagramEntity in diagramEntities)
				{
					((EntityDiagram)diagramEntity.Parent).UpdateEntityOutLinks(diagramEntity);
				}
			}
			/// <summary>
			/// A newly added box can be the target of links from every other box on the same
			/// diagram, so all siblings are reconciled, not just the new one. Boxes with no Entity
			/// are skipped because the reconciliation reads diagramEntity.Entity.
			/// </summary>
			internal void OnNewDiagramEntity(Nodes.DiagramEntity diagramEntitiy)
			{
				foreach (var entityDiagramEntitity in ((IObject)diagramEntitiy.Parent).AsAbstractObject.GetDirectChildrenOfType<Nodes.DiagramEntity>())
				{
					if (entityDiagramEntitity.Entity!=null)
					{
						UpdateEntityOutLinks(diagramEntity: entityDiagramEntitity);
					}
				}
			}
			/// <summary>
			/// Requires diagramEntity.Entity to be non-null. Example: entity Order has CustomerId
			/// (an identifier of Customer) and Total (a decimal), and the diagram shows Order and
			/// Customer. Then the expected set is {(CustomerId, Customer box)}. An existing
			/// matching link is kept, any other outgoing Relationship is deleted, and a missing
			/// pair produces a new Relationship.
			/// </summary>
			private void UpdateEntityOutLinks(Nodes.DiagramEntity diagramEntity)
			{
				// Only attributes whose type is an EntityIdentifierType count, and the target
				// entity is that type's Parent. SingleOrDefault yields null when the target entity
				// has no box on this diagram, so that attribute gets no link. It throws
				// InvalidOperationException if the target entity has two boxes on the diagram.
				HashSet<Pair<AbstractEntityAttribute, Nodes.DiagramEntity>> expectedOutLinks = diagramEntity.Entity.EntityAttributes
					.Select(attr => new
					{
						attr,
						entityIdentifierType = (attr.Type as EntityIdentifierType),
					})
					.Where(a => a.entityIdentifierType != null)
					.Select(a => new
					{
						a,
						targetEntity = a.entityIdentifierType.Parent,
					})
					.Select(a => new
					{
						a,
						targetDiagramEntity = ((IObject)diagramEntity.Parent).AsAbstractObject.GetDirectChildrenOfType<Nodes.DiagramEntity>().SingleOrDefault(de => de.Entity != null && de.Entity == a.targetEntity),
					})
					.Where(a => a.targetDiagramEntity != null)
					.Select(a => Pair.Create(a.a.a.attr, a.targetDiagramEntity))
					.LegacyToHashSet();
				// ToArray snapshots the links first, because Delete changes the child collection
				// being iterated. Each kept link removes its pair from the set. A second link with
				// the same attribute and target therefore finds the pair already gone and is
				// deleted, which leaves at most one link per pair. The TargetNode cast throws if a
				// link points to something other than a DiagramEntity.
				foreach (var outLink in diagramEntity.GetDirectChildrenOfType<Links.Relationship>().ToArray())
				{
					if (!expectedOutLinks.Remove(Pair.Create(first: outLink.Attribute, second: (Nodes.DiagramEntity)outLink.TargetNode)))
					{
						outLink.Delete();
					}
				}
				// Whatever remains in the set had no existing link, so one Relationship is created
				// for each remaining pair.
				foreach(Pair<AbstractEntityAttribute, Nodes.DiagramEntity> expectedOutLink in expectedOutLinks)
				{
					new Links.Relationship((AbstractNode)diagramEntity, expectedOutLink.First, (AbstractNode)expectedOutLink.Second);
				}
			}

		}

		public sealed partial class EntityDiagram
		{
			public sealed override AbstractFlowKind AbstractFlowKind { get { return AbstractFlowKind<Kind>.Instance; } }
		}
		public sealed partial class EntityDiagram
		{
			private void SetName(string value, SetReason reason)
			{
				// New lines are stripped, so a name is always a single line.
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value: value);
				if (reason == SetReason.PropertyChanged)
				{
					// Name-clash resolution applies only to user-driven changes (PropertyChanged).
					// Other reasons store the value as given.
					value = NameClash(this, value);
				}
				if (_name != value)
				{
					EnterWriteLock();
					try
					{
						// The before-change hook receives the old Name and the new value before
						// either the undo step is recorded or the field is assigned. It is skipped
						// when the owning ESpace sets SkipOnBeforeNameChange.
						if (!OwnerESpace.SkipOnBeforeNameChange)
						{
							CallOnBeforeNameChange(Name, value, reason);
						}
						// The undo step is recorded before the field is overwritten, so it can
						// capture the old value through the getter.
						Undo.Operations.CreateChangeField(obj: this, fieldGetter: _nameGetter, fieldSetter: _nameSetter, concreteType: NamePropertyDescriptor.PropertyCSharpType);
						_name = value;
						OnPropertyUpdate(NamePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			private void SetDescription(string value, SetReason reason)
			{
				// Unlike the other text setters, Description keeps line breaks and only normalises
				// them, so a multi-line description is preserved.
				value = StringUtils.FixEmptyStringAndNormalizeNewLines(value: value);
				if (_description != value)
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField(obj: this, fieldGetter: _descriptionGetter, fieldSetter: _descriptionSetter, concreteType: DescriptionPropertyDescriptor.PropertyCSharpType);
						_description = value;
						OnPropertyUpdate(DescriptionPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			private void SetCreatedBy(string value, SetReason reason)
			{
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value: value);
				if (_createdBy != value)
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField(obj: this, fieldGetter: _createdByGetter, fieldSetter: _createdBySetter, concreteType: CreatedByPropertyDescriptor.PropertyCSharpType);
						_createdBy = value;
						OnPropertyUpdate(CreatedByPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			private void SetLastModifiedBy(string value, SetReason reason)
			{
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value: value);
				if (_lastModifiedBy != value)
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField(obj: this, fieldGetter: _lastModifiedByGetter, fieldSetter: _lastModifiedBySetter, concreteType: LastModifiedByPropertyDescriptor.PropertyCSharpType);
						_lastModifiedBy = value;
						OnPropertyUpdate(LastModifiedByPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			private void SetLastModifiedDate(DateTime value, SetReason reason)
			{
				// Date setters skip normalisation. Equal values return early, without taking the
				// lock or adding an undo step or notification.
				if (_lastModifiedDate != value)
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField(obj: this, fieldGetter: _lastModifiedDateGetter, fieldSetter: _lastModifiedDateSetter, concreteType: LastModifiedDatePropertyDescriptor.PropertyCSharpType);
						_lastModifiedDate = value;
						OnPropertyUpdate(LastModifiedDatePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			private void SetLastMergedBy(string value, SetReason reason)
			{
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value: value);
				if (_lastMergedBy != value)
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField(obj: this, fieldGetter: _lastMergedByGetter, fieldSetter: _lastMergedBySetter, concreteType: LastMergedByPropertyDescriptor.PropertyCSharpType);
						_lastMergedBy = value;
						OnPropertyUpdate(LastMergedByPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			private void SetLastMergedDate(DateTime value, SetReason reason)
			{
				if (_lastMergedDate != value)
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField(obj: this, fieldGetter: _lastMergedDateGetter, fieldSetter: _lastMergedDateSetter, concreteType: LastMergedDatePropertyDescriptor.PropertyCSharpType);
						_lastMergedDate = value;
						OnPropertyUpdate(LastMergedDatePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			private void SetFolder(AbstractModelFolder value, SetReason reason)
			{
				if (_folder != value)
				{
					EnterWriteLock();
					try
					{
						// Validation may replace the value through the ref parameter, and it runs
						// only for PropertyChanged. The inequality check above uses the value
						// before validation.
						if (reason == SetReason.PropertyChanged)
						{
							ValidateFolderChange(folder: ref value);
						}
						AbstractModelFolder oldfolder = _folder;
						Undo.Operations.CreateChangeField(obj: this, fieldGetter: _folderGetter, fieldSetter: _folderSetter, concreteType: FolderPropertyDescriptor.PropertyCSharpType);
						_folder = value;
						if (_folder != null)
						{
							// The new folder registers this diagram as a referer before the old
							// folder drops it, so reference bookkeeping follows the assignment.
							_folder.AddReferer(referer: this);
						}
						if (oldfolder != null)
						{
							oldfolder.RemoveReferer(referer: this);
						}
						OnPropertyUpdate(FolderPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
		}

		public sealed partial class EntityDiagram
		{
			/// <summary>
			/// Backing fields for the properties below, written only through the Set methods. Name
			/// has no public setter, so renames go through SetName(string) and therefore through
			/// clash resolution.
			/// </summary>
			private string _name;
			private string _description;
			private string _createdBy;
			private string _lastModifiedBy;
			private DateTime _lastModifiedDate;
			private string _lastMergedBy;
			private DateTime _lastMergedDate;
			private AbstractModelFolder _folder;
			/// <summary>
			/// Public rename entry point: uses PropertyChanged, so the name is normalised,
			/// clash-resolved and announced before it is stored.
			/// </summary>
			public void SetName(string value)
			{
				SetName(value: value, reason: SetReason.PropertyChanged);
			}

			public sealed override string Name { get { return _name; } }
			public string Description { get { return _description; } set { SetDescription(value: value, reason: SetReason.PropertyChanged); } }
			public string CreatedBy { get { return _createdBy; } set { SetCreatedBy(value: value, reason: SetReason.PropertyChanged); } }
			public string LastModifiedBy { get { return _lastModifiedBy; } set { SetLastModifiedBy(value: value, reason: SetReason.PropertyChanged); } }
			public DateTime LastModifiedDate { get { return _lastModifiedDate; } set { SetLastModifiedDate(value: value, reason: SetReason.PropertyChanged); } }
			public string LastMergedBy { get { return _lastMergedBy; } set { SetLastMergedBy(value: value, reason: SetReason.PropertyChanged); } }
			public DateTime LastMergedDate { get { return _lastMergedDate; } set { SetLastMergedDate(value: value, reason: SetReason.PropertyChanged); } }
			public AbstractModelFolder Folder { get { return _folder; } set { SetFolder(value: value, reason: SetReason.PropertyChanged); } }
		}
		public sealed partial class EntityDiagram
		{
			public override bool SupportsFind { get { return false; } }
			/// <summary>
			/// The parent is cast to ESpace, so calling this on a diagram whose parent is some
			/// other kind of object throws InvalidCastException.
			/// </summary>
			public ESpace Parent { get { return (ESpace)GetParent(); } }
		}
		public sealed partial class EntityDiagram
		{
			public sealed override void Execute(ParentDependentAction action)
			{
				// Passes the owning ESpace along with this diagram, so the action runs in the
				// context of its parent.
				action.Execute(Parent, this);
			}
			[DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}
			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}
			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}
		}
		public sealed partial class EntityDiagram
		{
			private IEnumerable<PropertyDescriptor> properties;
			public override IEnumerable<PropertyDescriptor> Properties
			{
				get
				{
					if (properties == null)
					{
						// Built on first read and kept for the instance's lifetime. The list is
						// the base descriptors followed by the eight diagram descriptors in a
						// fixed order. ToArray stops the concatenation from being re-evaluated on
						// later reads.
						properties = base.Properties.Concat(new PropertyDescriptor[] { NamePropertyDescriptor, DescriptionPropertyDescriptor, CreatedByPropertyDescriptor, LastModifiedByPropertyDescriptor, LastModifiedDatePropertyDescriptor, LastMergedByPropertyDescriptor, LastMergedDatePropertyDescriptor, FolderPropertyDescriptor }).ToArray<PropertyDescriptor>();
					}
					return properties;
				}
			}
			public override PropertyDescriptor GetPropertyByName(string name)
			{
				// Names are compared with case-sensitive string equality. Unmatched names fall
				// back to the base lookup, which keeps inherited properties reachable.
				if (name == NamePropertyDescriptor.Name)
				{
					return NamePropertyDescriptor;
				}
				else if (name == DescriptionPropertyDescriptor.Name)
				{
					return DescriptionPropertyDescriptor;
				}
				else if (name == CreatedByPropertyDescriptor.Name)
				{
					return CreatedByPropertyDescriptor;
				}
				else if (name == LastModifiedByPropertyDescriptor.Name)
				{
					return LastModifiedByPropertyDescriptor;
				}
				else if (name == LastModifiedDatePropertyDescriptor.Name)
				{
					return LastModifiedDatePropertyDescriptor;
				}
				else if (name == LastMergedByPropertyDescriptor.Name)
				{
					return LastMergedByPropertyDescriptor;
				}
				else if (name == LastMergedDatePropertyDescriptor.Name)
				{
					return LastMergedDatePropertyDescriptor;
				}
				else if (name == FolderPropertyDescriptor.Name)
				{
					return FolderPropertyDescriptor;
				}
				else
				{
					return base.GetPropertyByName(name: name);
				}
			}
		}
		partial class EntityDiagram
		{
			protected override void ValidateProperties(Action<VerifyMessage> addMessage)
			{
				// Base validation runs first, so its messages come before this type's Description
				// length check (2000 characters).
				base.ValidateProperties(addMessage: addMessage);
				DescriptionPropertyDescriptor.ValidateMaxLength(this, maxLength : 2000, addMessage : addMessage);
			}
		}
	}
}
