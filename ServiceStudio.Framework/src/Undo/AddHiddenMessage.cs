/*
 * Records an undoable operation for hiding a verify message: Redo passes true and Undo passes
 * false to the base class's ChangeValue. Create finds the object that owns the message and
 * registers the operation for it.
 */
using ServiceStudio.Model;
using ServiceStudio.Verify;
using System;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Undo
{
	internal class AddHiddenMessage : VerifyMessageOperation
	{
		protected AddHiddenMessage(AbstractObject obj, VerifyMessage msg, System.Func<VerifyMessage, bool> fieldGetter, Action<VerifyMessage, bool> fieldSetter) : base(obj, msg, fieldGetter, fieldSetter)
		{}

		public sealed override void Undo()
		{
			this.ChangeValue(false);
		}

		public sealed override void Redo()
		{
			this.ChangeValue(true);
		}

		public static void Create(VerifyMessage msg, System.Func<VerifyMessage, bool> fieldGetter, Action<VerifyMessage, bool> fieldSetter)
		{
			AbstractObject obj = msg.ObjectIdentifier.GetAbstractObject();

			// Passing false for optimizeNewObj means the operation is not skipped just because the
			// owning object is new.
			CreateAndAdd(obj,
				() => new AddHiddenMessage(obj, msg, fieldGetter, fieldSetter),
				false);
		}

		public override string ToString()
		{
			return "AddHiddenMessage " + this.obj + " Message " + this.msg;
		}
	}
}
