namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    using System.Collections.Generic;
    using ServiceStudio.Model;
    using static ServiceStudio.Model.Flows;
    using static ServiceStudio.Model.Nodes;
    using static ServiceStudio.Model.Variables;
    using ServiceStudio.Plugin.TraditionalToReactive.Helpers;

    /// <summary>Detaches and reattaches divergent targets during run extraction.</summary>
    internal static class DivergentBranchRelocator
    {
        /// <summary>Suffix of the boolean output that marks the path towards a relocated target.</summary>
        private const string RelocationFlagSuffix = "RanOnServer";

        /// <summary>Keeps the shared downstream target connected while the extraction removes its old parent links.</summary>
        internal static ErrorHandler CreateAnchor(AbstractFlow flow, AbstractNode target)
        {
            // The anchor holds an incoming link to target so it is not left orphaned while its
            // parents are rewired.
            ErrorHandler anchor = new ErrorHandler(flow, $"(anchor) keep '{target.Name}' connected");
            anchor.LinkTo(target);
            return anchor;
        }

        /// <summary>Detaches the attachment links from target and points them at a new Assign marker.</summary>
        internal static Assign Detach(IReadOnlyList<AbstractLink> attachmentLinks, AbstractNode target, AbstractNode pivot, AbstractFlow flow, string markerLabel, out AbstractNode anchor)
        {
            anchor = CreateAnchor(flow, target);
            Assign marker = new Assign(flow) { Label = markerLabel };
            // The marker takes the target's position so the rewired flow keeps its layout.
            EspaceUtils.CopyNodeCoordinates(target, marker, true);
            foreach (AbstractLink link in attachmentLinks) { link.TargetNode = marker; }
            // After marking the path, flow continues to the pivot, which every path out of the
            // extracted action shares.
            marker.LinkTo(pivot);
            return marker;
        }

        /// <summary>Moves target behind the relocated action's call-site boolean and drops the anchor.</summary>
        internal static AbstractNode Reattach(Assign marker, AbstractNode target, AbstractNode anchor, UserAction extractedAction, ExecuteAction bundleCallSite, AbstractLink continuationLink, HashSet<string> existingOutputParamNames)
        {
            // The name is made unique against outputs already on the action, and then added to
            // that set so later relocations in the same action do not collide.
            string outputParameterName = EspaceUtils.GenerateUniqueName(target.Name + RelocationFlagSuffix, existingOutputParamNames);
            GenericOutputParameter outputParameter = new GenericOutputParameter(extractedAction, outputParameterName)
            {
                Type = BasicTypes.GetBooleanType(extractedAction.OwnerESpace)
            };
            existingOutputParamNames.Add(outputParameter.Name);

            Assignment assignment = new Assignment(marker);
            assignment.SetVariable(outputParameter.Name);
            // The flag is only ever set to True on the marker path; on other paths it keeps the
            // default value of the output.
            assignment.SetValue("True");

            If onlyFallbackIf = new If(bundleCallSite.Parent);
            EspaceUtils.CopyNodeCoordinates(bundleCallSite, onlyFallbackIf, true);
            onlyFallbackIf.SetCondition($"{bundleCallSite.Name}.{outputParameter.Name}");

            AbstractNode formerContinuation = continuationLink.TargetNode;
            // The If is inserted after the call site: its first link leads to the relocated target
            // when the flag is set, its second to the old continuation.
            continuationLink.TargetNode = onlyFallbackIf;
            onlyFallbackIf.LinkTo(target);
            onlyFallbackIf.LinkTo(formerContinuation);

            // The anchor is removed only once target has a real parent again, through the If.
            anchor.Delete();
            return onlyFallbackIf;
        }
    }
}
