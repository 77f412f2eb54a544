// Left out of the build (see the Compile Remove line in ServiceStudio.Presenter.csproj): members of another
// design moved here from ESpaceTreePresenter.cs; they need names declared nowhere (IThemeElement, Themes,
// AbstractObjectFolder.IsListOf). Without the GetFolder override, themes in merge take the base folder.
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.CrashAPI;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Framework.Merge;
using ServiceStudio.View;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Framework.Commands;
using System.Runtime.CompilerServices;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.Reference;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.PluginAPI;
using ServiceStudio.Merge;
using ServiceStudio.UserSettings;
using BridaNia.RuntimeCommon;
using ServiceStudio.Properties;
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;

namespace ServiceStudio.Presenter;

/// <summary>
/// Holds two tree members. One chooses the folder for theme objects during merge; the other appends
/// an integration-builder node to the ad hoc children of the integrations folder.
/// </summary>
public class ESpaceTreePresenter
{
        // from ESpaceTreePresenter.cs
    protected sealed override TreeFolder<AbstractObject> GetFolder(AbstractObject obj)
    {
        // In merge, a Theme or IThemeElement is filed under the themes list folder of its
        // enclosing Themes object, not the folder the base class picks.
        if (IsMerge &&
            (obj is IThemeElement || obj is Theme))
        {
            var themeOrThemes = obj.GetParent();
            // Climbs parents until it reaches a Themes object or null. An object whose grandparent
            // is Themes stops after two steps.
            while (themeOrThemes is not null and not Themes)
            {
                themeOrThemes = themeOrThemes.GetParent();
            }

            // GetNode is called with true for the Themes object. Its first child whose folder is a
            // list of Theme supplies the folder, and the is { } pattern also rejects a null match.
            if (themeOrThemes is not null &&
                GetNode(themeOrThemes, true).Children.FirstOrDefault(child => (child.Folder as AbstractObjectFolder)?.IsListOf<Theme>() == true) is { } themesFolder)
            {
                return themesFolder.Folder;
            }

            // A merge theme object with no Themes ancestor, or with no matching child folder, gets
            // null; it does not fall back to the base folder.
            return null;
        }

        return base.GetFolder(obj);
    }
        // from ESpaceTreePresenter.cs, GetAdhocChildren (after the type hierarchy children)
    private IEnumerable<IAdhocTreeViewNodeData> AddIntegrationBuilderNode(TreeViewNode<AbstractObject> parentNode, IEnumerable<IAdhocTreeViewNodeData> children)
    {
            // The node is added only when the flag is on and the parent is a folder named as the
            // integrations collection's tree folder. Otherwise children pass through unchanged.
            if (FeaturesProvider.Values.ShowIntegrationBuilderElement && parentNode.IsFolder && parentNode.Folder.Name == CollectionsMetadata.IntegrationsCollection.ESpaceTreeFolder)
            {
                var ibNode = PlatformElementAdhocTreeNodeData.GetIntegrationBuilderPlatformElementNode(GetSpaceFromCio(parentNode));
                // Concat appends the new node after all existing children, so it always comes
                // last.
                children = children.Concat(new IAdhocTreeViewNodeData[] { ibNode });

                // Under a second flag, the new node is passed to AddIntegrationAdhocNodes. This
                // runs here, before the returned sequence is enumerated.
                if (FeaturesProvider.Values.PGE_DisplayIBServerActionsUnderIntegrations)
                {
                    AdhocTreeViewNodeDataProvider.AddIntegrationAdhocNodes(ibNode);
                }
            }

        return children;
    }
// ---- end of moved members ----
}
