/*
 * Event arguments carrying one object and a Handled flag whose starting value the raiser sets.
 */
using System.ComponentModel;

namespace ServiceStudio.Presenter
{
	public class ObjectHandledEventArgs<ObjectType> : HandledEventArgs
	{
		private readonly ObjectType _obj;

		public ObjectType Object => _obj;

		public ObjectHandledEventArgs(ObjectType obj, bool defaultHandledValue)
			: base(defaultHandledValue)
		{
			_obj = obj;
		}
	}
}
