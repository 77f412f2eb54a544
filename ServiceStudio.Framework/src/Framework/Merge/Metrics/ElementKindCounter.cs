/*
 * Pairs an element string with an integer count, both public, default-initialized fields.
 */
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Framework.Merge.Metrics
{
	public class ElementKindCounter
	{
		public string Element;
		public int Counter;

		public ElementKindCounter()
		{
		}
	}
}
