/*
 * Turns a dictionary whose keys are the decimal strings "0", "1" and so on into a typed array in
 * key order.
 */
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace ServiceStudio.WPFExtensions
{
	/* ----------------------------------------------------------------

	  WebViewConversions.cs - CEF Data Binding Conversion Helper

	  -- Adds:
	  - ToArray<T>: Convert CEF Dictionary into real array

	  --------------------------------------------------------------- */

    public static class WebViewConversions
    {
        /// <summary>
        /// Reads keys "0" through Count-1 in order, so {"0": a, "1": b} gives [a, b]. A null
        /// dictionary gives an empty array. A gap in the keys throws KeyNotFoundException, and a
        /// value not of type T throws on the cast.
        /// </summary>
        public static T[] ToArray<T>(this Dictionary<string, object> obj)
        {
            if (obj == null)
                return new T[0];

            var array = new T[obj.Count];
            for (var i = 0; i < obj.Count; i++)
            {
                array[i] = (T)obj[i.ToString()];
            }

            return array;
        }
    }
}
