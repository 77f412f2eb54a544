/*
 * Reads message strings from the assembly's Messages resource through one ResourceManager that all
 * callers share. The overloads that take only a name pass a null culture, which ResourceManager
 * treats as the current UI culture.
 */
using System.Resources;
using System.Globalization;
using System.Reflection;

namespace BridaNia.HubEdition.OSPTool {
	/// <summary>
	/// Helper class to load messages from SR Messages Resources XML.
	/// </summary>
	internal class SR {
		/// <summary>
		/// Marked volatile so that a thread which sees a non-null loader outside the lock also sees
		/// it fully built. The second check inside the lock keeps the count at one instance.
		/// </summary>
		private static volatile SR loader = null;
		private ResourceManager resources;

		internal SR() {
			resources = new ResourceManager("BridaNia.HubEdition.OSPTool.Messages", GetType().Module.Assembly);
		}

		private static SR GetLoader() {
			if (loader == null) {
				lock(typeof(SR)) {
					if (loader == null) {
						loader = new SR();
					}
				}
			}

			return loader;
		}

		public static string GetString(CultureInfo culture, string name) {
			SR sys = GetLoader();
			if (sys == null)
				return null;
			return sys.resources.GetString(name, culture);
		}

		public static string GetString(CultureInfo culture, string name, params object[] args) {
			SR sys = GetLoader();
			if (sys == null)
				return null;
			string res = sys.resources.GetString(name, culture);
			// Formatting happens only when arguments are passed.
			if (args != null && args.Length > 0)
				return string.Format(res, args);
			else
				return res;
		}

		public static string GetString(string name) {
			return GetString(null, name);
		}

		public static string GetString(string name, params object[] args) {
			return GetString(null, name, args);
		}
	}
}
