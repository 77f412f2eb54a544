// Members cut from AbstractAjaxEvent.cs: another generator design's forms (an IReferer member that the interface does not
// declare, and Referees over a base member that exists nowhere) of members the built class holds as UnboundReferencesNames
// and ReferedObjects (WebWidgetEvents.AbstractAjaxEvent.cs). Left out of the build.
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
	public static partial class WebWidgetEvents
	{
		public abstract partial class AbstractAjaxEvent
		{
			/// <summary>
			/// Only the previous name of a broken destination is reported; when no previous value
			/// exists the sequence is empty.
			/// </summary>
			IEnumerable<string> IReferer.PreviousNamesUsedInReference {
				get {
					if (PreviousDestinationValue != null) {
						yield return PreviousDestinationValue.PreviousName;
					}
				}
			}
			
			/// <summary>
			/// The base referees come first and the destination comes last, and only when it is
			/// set.
			/// </summary>
			public IEnumerable<AbstractObject> Referees {
				get {
					foreach (var referee in base.Referees) {
						yield return referee;
					}
					if (_destination != null)
						yield return _destination.AsAbstractObject;
				}
			}
		}
	}
}
