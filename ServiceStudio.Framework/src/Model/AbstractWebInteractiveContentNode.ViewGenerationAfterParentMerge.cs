/*
 * Raises the view generation counters of a JavaScript node after its parent has been merged: first
 * the node's own generation, then those of its child collections.
 */
using BridaNia.Internal.Db;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.UI;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Expressions;
using C5;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
		public abstract partial class AbstractWebInteractiveContentNode : AbstractWebContentNode {
		    private static void UpdateChildrenViewGenerationAfterParentMerge(NRNodes.JavascriptNode jsNode) {
				// The node's own counter is raised before its child collections' counters. Raising
				// both means code that compares the node or any of its collections against an
				// earlier generation sees a change.
				jsNode.IncreaseViewGeneration();
				jsNode.IncreaseChildCollectionsViewGeneration();
			}
		}
	}
}
