/*
 * Moves the start-index property descriptor to sit directly before the max-records descriptor, at
 * the earlier of their two positions in the list.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Model.PropertyDescriptors;


namespace ServiceStudio.Model
{
	/// <summary>
	/// Helpers to reorder property descriptors.
	/// </summary>
	internal static class ReorderUtils
	{
		public static void ReorderStartIndexAndMaxRecords( this List<IPropertyDescriptor> properties, IPropertyDescriptor startIndexPropertyDescriptor, IPropertyDescriptor maxRecordsPropertyDescriptor )
		{
			int latestIndex = properties.IndexOf( startIndexPropertyDescriptor );
			int secondLatestIndex = properties.IndexOf( maxRecordsPropertyDescriptor );

			// Nothing changes if either descriptor is missing.
			if ( latestIndex >= 0 && secondLatestIndex >= 0 && latestIndex != secondLatestIndex )
			{
				var latestProp = properties[latestIndex];
				var secondLatestProp = properties[secondLatestIndex];
				// Removing the larger index first keeps the smaller one valid: [a, MaxRecords, b,
				// StartIndex] becomes [a, b], then [a, StartIndex, MaxRecords, b].
				properties.RemoveAt( Math.Max( secondLatestIndex, latestIndex ) );
				properties.RemoveAt( Math.Min( secondLatestIndex, latestIndex ) );
				int minIndex = Math.Min( secondLatestIndex, latestIndex );
				properties.Insert( minIndex, latestProp );
				properties.Insert( minIndex + 1, secondLatestProp );
			}
		}
	}
}
