/*
 * A model element for a client exception-handling flow that adds a Public flag to its base class
 * and presents itself through two BridaNia interfaces, whose explicit members forward to the
 * class's own properties and methods. Writes to Public go through SetPublic. SetPublic takes a
 * write lock, records the field change through Operations, stores the value and then raises a
 * property update. The property descriptor list is built once and cached, and a lookup by name
 * checks the Public descriptor before deferring to the base. Visitor and controller calls dispatch
 * on this concrete type, with the parent treated as a WebFlow.
 */
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.UI;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio
{
	namespace Model
	{
		public static partial class NRFlows
		{

			public sealed partial class FlowExceptionHandlingFlow : NRFlows.AbstractClientExceptionHandlingFlow, BridaNia.Model.UI.IOnExceptionAction, global::BridaNia.Model.UI.IOnExceptionActionSignature
			{
				/// <summary>
				/// Backing field for Public; the class writes it only inside SetPublic.
				/// </summary>
				private bool _public;
				/// <summary>
				/// Cache for Properties; it stays null until Properties is first read.
				/// </summary>
				private IEnumerable<PropertyDescriptor> properties;
				#region BridaNia.Model.UI.IOnExceptionAction

				string global::BridaNia.Model.UI.IOnExceptionAction.CreatedBy
				{
					get => CreatedBy;
					set => CreatedBy = value;
				}
				string global::BridaNia.Model.UI.IOnExceptionAction.Description
				{
					get => Description;
					set => Description = value;
				}
				string global::BridaNia.Model.UI.IOnExceptionAction.LastMergedBy
				{
					get => LastMergedBy;
					set => LastMergedBy = value;
				}
				System.DateTime global::BridaNia.Model.UI.IOnExceptionAction.LastMergedDate
				{
					get => LastMergedDate;
					set => LastMergedDate = value;
				}
				string global::BridaNia.Model.UI.IOnExceptionAction.LastModifiedBy
				{
					get => LastModifiedBy;
					set => LastModifiedBy = value;
				}
				System.DateTime global::BridaNia.Model.UI.IOnExceptionAction.LastModifiedDate
				{
					get => LastModifiedDate;
					set => LastModifiedDate = value;
				}
				bool global::BridaNia.Model.UI.IOnExceptionAction.Public
				{
					get => Public;
					set => Public = value;
				}
				IEnumerable<string> global::BridaNia.Model.UI.IOnExceptionAction.TextResourcesIds
				{
					get => GetTextResourcesIds();
				}
				/// <summary>
				/// A new wrapper is created on every access, reading LocalVariables through the
				/// delegate.
				/// </summary>
				ISequence<ILocalVariable> global::BridaNia.Model.UI.IOnExceptionAction.LocalVariables => new SequenceOfModelObjects<ILocalVariable, Variables.LocalVariable>(() => LocalVariables, c => c);
				ISequence<IMetadata> global::BridaNia.Model.UI.IOnExceptionAction.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
				/// <summary>
				/// The interface key is converted with ToObjectKey before the variable is
				/// constructed with this flow as its owner.
				/// </summary>
				BridaNia.Model.ILocalVariable global::BridaNia.Model.UI.IOnExceptionAction.CreateLocalVariable(string name, global::BridaNia.Model.IKey key) => new Variables.LocalVariable(this, ToObjectKey(key), name);
				/// <summary>
				/// Metadata is created with a null key, unlike nodes and variables.
				/// </summary>
				T global::BridaNia.Model.UI.IOnExceptionAction.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);
				/// <summary>
				/// New nodes are placed at the default position before they are returned.
				/// </summary>
				T global::BridaNia.Model.UI.IOnExceptionAction.CreateNode<T>(string name, global::BridaNia.Model.IKey key) => ModelFactory.Create<T>(this, ToObjectKey(key), name).AtDefaultPosition();
				/// <summary>
				/// The BridaNia Culture is converted to a CultureInfo before delegating.
				/// </summary>
				void global::BridaNia.Model.UI.IOnExceptionAction.CreateOrUpdateTranslation(Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
				/// <summary>
				/// Only nodes that implement IActionNode are exposed; all others are filtered out.
				/// </summary>
				IEnumerable<IActionNode> global::BridaNia.Model.UI.IOnExceptionAction.Nodes => Nodes.OfType<IActionNode>();
				/// <summary>
				/// When TextResources is null this yields an empty sequence instead of null.
				/// </summary>
				IEnumerable<BridaNia.Model.ITextResource> global::BridaNia.Model.UI.IOnExceptionAction.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
				void global::BridaNia.Model.UI.IOnExceptionAction.SetTranslationBehavior(string id, TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);
				#endregion BridaNia.Model.UI.IOnExceptionAction

				#region BridaNia.Model.UI.IOnExceptionActionSignature

				string global::BridaNia.Model.UI.IOnExceptionActionSignature.CreatedBy => CreatedBy;
				string global::BridaNia.Model.UI.IOnExceptionActionSignature.Description => Description;
				string global::BridaNia.Model.UI.IOnExceptionActionSignature.LastMergedBy => LastMergedBy;
				System.DateTime global::BridaNia.Model.UI.IOnExceptionActionSignature.LastMergedDate => LastMergedDate;
				string global::BridaNia.Model.UI.IOnExceptionActionSignature.LastModifiedBy => LastModifiedBy;
				System.DateTime global::BridaNia.Model.UI.IOnExceptionActionSignature.LastModifiedDate => LastModifiedDate;
				/// <summary>
				/// Assignment goes through SetName rather than setting Name directly.
				/// </summary>
				string global::BridaNia.Model.UI.IOnExceptionActionSignature.Name { get => Name; set => SetName(value); }

				#endregion BridaNia.Model.UI.IOnExceptionActionSignature

				#region Public

				public sealed override AbstractClientExceptionHandlingFlowKind AbstractClientExceptionHandlingFlowKind => NRFlows.AbstractClientExceptionHandlingFlowKind<Kind>.Instance;

				/// <summary>
				/// An equal value returns at once, so no lock is taken, no change is recorded and
				/// no update is raised. The change is recorded before the field is assigned, while
				/// the getter still returns the old value. The finally block releases the lock even
				/// if recording or notification throws.
				/// </summary>
				private void SetPublic(bool value, SetReason reason)
				{
					if (_public != value)
					{
						EnterWriteLock();
						try
						{
							Operations.CreateChangeField(this, _publicGetter, _publicSetter, PublicPropertyDescriptor.PropertyCSharpType);
							_public = value;
							OnPropertyUpdate(PublicPropertyMetadata);
						}
						finally
						{
							ExitWriteLock();
						}
					}
				}
				public bool Public
				{
					get
					{
						return _public;
					}
					set
					{
						// Every external assignment uses SetReason.PropertyChanged.
						SetPublic(value, SetReason.PropertyChanged);
					}
				}

				public WebFlow Parent
				{
					get
					{
						// The cast throws if the parent is not a WebFlow; a null parent yields
						// null.
						return (WebFlow)GetParent();
					}
				}
				#endregion

				#region Controller behavior

				public sealed override void Execute(ParentDependentAction action)
				{
					// The action receives the WebFlow parent first and this flow second.
					action.Execute(Parent, this);
				}

				#endregion

				#region Visitor behavior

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

				#endregion Visitor behavior

				#region Properties & Methods

				/// <summary>
				/// On first read, Public is appended after the base descriptors and ToArray
				/// materializes the result, so later reads return the same array.
				/// </summary>
				public override IEnumerable<PropertyDescriptor> Properties =>
					properties ?? (properties = base.Properties.Concat(new[] { PublicPropertyDescriptor }).ToArray());


				public override PropertyDescriptor GetPropertyByName(string name)
				{
					// Names are compared with exact, case-sensitive string equality.
					if (name == PublicPropertyDescriptor.Name)
						return PublicPropertyDescriptor;
					else
						return base.GetPropertyByName(name);
				}

				protected override void ValidateProperties(System.Action<VerifyMessage> addMessage)
				{
					// Only the base checks run; Public adds no validation messages.
					base.ValidateProperties(addMessage);
				}

				#endregion

			}
		}
	}
}
