/*
 * Converts a traditional web block instance into a reactive one and keeps its name. For sources
 * that are known converted widgets, it repoints the instance at a reactive reference block. The
 * source reference block's original key is looked up in the converted-widgets map. The resulting
 * key is then searched among the reference web blocks of every referenced reactive flow. When
 * found, the instance uses that block, and if a field mapping exists for that key,
 * WidgetFieldMapper copies values from the source instance.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using NRParentWidget = ServiceStudio.Model.NRWebWidgets;
using ParentWidget = ServiceStudio.Model.WebWidgets;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Plugin.TraditionalToReactive;

namespace ServiceStudio.Conversions
{
    internal sealed class ConvertWebBlockInstance : CustomAutoRegistryKindConversion<ConvertWebBlockInstance>
    {
        public override AbstractObjectKind SourceKind => ParentWidget.AbstractWebBlockInstanceKind<ParentWidget.WebBlockInstance.Kind>.Instance;
        public override AbstractObjectKind TargetKind => NRParentWidget.AbstractTopLevelWidgetKind<NRParentWidget.WebBlockInstance.Kind>.Instance;

        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            base.Convert(obj, converter, sourceAdditionalData, warnings);

            var sourceObject = ObjectOriginAdditionalData.Get(sourceAdditionalData);
            var originalObject = sourceObject.GetSourceObject() as ParentWidget.WebBlockInstance;
            var nrObj = obj as NRParentWidget.WebBlockInstance;
            
            // The name is set explicitly from the source instance after the base conversion.
            nrObj.SetName(originalObject.Name);
            
            var sourceWebBlock = originalObject.SourceWebBlock as ReferenceWebBlock;
            // Only reference web blocks whose original key appears in ConvertedWidgets go on.
            // Others keep whatever source block the base conversion assigned.
            if (sourceWebBlock is not null 
                && sourceWebBlock.OriginalKey is { } originalKey 
                && MigrationConstants.ConvertedWidgets.TryGetValue(originalKey, out var converterWidgetKey))
            {
                // Takes the first block with the mapped key across all references and their flows.
                var webBlock = nrObj.OwnerESpace.References
                    .SelectMany(r => r.ReferenceNRWebFlows)
                    .SelectMany(f => f.ReferenceWebBlocks)
                    .FirstOrDefault(b => b.OriginalKey == converterWidgetKey);
                
                // If no referenced block carries the mapped key, the instance is left as the base
                // conversion produced it.
                if (webBlock is not null)
                {
                    nrObj.SourceWebBlock = webBlock;

                    if (MigrationConstants.OUIWidgetFieldMappings.TryGetValue(converterWidgetKey, out var mapping))
                    {
                        WidgetFieldMapper.Apply(originalObject, nrObj, mapping);
                    }
                }
            }
        }
    }
}
