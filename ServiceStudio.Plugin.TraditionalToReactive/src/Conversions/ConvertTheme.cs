/*
 * Converts a traditional theme into its reactive counterpart. The base conversion runs first, and
 * then the base theme link is rebuilt by name. The lookup searches the owning module's own
 * reactive themes before the reactive themes exposed through its references.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using NRModel = ServiceStudio.Model.NewRuntime;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Conversions
{
    internal sealed class ConvertTheme : CustomAutoRegistryKindConversion<ConvertTheme>
    {
        public override AbstractObjectKind SourceKind => AbstractThemeKind<Theme.Kind>.Instance;
        public override AbstractObjectKind TargetKind => NRModel::AbstractThemeKind<NRModel.Theme.Kind>.Instance;

        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            base.Convert(obj, converter, sourceAdditionalData, warnings);

            var sourceObject = ObjectOriginAdditionalData.Get(sourceAdditionalData);
            var originalObject = sourceObject.GetSourceObject() as Theme;
            var nrObj = obj as NRModel.Theme;
            // A source theme without a base theme leaves the target's base theme as the base
            // conversion set it.
            if (originalObject.BaseTheme != null)
            {
                // Matching is by name only, and the module's own reactive themes are tried before
                // any referenced ones.
                var nrRefTheme = obj.OwnerESpace.NRThemes.FirstIfSingleOrDefault(x => x.Name == originalObject.BaseTheme.Name);

                if (nrRefTheme != null)
                {
                    nrObj.BaseTheme = nrRefTheme;
                }
                else
                {
                    var refTheme = obj.OwnerESpace.References.SelectMany(x => x.NRReferenceThemes).FirstIfSingleOrDefault(x => x.Name == originalObject.BaseTheme.Name);
                    // Assigned whatever the referenced-theme lookup returns, so this result
                    // replaces any base theme set earlier.
                    nrObj.BaseTheme = refTheme;
                }
            }
        }
    }
}
