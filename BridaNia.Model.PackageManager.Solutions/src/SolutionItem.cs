/*
 * Holds one entry of a solution archive with its bytes in memory; since this is a struct, Dispose
 * clears Content only in the copy it is called on.
 */
using ICSharpCode.SharpZipLib.Zip;
using BridaNia.Zip;
using System;

namespace BridaNia.Model.PackageManager.Solutions {
	public struct SolutionItem : IDisposable{
		public string Filename;
		public bool IsDirectory;
		public DateTime DateTime;
		public int CompressedSize;
		public Byte[] Content;
		public int UnCompressedSize;
		public bool IsManifest;

		public override string ToString() {
			return Filename;
		}

		public void Dispose() {
			Content = null;
		}
	}
}
