using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Framework.Merge.Metrics
{
	public class TextConflict
	{
		/// <summary>
		/// StartLine and EndLine bound the textual conflict. The flags below record how the
		/// conflict was handled.
		/// </summary>
		public int StartLine;        // Line where the textual conflict begins
		public int EndLine;        // Line where the textual conflict ends
		public bool IsEdited;        // flag signaling whether this conflict was edited
		public bool IsChecked;        // flag signaling whether this conflict was checked
		public bool IsImported;        // flag signaling whether this conflict was imported
		public bool IsResolved;        // flag signaling whether this conflict was resolved
	}
}
