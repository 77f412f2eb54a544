/*
 * Reports who installed the tool and what it is: an installer id read from the local-machine
 * registry, and a product name and version read from assembly metadata.
 */
using System;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using BridaNia.RuntimeCommon;
using Files = BridaNia.RuntimeCommon.FileSystemUtils;
using System.Net.NetworkInformation;
using System.Diagnostics;
using System.Reflection;
using BridaNia.ObjectKeys;
using BridaNia.Communication;

namespace BridaNia.HubEdition.OSPTool
{
	internal static class BridaNiaInstallation
	{
		public const string InstallerRegistryKey = "Software\\BridaNia\\Installer";

		private const string DefaultInstallerId = "ERR_";

		public const string DefaultSerialNumber = "000.000.000.000.000.000.000.000";

		private static string installerId;

		/// <summary>
		/// The lookup runs under a lock on the type. Only error strings are stored in installerId,
		/// so a missing key or an exception is cached, while a value that is found is read from the
		/// registry again on every call.
		/// </summary>
		public static string InstallerId
		{
			get
			{
				lock (typeof(BridaNiaInstallation))
				{
					if (installerId == null)
					{
						try
						{
							using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("Software\\BridaNia\\Installer"))
							{
								if (registryKey == null)
								{
									installerId = "ERR_INSTALLER_KEY_NOT_FOUND";
								}
								else
								{
									return registryKey.GetValue("InstallerId", "ERR_INSTALLER_ID_NOT_FOUND").ToString();
								}
							}
						}
						catch (Exception ex)
						{
							installerId = "ERR_" + ex.GetType().FullName;
						}
					}
					return installerId;
				}
			}
		}

	}

	internal static class ProductInfo
	{
		public static string Version()
		{
			return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
		}

		public static string Name()
		{
			object[] customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), inherit: true);
			string text = ((AssemblyTitleAttribute)customAttributes[0]).Title;
			return text + " " + new Version(typeof(Utils).Assembly.GetCustomAttribute<AssemblyFileVersionAttribute>().Version).ToString(2);
		}
	}
}
