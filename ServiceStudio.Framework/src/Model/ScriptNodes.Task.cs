/*
 * Defines a Task content node and its four settings: a title, auto-advance, showing in the task
 * list, and showing as an info task. Each private setter skips equal values. Otherwise it takes
 * the write lock, records the field change through Operations.CreateChangeField, assigns the
 * field, raises OnPropertyUpdate and releases the lock in a finally block. The public properties
 * call these setters with SetReason.PropertyChanged. Descriptor lookup and the cached Properties
 * list add the four task descriptors to the base ones, and validation additionally requires a
 * Title.
 */
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using ServiceStudio.Expressions.Visitors;
using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

namespace ServiceStudio.Model
{
	public static partial class ScriptNodes
	{
		/// <summary>
		/// This node represent a task. A node that can be "checked" by a performer
		/// </summary>
		public sealed partial class Task : Nodes.AbstractContentNode, IReferedInScope, IReferedByName, ITopLevelTutorialWidgetParent, ITopLevelWidgetParent, ITaskNode
		{
			private string _title;
			private bool _autoAdvance;
			/// <summary>
			/// Per-instance cache, filled on the first read of Properties and returned unchanged
			/// afterwards.
			/// </summary>
			private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
			/// <summary>
			/// This is the configured title for the task
			/// </summary>
			private void SetTitle(string value, SetReason reason)
			{
				// The value is normalized before the comparison, so both the equality check and
				// the stored field use the normalized form.
				value = value.FixEmptyStringAndRemoveNewLines();

				// When the value is unchanged, no lock is taken, no change is recorded and no
				// event is raised.
				if (_title != value)
				{
					EnterWriteLock();
					try
					{
						// Called before the assignment, so the change is recorded while the field
						// still holds the old value and while the write lock is held.
						Operations.CreateChangeField<Task, string>(this, _titleGetter, _titleSetter, TitlePropertyDescriptor.PropertyCSharpType);

						_title = value;
						OnPropertyUpdate(TitlePropertyMetadata);
					}
					finally
					{
						// The finally block releases the lock even when recording the change or an
						// update handler throws.
						ExitWriteLock();
					}
				}
			}
			
			/// <summary>
			/// When this task is done, must implicitly move to the next one
			/// </summary>
			private void SetAutoAdvance(bool value, SetReason reason)
			{
				// Same pattern as SetTitle but without normalization; the reason argument is not
				// used in the body.
				if (_autoAdvance != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField<Task, bool>(this, _autoAdvanceGetter, _autoAdvanceSetter, AutoAdvancePropertyDescriptor.PropertyCSharpType);

						_autoAdvance = value;
						OnPropertyUpdate(AutoAdvancePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			
			/// <summary>
			/// This task will be present in the tasks list (right click, choose tasks)
			/// </summary>
			private void SetShowInTaskList(bool value, SetReason reason)
			{
				// Same compare, lock, record, assign and notify sequence, applied to the task-list
				// flag.
				if (_showInTaskList != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField<Task, bool>(this, _showInTaskListGetter, _showInTaskListSetter, ShowInTaskListPropertyDescriptor.PropertyCSharpType);

						_showInTaskList = value;
						OnPropertyUpdate(ShowInTaskListPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			
			/// <summary>
			/// This task will be present as an info button to give additional task information.
			/// </summary>
			private void SetShowAsInfoTask(bool value, SetReason reason)
			{
				// Same sequence for the info-task flag.
				if (_showAsInfoTask != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField<Task, bool>(this, _showAsInfoTaskGetter, _showAsInfoTaskSetter, ShowAsInfoTaskPropertyDescriptor.PropertyCSharpType);

						_showAsInfoTask = value;
						OnPropertyUpdate(ShowAsInfoTaskPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}


			/// <summary>
			/// This is the configured title for the task
			/// </summary>
			[PropertyDescriptorComparableAttribute()]
			[PropertyDescriptorValidationOrder(int.MaxValue)]
			[TraceObserver()]
			[PropertyDescriptorNestedAttribute()]
			public string Title
			{
				get { return _title; }
				// All user assignments go through SetTitle, so they get normalization, change
				// recording and the update event.
				set { SetTitle(value, SetReason.PropertyChanged); }
			}
			
			/// <summary>
			/// When this task is done, must implicitly move to the next one
			/// </summary>
			[PropertyDescriptorComparableAttribute()]
			[PropertyDescriptorValidationOrder(int.MaxValue)]
			[PropertyDescriptorAttribute()]
			[TraceObserver()]
			[LabelResourceAttribute("Auto advance")]
			[DescriptionResourceAttribute("Automatically moves the performer to the next task, when this task is completed.<br />Note that this does not apply if the next task is not visible to the performer, like tasks not shown in the tasks list.")]
			public bool AutoAdvance
			{
				get { return _autoAdvance; }
				// Passes SetReason.PropertyChanged, which SetAutoAdvance does not inspect.
				set { SetAutoAdvance(value, SetReason.PropertyChanged); }
			}
			
			/// <summary>
			/// Meta model class for the Task node
			/// </summary>
			public sealed override Nodes.AbstractContentNodeKind AbstractContentNodeKind
			{
				get
				{
					return Nodes.AbstractContentNodeKind<Kind>.Instance;
				}
			}

			[System.Diagnostics.DebuggerNonUserCode]
			public override bool IsMetaObject
			{
				get
				{
					// A constant; every Task reports itself as a meta object.
					return true;
				}
			}

			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor) 
			{ 
				visitor.Visit(this); 
			} 

			[System.Diagnostics.DebuggerNonUserCode] 
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{ 
				return visitor.OnEnter(this); 
			} 

			[System.Diagnostics.DebuggerNonUserCode] 
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{ 
				visitor.OnExit(this); 
			}

			public override IEnumerable<PropertyDescriptor> Properties 
			{ 
				get 
				{ 
					if (properties == null) 
					{ 
						// The base descriptors are followed by Title, AutoAdvance, ShowInTaskList
						// and ShowAsInfoTask, copied into an array once.
						properties = base.Properties.Concat(TitlePropertyDescriptor,AutoAdvancePropertyDescriptor,ShowInTaskListPropertyDescriptor,ShowAsInfoTaskPropertyDescriptor).ToArray(); 
					} 
					return properties; 
				} 
			} 

			/// <summary>
			/// Names are compared with string ==, which is ordinal and case-sensitive, and the four
			/// task descriptors are checked before the base lookup, so they win over any base
			/// descriptor with the same name.
			/// </summary>
			public override PropertyDescriptor GetPropertyByName(string name) 
			{ 
				if (name == TitlePropertyDescriptor.Name)
				{
					return TitlePropertyDescriptor;
				} 
				
				if (name == AutoAdvancePropertyDescriptor.Name)
				{
					return AutoAdvancePropertyDescriptor;
				} 
				
				if (name == ShowInTaskListPropertyDescriptor.Name)
				{
					return ShowInTaskListPropertyDescriptor;
				} 
				
				if (name == ShowAsInfoTaskPropertyDescriptor.Name)
				{
					return ShowAsInfoTaskPropertyDescriptor;
				} 
				
				return base.GetPropertyByName(name); 
			} 

			protected override void ValidateProperties(Action<VerifyMessage> addMessage) 
			{ 
				base.ValidateProperties(addMessage);

				// Runs after the base checks and adds a message through addMessage when Title
				// fails the mandatory rule.
				TitlePropertyDescriptor.ValidateMandatory(this, addMessage);
			}
		}
	}
}
