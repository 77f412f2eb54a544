/*
 * Converts a traditional web block into a reactive one. When the source block carries JavaScript,
 * that code is moved into a new module-level script that the block depends on. The base conversion
 * runs first, so the reactive block already has its name and owning module before the script is
 * attached.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using System;
using System.Collections.Generic;
using ServiceStudio.Import;
using NRScript = ServiceStudio.Model.NRNodes;
using ReferenceNode = ServiceStudio.Model.NewRuntime;
using Node = ServiceStudio.Model.Nodes;

namespace ServiceStudio.Conversions
{
    internal sealed class ConvertWebBlock : CustomAutoRegistryKindConversion<ConvertWebBlock>
    {
        public override AbstractObjectKind SourceKind => Node.AbstractWebInteractiveContentNodeKind<Node.WebBlock.Kind>.Instance;
        public override AbstractObjectKind TargetKind => NRScript.AbstractWebInteractiveContentNodeKind<NRScript.WebBlock.Kind>.Instance;

        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            base.Convert(obj, converter, sourceAdditionalData, warnings);
            
            var nrObj = obj as NRScript.WebBlock;
            var sourceObject = ObjectOriginAdditionalData.Get(sourceAdditionalData);
            var originalObject = sourceObject.GetSourceObject() as Node.WebBlock;
            
            // Null or empty JavaScript produces neither a script nor a dependency.
            if (originalObject!.JavaScript != null && !originalObject.JavaScript.Value.IsNullOrEmpty())
            {
                // For example, a block named "Header" yields the script "Converted_Header", and an
                // unnamed block yields "Converted_WebBlock".
                string scriptName = "Converted_" + (nrObj!.Name.IsNullOrEmpty() ? "WebBlock" : nrObj.Name);
                Script script = new Script(nrObj.OwnerESpace, scriptName);
                script.JavaScript.Value = originalObject.JavaScript.Value;
                // The dependency is created on the block and then pointed at the new script, which
                // links the two.
                ScriptDependency scriptDependency = new ScriptDependency(nrObj);
                scriptDependency.Dependency = script;
            }
        }
    }
}
