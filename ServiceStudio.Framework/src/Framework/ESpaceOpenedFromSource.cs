namespace ServiceStudio.Framework
{
	/// <summary>
	/// Where a module was opened from.
	/// </summary>
	public enum ESpaceOpenedFromSource { PublishedVersion, OtherVersion, FromFileSystem, Current, DownloadDialog, EspaceBrowser, ForComparison, Foreign, FromEnvironment, LocalFile, Unknown, Unknown_Opened /* chosen: the tree holds no value for this */ }
}
