namespace ServiceStudio.Framework
{
	/// <summary>
	/// Where a module was opened from.
	/// </summary>
	public enum ESpaceOpenedFromSource { PublishedVersion, OtherVersion, FromFileSystem }
}
