/*
 * Records an undoable toggle of a boolean field on a verify message. The constructor reads the
 * field's current value. Undo and Redo both write the stored value and then invert it, so repeated
 * calls alternate between the two states.
 */
using ServiceStudio.Model;
using ServiceStudio.Verify;
using System;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Undo
{
	internal class ChangeHiddenMessage : VerifyMessageOperation
	{
		private bool previousValue;

		protected ChangeHiddenMessage(AbstractObject obj, VerifyMessage msg, System.Func<VerifyMessage, bool> fieldGetter, Action<VerifyMessage, bool> fieldSetter) : base(obj, msg, fieldGetter, fieldSetter)
		{
			// Undo restores the value read here first, so the field must still hold its old value
			// when this constructor runs.
			this.previousValue = fieldGetter(msg);
		}

		private void SwapValue()
		{
			this.ChangeValue(this.previousValue);

			// Example: the field is false at construction and is then set to true; Undo writes
			// false and stores true, and Redo writes true and stores false.
			this.previousValue = !this.previousValue;
		}

		public sealed override void Undo()
		{
			this.SwapValue();
		}

		public sealed override void Redo()
		{
			this.SwapValue();
		}

		public static void Create(VerifyMessage msg, System.Func<VerifyMessage, bool> fieldGetter, Action<VerifyMessage, bool> fieldSetter)
		{
			AbstractObject obj = msg.ObjectIdentifier.GetAbstractObject();

			CreateAndAdd(obj,
				      () => new ChangeHiddenMessage(obj, msg, fieldGetter, fieldSetter));
		}

		public override string ToString()
		{
			return "ChangeHiddenMessage " + this.obj + " Message " + this.msg;
		}
	}
}
