/*
 * Exposes a read-only flag that nothing here assigns, so it stays false.
 */
namespace ServiceStudio.Common {
	public static class ProfileMode {

		public static readonly bool IsActive;
	}
}
