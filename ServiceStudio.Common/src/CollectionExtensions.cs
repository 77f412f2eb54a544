/*
 * Merges two string-keyed dictionaries into a new one in which values from dic2 win on shared
 * keys. If either argument is null, the other is returned as is, not copied.
 */
using System.Collections.Generic;

namespace ServiceStudio.Common
{
	public static class CollectionExtensions
	{
		public static IDictionary<string, object> Merge(this IDictionary<string, object> dic1, IDictionary<string, object> dic2)
		{
			if (dic1 == null)
			{
				return dic2;
			}

			if (dic2 == null)
			{
				return dic1;
			}

			var mergedDictionary = new Dictionary<string, object>(dic1);

			foreach (var item in dic2)
			{
				mergedDictionary[item.Key] = item.Value;
			}

			return mergedDictionary;
		}
	}
}
