// Left out of the build (see ServiceStudio.Framework.csproj): three overrides of
// WebStyleSheet.FromWebStyleSheetToReferenceWebStyleSheetConversion (WebStyleSheetGenerated.cs) written for another
// design of the reference conversions: FromReferenceableElementToReferenceElementConversion and its bases declare no
// GetReferenceKeyFromUsedObject, StyleSheetCanInlineSource or StyleCanInlineSource, and nothing calls them. Moved here
// unchanged; the built conversion keeps SourceKind/TargetKind.
namespace ServiceStudio.Model {
    public sealed partial class WebStyleSheet {
        public sealed partial class FromWebStyleSheetToReferenceWebStyleSheetConversion {

            protected override BridaNia.ObjectKeys.GlobalObjectKey GetReferenceKeyFromUsedObject (ServiceStudio.Model.Interfaces.IObjectReferredInLightweightExpressions usedObj){
                return usedObj.AsAbstractObject.GetGlobalObjectKey();
            }

            /// <summary>
            /// Neither style sheets nor styles are inlined when converting to a reference.
            /// </summary>
            protected override ServiceStudio.Import.IImportAdditionalData StyleSheetCanInlineSource(string a) {
                return null;
            }

            protected override ServiceStudio.Import.IImportAdditionalData StyleCanInlineSource(string a) {
                return null;
            }
        }
    }
}
