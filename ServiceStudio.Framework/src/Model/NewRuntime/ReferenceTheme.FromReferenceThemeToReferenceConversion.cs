/*
 * Defines how a reference theme converts to a Reference: the source and perceived target kinds are
 * both the reference-theme kind, while the actual target kind is the Reference kind.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model.NewRuntime {
	partial class ReferenceTheme {

		sealed public class FromReferenceThemeToReferenceConversion : FromTopLevelReferenceElementToReferenceConversion<FromReferenceThemeToReferenceConversion> {
			public override AbstractObjectKind SourceKind {
				get {
					return AbstractThemeKind<ReferenceTheme.Kind>.Instance;
				}
			}
			
			public override AbstractObjectKind TargetKind {
				get {
					return AbstractObjectKind<Reference.Kind>.Instance;
				}
			}

			/// <summary>
			/// The perceived target stays the theme kind even though TargetKind is the Reference
			/// kind.
			/// </summary>
			public override AbstractObjectKind PerceivedTargetKind {
				get {
					return AbstractThemeKind<ReferenceTheme.Kind>.Instance;
				}
			}
		}
	}
}
