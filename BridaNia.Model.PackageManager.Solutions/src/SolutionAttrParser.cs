/*
 * Static facade that passes each manifest attribute string to the matching Xif string extension.
 * Manifest readers in this namespace convert dates, numbers, booleans and keys through this one
 * place.
 */
using BridaNia.Model.Implementation.Extensions.Xif;
using BridaNia.ObjectKeys;
using System;

namespace BridaNia.Model.PackageManager.Solutions {
	public static class SolutionAttrParser {
		public static DateTime GetDateTimeLiteral(String attrValue) => attrValue.GetDateTime();
		public static Int32 GetInteger(string attrValue) => attrValue.GetInteger();
		public static decimal GetDecimal(string attrValue) => attrValue.GetDecimal();
		public static bool GetBoolean(string attrValue) => attrValue.GetBoolean();
		public static ObjectKey GetKey(string attrValue) => attrValue.GetKey();
		public static string GetKeyInDatabaseFormat(string attrValue) => attrValue.GetKeyInDatabaseFormat();
		public static string GetGlobalKeyInDatabaseFormat(string attrValue) => attrValue.GetGlobalKeyInDatabaseFormat();
	}
}
