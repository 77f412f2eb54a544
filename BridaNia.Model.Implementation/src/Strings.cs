/*
 * Supplies the text shown to users in two ways: the numbered fields hold strings that code can
 * assign directly, while each property looks its text up through ResourceUtils.GetString with its
 * own key and Implementation.ResourceManager. Only the properties go through the resource manager;
 * the fields return whatever was last assigned to them.
 */
using System.Diagnostics.CodeAnalysis;
using BridaNia.RuntimeCommon;

namespace BridaNia.Model.Implementation {
    /// <summary>
    /// Holds the text shown to users. Each property reads its resource on every access rather than
    /// caching it.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal static class Strings {

        /// <summary>
        /// Text1 to Text33 are static fields that are neither readonly nor backed by a resource, so
        /// any code in the assembly can overwrite them, and the new value is seen by every later
        /// reader.
        /// </summary>
        public static string Text1 = "";
        public static string Text2 = "";
        public static string Text3 = "";
        public static string Text4 = "";
        public static string Text5 = "";
        public static string Text6 = "";
        public static string Text7 = "";
        public static string Text8 = "";
        public static string Text9 = "";
        public static string Text10 = "";
        public static string Text11 = "";
        public static string Text12 = "";
        public static string Text13 = "";
        public static string Text14 = "";
        public static string Text15 = "";
        public static string Text16 = "";
        public static string Text17 = "";
        public static string Text18 = "";
        public static string Text19 = "";
        public static string Text20 = "";
        public static string Text21 = "";
        public static string Text22 = "";
        public static string Text23 = "";
        public static string Text24 = "";
        public static string Text25 = "";
        public static string Text26 = "";
        public static string Text27 = "";
        public static string Text28 = "";
        public static string Text29 = "";
        public static string Text30 = "";
        public static string Text31 = "";
        public static string Text32 = "";
        public static string Text33 = "";

		/// <summary>
		/// Used as a prefix; callers append the collection name directly, so the text must end with
		/// its own separator.
		/// </summary>
		public static string TryingToGetLocalCollectionForUnknownType {
			// The resource is chosen by the key string literal, not by the property name, so
			// renaming a property leaves its lookup unchanged and a mistyped key fails only at run
			// time.
			get { return ResourceUtils.GetString("TryingToGetLocalCollectionForUnknownType", Implementation.ResourceManager); }
		}
		
		public static string TryingToGetReferenceCollectionForUnknownType {
			get { return ResourceUtils.GetString("TryingToGetReferenceCollectionForUnknownType", Implementation.ResourceManager); }
		}

        #region Size Unit properties
        /// <summary>
        /// The size-unit labels feed CssSizeUnits.SizesDisplayName, which fills once when that
        /// class initialises, so those labels keep the resource culture current at that time.
        /// </summary>
        public static string SizeUnitPx {
            // Each size-unit property passes its own key, so adding a unit needs both a new
            // property here and a matching entry in the resource file.
            get { return ResourceUtils.GetString("SizeUnitPx", Implementation.ResourceManager); }
        }
        public static string SizeUnitMm {
            get { return ResourceUtils.GetString("SizeUnitMm", Implementation.ResourceManager); }
        }
        public static string SizeUnitCm {
            get { return ResourceUtils.GetString("SizeUnitCm", Implementation.ResourceManager); }
        }
        public static string SizeUnitIn {
            get { return ResourceUtils.GetString("SizeUnitIn", Implementation.ResourceManager); }
        }
        public static string SizeUnitPt {
            get { return ResourceUtils.GetString("SizeUnitPt", Implementation.ResourceManager); }
        }
        public static string SizeUnitPc {
            get { return ResourceUtils.GetString("SizeUnitPc", Implementation.ResourceManager); }
        }
        public static string SizeUnitEm {
            get { return ResourceUtils.GetString("SizeUnitEm", Implementation.ResourceManager); }
        }
        public static string SizeUnitEx {
            get { return ResourceUtils.GetString("SizeUnitEx", Implementation.ResourceManager); }
        }
        public static string SizeUnitCol {
            get { return ResourceUtils.GetString("SizeUnitCol", Implementation.ResourceManager); }
        }
        public static string SizeUnitChr {
            get { return ResourceUtils.GetString("SizeUnitChr", Implementation.ResourceManager); }
        }
        /// <summary>
        /// Percentage sits in the size-unit region, but its key has no SizeUnit prefix, so a search
        /// for SizeUnit keys will not find it.
        /// </summary>
        public static string Percentage {
            get { return ResourceUtils.GetString("Percentage", Implementation.ResourceManager); }
        }
        #endregion
    }
}
