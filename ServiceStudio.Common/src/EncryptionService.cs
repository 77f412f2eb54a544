/*
 * Static access point for an IEncryptionService that is built lazily from a factory registered
 * with SetInstance. The factory runs, under the lock, on the first read of Instance after
 * registration, and is then dropped. Registering again replaces the instance the next time it is
 * used. Encrypt and Decrypt call ToString on the argument and, when a wrapper was registered, run
 * the work through that wrapper.
 */
using BridaNia.ServiceStudio.Encryption;
using BridaNia.RuntimeCommon;

using System;

namespace ServiceStudio.Common
{
	public static class EncryptionService
	{
		static readonly object Locker = new object();
		static IEncryptionService instance;
		static Func<IEncryptionService> constructor;
		static Func<Func<string>, string> skipHangDetection;

		[System.Diagnostics.DebuggerNonUserCode]
		static IEncryptionService Instance {
			[System.Diagnostics.DebuggerNonUserCode]
			get {
				lock (Locker) {
					if (constructor != null) {
						instance = constructor();
						constructor = null;
					}
					return instance;
				}
			}
		}

		public static void SetInstance(Func<IEncryptionService> ctor, Func<Func<string>, string> skipHangDetectionWrapper) {
			lock (Locker) {
				constructor = ctor;
			}
			skipHangDetection = skipHangDetectionWrapper;
		}

		public static string Encrypt(object text) {
			if (skipHangDetection != null)
				return skipHangDetection(() => Instance.Encrypt(text.ToString()));
			else
				return Instance.Encrypt(text.ToString());
		}

		public static string Decrypt(object text) {
			if (skipHangDetection != null)
				return skipHangDetection(() => Instance.Decrypt(text.ToString()));
			else
				return Instance.Decrypt(text.ToString());
		}
	}
}
