/*
 * EmailScreen is a web content node for an email. It exposes its data through the IFlowNode,
 * IEmail and IWebEmail interfaces, mostly as thin members that forward to the node's own members
 * or wrap its collections in sequence views. Description and Subject follow one setter pattern:
 * compare with the stored value, take the write lock, record an undo change, assign, raise the
 * property update, and release the lock in a finally block. The property list is built once and
 * cached. Verification adds a length limit for Description and a check for Subject to the base
 * rules.
 */
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Linq;
using ConstantDBInput = ServiceStudio.Model.Variables.ConstantDBInputParameter;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		/// <summary>
		/// Presents when an email is sent and what widgets it can contain.
		/// </summary>
		public sealed partial class EmailScreen : AbstractWebContentNode, IWebEmail
		{
			/// <summary>
			/// Passed by reference to GetTargets each time the IWebEmail.Targets view is read.
			/// </summary>
			private API.CollectionOfModelObjects<AbstractLink, IUIFlowNode> targetsWrapper;
			private string _description;
			/// <summary>
			/// Cache for the Properties getter; it stays null until that getter first runs.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;
			/// <summary>
			/// Each read creates a new wrapper. The first lambda reads Metadata when the wrapper
			/// asks for it, and c =&gt; c is the identity conversion from AbstractMetadata to
			/// IMetadata.
			/// </summary>
			ISequence<IMetadata> IFlowNode.Metadata { get => new global::ServiceStudio.Model.API.SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c); }
			/// <summary>
			/// Yields an empty sequence instead of null when the node has no TextResources.
			/// </summary>
			IEnumerable<ITextResource> IFlowNode.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

			T IFlowNode.CreateMetadata<T>(string name, string managedBy) => API.ModelFactory.Create<T>(this, null, name, managedBy);

			/// <summary>
			/// Converts the API culture to a CultureInfo before delegating to the node's own
			/// method.
			/// </summary>
			void IFlowNode.CreateOrUpdateTranslation(Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

			void IFlowNode.SetTranslationBehavior(string id, TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);

			string IEmail.CreatedBy { get => CreatedBy; set => CreatedBy = value; }
			string IEmail.Description { get => Description; set => Description = value; }
			string IEmail.LastMergedBy { get => LastMergedBy; set => LastMergedBy = value; }
			DateTime IEmail.LastMergedDate { get => LastMergedDate; set => LastMergedDate = value; }
			string IEmail.LastModifiedBy { get => LastModifiedBy; set => LastModifiedBy = value; }
			DateTime IEmail.LastModifiedDate { get => LastModifiedDate; set => LastModifiedDate = value; }
			/// <summary>
			/// The setter goes through SetName rather than assigning a field directly.
			/// </summary>
			string IEmail.Name { get => Name; set => SetName(value); }

			IExpression IEmail.Subject => Subject;
			/// <summary>
			/// The interface passes plain text here, while the private SetSubject below takes an
			/// AbstractExpression.
			/// </summary>
			void IEmail.SetSubject(string value) => SetSubject(value);

			/// <summary>
			/// The node stores its input parameters as ConstantDBInputParameter objects and shows
			/// them through the BridaNia IInputParameter interface.
			/// </summary>
			ISequence<global::BridaNia.Model.IInputParameter> IEmail.InputParameters => new global::ServiceStudio.Model.API.SequenceOfModelObjects<global::BridaNia.Model.IInputParameter, ConstantDBInput>(() => InputParameters, c => c);

			ISequence<ILocalVariable> IEmail.LocalVariables => new global::ServiceStudio.Model.API.SequenceOfModelObjects<ILocalVariable, LocalVariable>(() => LocalVariables, c => c);

			ISequence<global::BridaNia.Model.UI.IWidget> IEmail.Widgets => new global::ServiceStudio.Model.API.SequenceOfModelObjects<global::BridaNia.Model.UI.IWidget, AbstractTopLevelWidget>(() => Widgets, c => c);

			/// <summary>
			/// The API key is converted with ToObjectKey, and this node becomes the new parameter's
			/// owner.
			/// </summary>
			BridaNia.Model.IInputParameter IEmail.CreateInputParameter(string name, IKey key) => new ConstantDBInput(this, ToObjectKey(key), name);

			ILocalVariable IEmail.CreateLocalVariable(string name, IKey key) => new LocalVariable(this, ToObjectKey(key), name);

			/// <summary>
			/// Passes an empty argument array to the factory; the IWebEmail version below does the
			/// same.
			/// </summary>
			T IEmail.CreateWidget<T>(string name, IKey key) => API.ModelFactory.Create<T>(this, ToObjectKey(key), name, Array.Empty<object>());
			
			ICollection<IUIFlowNode> IWebEmail.Targets => GetTargets<IUIFlowNode>(ref targetsWrapper);

			ISequence<IExtendedProperty> IWebEmail.ExtendedProperties { get => new global::ServiceStudio.Model.API.SequenceOfModelObjects<IExtendedProperty, ExtendedProperty>(() => ExtendedProperties, c => c); }
			IPreparation IWebEmail.Preparation => Preparation;

			ISequence<IWebWidget> IWebEmail.Widgets => new global::ServiceStudio.Model.API.SequenceOfModelObjects<IWebWidget, AbstractTopLevelWidget>(() => Widgets, c => c);

			IExtendedProperty IWebEmail.CreateExtendedProperty() => new ExtendedProperty(this);

			IPreparation IWebEmail.CreatePreparation() => new EmailPreparation(this);

			T IWebEmail.CreateWidget<T>(string name, IKey key) => API.ModelFactory.Create<T>(this, ToObjectKey(key), name, Array.Empty<object>());

			public sealed override AbstractWebContentNodeKind AbstractWebContentNodeKind
			{
				// Every EmailScreen returns the same shared Kind instance.
				get { return AbstractWebContentNodeKind<Kind>.Instance; }
			}

			private void SetDescription(string value, SetReason reason)
			{
				// Normalizing before the comparison means a value that normalizes to the stored
				// one records no undo step and raises no event.
				value = value.FixEmptyStringAndNormalizeNewLines();
				if (_description != value)
				{
					// The lock is taken only after the equality check, so setting an unchanged
					// value never locks.
					EnterWriteLock();
					try
					{
						// The change is recorded before the assignment, so undo can still read the
						// old value through the getter.
						Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
						_description = value;
						// Listeners are notified while the write lock is still held.
						OnPropertyUpdate(DescriptionPropertyMetadata);
					}
					finally
					{
						// Releasing in finally keeps the lock from staying held if undo recording
						// or a listener throws.
						ExitWriteLock();
					}
				}
			}

			private void SetSubject(AbstractExpression value, SetReason reason)
			{
				// Expressions are compared by reference, so an equal but distinct expression
				// object still counts as a change.
				if (_subject != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _subjectGetter, _subjectSetter, SubjectPropertyDescriptor.PropertyCSharpType);
						_subject = value;
						// Unlike SetDescription, the update event can be suppressed when
						// SkipPropertyUpdate returns true for the new value.
						if (!SkipPropertyUpdate(value))
						{
							OnPropertyUpdate(SubjectPropertyMetadata);
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// Gets or sets the email Description. 
			///
			/// <para>When this property is set a ChangeViewSource unit is added to the 
			/// current UndoManager's CurrentOperation.</para>
			/// </summary>
			public string Description
			{
				get { return _description; }
				set
				{
					SetDescription(value, SetReason.PropertyChanged);
				}
			}
			#region Accept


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
			#endregion

			#region Properties

			/// <summary>
			/// A collection of all a node's direct properties, of all kinds
			/// </summary>
			public override IEnumerable<PropertyDescriptor> Properties
			{
				// Built on first access and reused afterwards, with base properties first and then
				// Description and Subject. ToArray stores a fixed array, so later reads never
				// enumerate the base again.
				get { return properties ?? (properties = base.Properties.Concat(DescriptionPropertyDescriptor, SubjectPropertyDescriptor).ToArray()); }
			}

			/// <summary>
			/// Returns the meta data of the property.
			/// </summary>
			/// <param name="name">The name of the property.</param>
			/// <returns>The meta data of the property if exists or null otherwise.</returns>
			public override PropertyDescriptor GetPropertyByName(string name)
			{
				// These two names are checked before the base lookup, so they resolve to this
				// class's descriptors.
				if (name == DescriptionPropertyDescriptor.Name) return DescriptionPropertyDescriptor;
				if (name == SubjectPropertyDescriptor.Name) return SubjectPropertyDescriptor;
				return base.GetPropertyByName(name);
			}
			#endregion

			#region Verification
			protected override void ValidateProperties(Action<VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);
				// Description is limited to a maximum length of 2000, and any violation is
				// reported through addMessage.
				DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
				SubjectPropertyDescriptor.Validate(this, addMessage);
			}
			#endregion

			#region Extended Properties
			/// <summary>
			/// Casts each item so the interface sees AbstractExtendedProperty instead of the
			/// concrete ExtendedProperty.
			/// </summary>
			IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties => ExtendedProperties.Cast<AbstractExtendedProperty>();
			CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata => ExtendedPropertiesCollectionMetadata;
			#endregion
		}
	}
}
