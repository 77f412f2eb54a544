/*
 * Adds the Message property to the task-validations node and connects the node to the model's
 * dispatch machinery. Setting Message records a field change through Operations and raises a
 * property update, all under the write lock. The property list, name lookup and validation each
 * take the base behaviour and add Message to it. The visitor and parent-dependent action methods
 * dispatch with this concrete type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Links;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;
using ServiceStudio.Undo;
using ServiceStudio.Scope;
using ServiceStudio.Commands;
using ServiceStudio.WeakReferences;
using ServiceStudio.Verify;
using Expressions = ServiceStudio.Expressions;
using BridaNia.ObjectKeys;
using ServiceStudio.CopyPaste;

namespace ServiceStudio.Model
{
	public static partial class ScriptFlows
	{
		/// <summary>
		/// This sealed class represents the TaskValidations Flow.
		/// </summary>
		public sealed partial class TaskValidations : AbstractTaskValidations
		{
			private IEnumerable<PropertyDescriptor> properties;
			public sealed override AbstractTaskValidationsKind AbstractTaskValidationsKind
			{
				get
				{
					return AbstractTaskValidationsKind<Kind>.Instance;
				}
			}

			private void SetMessage(Expressions.AbstractExpression value, SetReason reason)
			{
				// When the same instance is assigned again, nothing is recorded and no update is
				// raised.
				if (!object.ReferenceEquals(_message, value))
				{
					EnterWriteLock();
					try
					{
						// The change is recorded while _message still holds the old value, before
						// it is overwritten.
						Operations.CreateChangeField(this, _messageGetter, _messageSetter, MessagePropertyDescriptor.PropertyCSharpType);
						_message = value;

					    // The update notification is suppressed whenever SkipPropertyUpdate
					    // returns true for the new value.
					    if (!SkipPropertyUpdate(value))
					    {
					        OnPropertyUpdate(MessagePropertyMetadata);
					    }
					}
					finally
					{
						// Runs even if recording or notifying throws, so the write lock is always
						// released.
						ExitWriteLock();
					}
				}
			}

			public IParent<TaskValidations> Parent
			{
				// A parent of another type makes this cast throw, while a null parent is returned
				// as null.
				get { return (IParent<TaskValidations>)GetParent(); }
			}

			/// <inheritdoc/>
			public sealed override void Execute(ParentDependentAction action)
			{
				action.Execute<TaskValidations>(Parent, this);
			}

			/// <inheritdoc/>
			[System.Diagnostics.DebuggerNonUserCode()]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}

			/// <inheritdoc/>
			[System.Diagnostics.DebuggerNonUserCode()]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}

			/// <inheritdoc/>
			[System.Diagnostics.DebuggerNonUserCode()]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}

			public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
			{
				get
				{
					// Computed once per instance: the base properties with Message appended last,
					// copied to an array so that later reads do not rerun Concat.
					if (properties == null)
					{
						properties = base.Properties.Concat(new PropertyDescriptors.PropertyDescriptor[] { MessagePropertyDescriptor }).ToArray();
					}
					return properties;
				}
			}

			public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
			{
				// Only Message is resolved here, and every other name falls back to the base
				// lookup.
				if (name == MessagePropertyDescriptor.Name)
				{
					return MessagePropertyDescriptor;
				}

				return base.GetPropertyByName(name);
			}

			protected override void ValidateProperties(Action<VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);
				// Message is validated after the base properties, so its messages follow theirs.
				MessagePropertyDescriptor.Validate(this, addMessage);
			}
		}
	}
}
