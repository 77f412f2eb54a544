using System.Collections.Generic;
using System.Linq;
using ServiceStudio.View;

/// <summary>
/// A utility class for getting info from a ContentTreeModel.
/// It does some pre-calculations on the ContentTreeModel.
/// </summary>
class ContentTreeInfo
{
    /// <summary>
    /// The ContentTreeModel
    /// </summary>
    public ContentTreeModel ContentTree { get; }
    /// <summary>
    /// The widget representation of the ContentTreeModel.
    /// </summary>
    public Dictionary<string, WidgetModel> WidgetsByKey { get; }
    /// <summary>
    /// The highest depth of any child placeholder in the tree.
    /// </summary>
    public int MaxWidgetDepth { get; }

    /// <summary>
    /// The highest depth of any blockPlaceholder
    /// </summary>
    public int MaxBlockDepth { get; }

    /// <summary>
    /// Builds a ContentTreeInfo.
    /// </summary>
    /// <param name="contentTreeModel">The content tree model</param>
    /// <param name="widgets">A map connecting the widget ID to each given widget.</param>
    public ContentTreeInfo(ContentTreeModel contentTreeModel, Dictionary<string, WidgetModel> widgets)
    {
        ContentTree = contentTreeModel;
        WidgetsByKey = widgets;
        // Both depths are computed once here, so they reflect the tree as it was when this object
        // was built.
        MaxWidgetDepth = ComputeLastUsedChildrenPlaceholder();
        MaxBlockDepth = ComputeLastUsedBlockPlaceholder();
    }

    /// <summary>
    /// Computes the biggest children placeholder used in the tree.
    /// </summary>
    /// <returns>The biggest placeholder used in the tree.</returns>
    private int ComputeLastUsedChildrenPlaceholder()
    {
        // An empty widget list yields 0; any widget yields at least 1.
        var maxPlaceholderDepth = 0;
        foreach (var widget in ContentTree.widgets)
        {
            ComputeLastUsedChildrenPlaceholderInWidget(widget, 0, ref maxPlaceholderDepth);
        }
        return maxPlaceholderDepth;
    }

    /// <summary>
    /// Computes the biggest placeholder used in the tree.
    /// </summary>
    /// <returns>The biggest placeholder used in the tree.</returns>
    private int ComputeLastUsedBlockPlaceholder()
    {
        var maxBlockPlaceholderDepth = 0;
        foreach (var block in ContentTree.blocks)
        {
            ComputeLastUsedChildrenPlaceholderInBlock(block, 0, ref maxBlockPlaceholderDepth);
        }
        return maxBlockPlaceholderDepth;
    }

    /// <summary>
    /// Compute the biggest placeholder used in a widget.
    /// </summary>
    /// <param name="widget"></param>
    /// <param name="currentDepth"></param>
    /// <param name="maxPlaceholderDepth"></param>
    private void ComputeLastUsedChildrenPlaceholderInWidget(WidgetModel widget, int currentDepth, ref int maxPlaceholderDepth)
    {
        // A widget counts one level below its parent, so a top-level widget gives depth 1.
        int currentPlaceholderDepth = currentDepth + 1;
        UpdateMaxPlaceholderDepth(currentPlaceholderDepth, ref maxPlaceholderDepth);

        // A widget without placeholders adds no extra level.
        if (widget.placeholders == null || widget.placeholders.Any() == false)
            return;

        // The placeholder adds its own level before its children, so children sit two levels below
        // their parent widget. Example: a top-level widget with a child gives 1, then 2 for the
        // placeholder, then 3 for the child.
        var currentPlaceholderDepthinternal = currentPlaceholderDepth + 1;
        UpdateMaxPlaceholderDepth(currentPlaceholderDepthinternal, ref maxPlaceholderDepth);


        foreach (var placeholderContent in widget.placeholders)
        {
            foreach (var child in placeholderContent.children)
            {
                ComputeLastUsedChildrenPlaceholderInWidget(child, currentPlaceholderDepthinternal, ref maxPlaceholderDepth);
            }
        }
    }

    private static void UpdateMaxPlaceholderDepth(int currentPlaceholderDepth, ref int maxPlaceholderDepth)
    {
        if (currentPlaceholderDepth > maxPlaceholderDepth)
            maxPlaceholderDepth = currentPlaceholderDepth;
    }

    /// <summary>
    /// Compute the biggest placeholder used in a block.
    /// </summary>
    /// <param name="block"></param>
    /// <param name="currentDepth"></param>
    /// <param name="maxPlaceholderDepth"></param>
    private void ComputeLastUsedChildrenPlaceholderInBlock(BlockModel block, int currentDepth, ref int maxPlaceholderDepth)
    {
        // A block counts one level, and its children are visited starting from that level, not
        // from a placeholder level; a top-level block's child widget therefore gets depth 2.
        int currentPlaceholderDepth = currentDepth + 1;

        foreach (var child in block.children)
        {
            ComputeLastUsedChildrenPlaceholderInWidget(child, currentPlaceholderDepth, ref maxPlaceholderDepth);
        }

        // Recorded after the children, so an empty block still counts as depth 1.
        UpdateMaxPlaceholderDepth(currentPlaceholderDepth, ref maxPlaceholderDepth);
    }
}
