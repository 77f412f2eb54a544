/*
 * Holds platform error codes for a locked file and for insufficient quota, with one nested class
 * each for Windows and macOS.
 */
namespace ServiceStudio.Common {
	static class ErrorCodes {
		internal static class Windows {
			public const int FileLocked = unchecked((int)0x80070020); // -2147024864
			public const int NotEnoughQuota = 1816;
		}

		internal static class MacOS {
			public const int FileLocked = 35;
			public const int NotEnoughQuota = -620;
		}
	}
}
