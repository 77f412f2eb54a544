/*
 * Resolves named reference objects (an eSpace reference and the structures, web flows, blocks,
 * screens, actions and themes under it) inside an ESpace, and makes sure a local ESpace has them.
 * The Get methods walk down the chain: eSpace reference, then flow where needed, then the item. A
 * null at any step ends the lookup with null. Each Ensure method tries the local ESpace first and,
 * if nothing usable is found, clones the matching reference from a template ESpace into the local
 * one.
 */
using BridaNia.ObjectKeys;
using System;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Commands.LegacyIntelliWarp
{
    public class TemplateReference
    {
        /// <summary>
        /// Each Get method checks its own name with MustBeSet before searching. Block and screen
        /// lookups also go through the flow lookup, so FlowName must be set as well.
        /// </summary>
        public string ESpaceName { get; set; }
        public string FlowName { get; set; }
        public string BlockName { get; set; }
        public string ScreenName { get; set; }
        public string ActionName { get; set; }
        public string ThemeName { get; set; }
        public string StructureName { get; set; }
        public string EntityName { get; set; }

        /// <summary>
        /// When non-null, structure, block, screen, action and theme lookups accept either an
        /// OriginalKey equal to this key or a matching OriginalName. The eSpace and flow lookups
        /// ignore it.
        /// </summary>
        public ObjectKey Key { get; set; }

        /// <summary>
        /// An optional predicate that the Ensure methods apply to a reference found locally. When
        /// it is null, any found reference is accepted.
        /// </summary>
        public Func<ServiceStudio.Model.Interfaces.IObject, bool> InstanceValidator { get; set; }

        private bool ValidateReferenceObject(IObject obj)
        {
            return InstanceValidator == null || InstanceValidator(obj);
        }

        public Reference GetESpaceReference(ESpace eSpace)
        {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(ESpaceName);
            // Matches on Name, not OriginalName, and takes the first match. Every other lookup
            // returns null when this finds nothing.
            return eSpace.References.FirstOrDefault(reference => reference.Name == ESpaceName);
        }

        public ReferenceStructure GetStructureReference(ESpace eSpace)
        {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(StructureName);
            Reference eSpaceReference = GetESpaceReference(eSpace);
            if (eSpaceReference == null)
            {
                return null;
            }

            // Key and name are alternatives, and the first item in sequence order that meets
            // either one wins. For example, with Key K1 and StructureName "Order", an earlier
            // structure keyed K2 but named "Order" is returned ahead of a later one keyed K1.
            return eSpaceReference.ReferenceStructures.FirstOrDefault(structure => (this.Key != null && structure.OriginalKey == this.Key) || structure.OriginalName == StructureName);
        }

        public ReferenceWebFlow GetFlowReference(ESpace eSpace)
        {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(FlowName);
            Reference eSpaceReference = GetESpaceReference(eSpace);
            if (eSpaceReference == null)
            {
                return null;
            }

            // Flows are matched by OriginalName only, so Key plays no part in choosing the flow
            // that block and screen lookups search.
            return eSpaceReference.ReferenceWebFlows.FirstOrDefault(flow => flow.OriginalName == FlowName);
        }

        public ReferenceWebBlock GetBlockReference(ESpace eSpace)
        {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(BlockName);
            ReferenceWebFlow flowReference = GetFlowReference(eSpace);
            if (flowReference == null)
            {
                return null;
            }

            return flowReference.ReferenceWebBlocks.FirstOrDefault(block => (this.Key != null && block.OriginalKey == this.Key) || block.OriginalName == BlockName);
        }

        public ReferenceWebScreen GetScreenReference(ESpace eSpace)
        {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(ScreenName);
            ReferenceWebFlow flowReference = GetFlowReference(eSpace);
            if (flowReference == null)
            {
                return null;
            }

            return flowReference.ReferenceWebScreens.FirstOrDefault(screen => (this.Key != null && screen.OriginalKey == this.Key) || screen.OriginalName == ScreenName);
        }

        public ReferenceAction GetActionReference(ESpace eSpace)
        {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(ActionName);
            Reference eSpaceReference = GetESpaceReference(eSpace);
            if (eSpaceReference == null)
            {
                return null;
            }

            return eSpaceReference.ReferenceActions.FirstOrDefault(action => (this.Key != null && action.OriginalKey == this.Key) || action.OriginalName == ActionName);
        }

        public ReferenceTheme GetThemeReference(ESpace eSpace)
        {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(ThemeName);
            Reference eSpaceReference = GetESpaceReference(eSpace);
            if (eSpaceReference == null)
            {
                return null;
            }

            return eSpaceReference.ReferenceThemes.FirstOrDefault(theme => (this.Key != null && theme.OriginalKey == this.Key) || theme.OriginalName == ThemeName);
        }

        public ReferenceWebBlock EnsureBlockReference(ESpace local, ESpace template)
        {
            // The local result is kept only if it exists and passes InstanceValidator. Otherwise
            // the template's block is cloned into local, and a rejected local block is left in
            // place by this method.
            ReferenceWebBlock blockReference = GetBlockReference(local);

            if (blockReference == null || !ValidateReferenceObject(blockReference))
            {
                // The clone's return value becomes the result.
                blockReference = GetBlockReference(template).CloneToAnotherESpace(local);
            }
            return blockReference;
        }

        public ReferenceWebScreen EnsureScreenReference(ESpace local, ESpace template)
        {
            ReferenceWebScreen screenReference = GetScreenReference(local);

            if (screenReference == null || !ValidateReferenceObject(screenReference))
            {
                // Same pattern as blocks: the template is searched with this instance's names and
                // Key, so a match must exist in the template for the clone to happen.
                screenReference = GetScreenReference(template).CloneToAnotherESpace(local);
            }

            return screenReference;
        }

        public ReferenceAction EnsureActionReference(ESpace local, ESpace template)
        {
            ReferenceAction actionReference = GetActionReference(local);

            // A local action that fails the validator is treated the same as a missing one.
            if (actionReference == null || !ValidateReferenceObject(actionReference))
            {
                actionReference = GetActionReference(template).CloneToAnotherESpace(local);
            }

            return actionReference;
        }

        public ReferenceTheme EnsureThemeReference(ESpace local, ESpace template)
        {
            ReferenceTheme themeReference = GetThemeReference(local);

            // The theme is resolved directly under the eSpace reference, with no flow step.
            if (themeReference == null || !ValidateReferenceObject(themeReference))
            {
                themeReference = GetThemeReference(template).CloneToAnotherESpace(local);
            }

            return themeReference;
        }

        public ReferenceStructure EnsureStructureReference(ESpace local, ESpace template)
        {
            ReferenceStructure structureReference = GetStructureReference(local);

            // The structure lookup needs only ESpaceName and StructureName, because no flow is
            // involved.
            if (structureReference == null || !ValidateReferenceObject(structureReference))
            {
                structureReference = GetStructureReference(template).CloneToAnotherESpace(local);
            }

            return structureReference;
        }
    }
}
