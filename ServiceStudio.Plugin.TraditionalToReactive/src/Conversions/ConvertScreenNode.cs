/*
 * Converts a legacy web screen into the new screen kind, then copies the title expression,
 * default-screen status and any screen JavaScript. The source screen comes from the origin
 * additional data, while obj is the target itself.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using NRNodes = ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Conversions
{
    internal sealed class ConvertScreenNode : CustomAutoRegistryKindConversion<ConvertScreenNode>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractWebInteractiveContentNodeKind<WebScreen.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return NRNodes.AbstractWebInteractiveContentNodeKind<NRNodes.WebScreen.Kind>.Instance; }
        }

        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            // The title is forced to its default before the base call. The title expression is
            // then set below only when the source has a title.
            converter.ForceDefaultFor(NRNodes.WebScreen.TitlePropertyMetadata);
            base.Convert(obj, converter, sourceAdditionalData, warnings);

            var originalScreen = ObjectOriginAdditionalData.Get(sourceAdditionalData).GetSourceObject() as WebScreen;
            var targetScreen = obj as NRNodes.WebScreen;

            if (originalScreen.Title != null)
            {
                targetScreen.SetTitleExpression(originalScreen.Title.GetText());
            }

            // Finds the first entry marked default among the children of the source screen's
            // parent. Only when that entry targets this source screen does the new screen become
            // the owning eSpace's default screen.
            var webFlow = originalScreen.Parent.AsAbstractObject.GetAllChildrenOfType<WebEntry>().Where(x => x.IsDefault).FirstOrDefault();
            if (webFlow != null && ((BridaNia.Model.UI.Web.IEntry)webFlow).Target == originalScreen)
            {
                targetScreen.OwnerESpace.DefaultScreen = targetScreen;
            }

            if (originalScreen.JavaScript != null && !originalScreen.JavaScript.Value.IsNullOrEmpty())
            {
                // A screen named "Home" yields a script "Converted_Home", and an unnamed one
                // yields "Converted_WebScreen". The script receives the source JavaScript, and the
                // screen gets a dependency on it.
                string scriptName = "Converted_" + (targetScreen.Name.IsNullOrEmpty() ? "WebScreen" : targetScreen.Name);
                var script = new Script(targetScreen.OwnerESpace, scriptName);
                script.JavaScript.Value = originalScreen.JavaScript.Value;
                new ScriptDependency(targetScreen)
                {
                    Dependency = script
                };
            }
        }
    }
}
