/*
 * Defines the abstract tutorial flow: a task flow with a user-editable name, description, window
 * title and window position, plus a flag for using multiple eSpaces. Each private setter
 * normalizes strings where needed. On a real change it takes the write lock, records an undo field
 * change through static getter and setter delegates, and raises a property update. The public
 * properties and SetName route through these setters with SetReason.PropertyChanged.
 */
using JetBrains.Annotations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model {
	public static partial class ScriptFlows  {
	
		[UsedImplicitly]
		public abstract partial class AbstractTutorial : AbstractTaskFlow, IObjectWithDescription, IObjectWithWritableName {
			public abstract AbstractTutorialKind AbstractTutorialKind { get; }

			public sealed override AbstractTaskFlowKind AbstractTaskFlowKind { get { return AbstractTutorialKind; } }

		#region Setters
		/// <summary>
		/// The name loses empty strings and line breaks first. Only PropertyChanged edits pass
		/// through NameClash, which may alter the value; other reasons skip that step.
		/// </summary>
		private void SetName(string value, SetReason reason) {
			value = value.FixEmptyStringAndRemoveNewLines();
			if (reason == SetReason.PropertyChanged) {
				value = NameClash(this, value);
			}
			if (_name != value) {
				EnterWriteLock();
				try {
	            	// Listeners get the old and new name before the field changes, unless the
	            	// owner eSpace has suppressed these notifications.
	            	if (!OwnerESpace.SkipOnBeforeNameChange) {
	                	CallOnBeforeNameChange(Name, value, reason);
	            	}
					Undo.Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
					_name = value;
					OnPropertyUpdate(NamePropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}
				
		private void SetDescription(string value, SetReason reason) {
			// Unlike names, descriptions keep their line breaks and only have them normalized.
			value = value.FixEmptyStringAndNormalizeNewLines();
			if (_description != value) {
				EnterWriteLock();
				try {
					Undo.Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
					_description = value;
					OnPropertyUpdate(DescriptionPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}
				
		private void SetTutorialWindowPosition(TutorialWindowPosition value, SetReason reason) {
			// Enum and bool values compare directly, so assigning the current value records no
			// undo entry and raises no update.
			if (_tutorialWindowPosition != value) {
				EnterWriteLock();
				try {
					Undo.Operations.CreateChangeField(this, _tutorialWindowPositionGetter, _tutorialWindowPositionSetter, TutorialWindowPositionPropertyDescriptor.PropertyCSharpType);
					_tutorialWindowPosition = value;
					OnPropertyUpdate(TutorialWindowPositionPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}
				
		private void SetUsesMultipleESpaces(bool value, SetReason reason) {
			if (_usesMultipleESpaces != value) {
				EnterWriteLock();
				try {
					Undo.Operations.CreateChangeField(this, _usesMultipleESpacesGetter, _usesMultipleESpacesSetter, UsesMultipleESpacesPropertyDescriptor.PropertyCSharpType);
					_usesMultipleESpaces = value;
					OnPropertyUpdate(UsesMultipleESpacesPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}
				
		private void SetWindowTitle(string value, SetReason reason) {
			// Window titles are kept on one line and cleaned like names, but without the clash
			// check.
			value = value.FixEmptyStringAndRemoveNewLines();
			if (_windowTitle != value) {
				EnterWriteLock();
				try {
					Undo.Operations.CreateChangeField(this, _windowTitleGetter, _windowTitleSetter, WindowTitlePropertyDescriptor.PropertyCSharpType);
					_windowTitle = value;
					OnPropertyUpdate(WindowTitlePropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}
				#endregion

		#region Properties
		/// <summary>
		/// Name is read-only as a property. Changes go through SetName so they get the
		/// PropertyChanged clash handling and the before-change notice.
		/// </summary>
		public sealed override string Name { get { return this._name; } }		public void SetName(string value) { SetName(value, SetReason.PropertyChanged); }
		public string Description {
			get { return this._description; }
			set { SetDescription(value, SetReason.PropertyChanged); }
		}
		public TutorialWindowPosition TutorialWindowPosition {
			get { return this._tutorialWindowPosition; }
			set { SetTutorialWindowPosition(value, SetReason.PropertyChanged); }
		}
		public bool UsesMultipleESpaces {
			get { return this._usesMultipleESpaces; }
			set { SetUsesMultipleESpaces(value, SetReason.PropertyChanged); }
		}
		public string WindowTitle {
			get { return this._windowTitle; }
			set { SetWindowTitle(value, SetReason.PropertyChanged); }
		}
		#endregion
		}
	}
}
