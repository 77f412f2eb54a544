/*
 * Copies the content of a sample block into a target screen or block and wires its life-cycle
 * events in. CopyBlockContentToScreen follows a fixed order. It first tags each event handler
 * action of the source block with hidden text metadata that holds the event property name, so the
 * tag travels with the duplicates. It then duplicates the children, adds to each of the target's
 * event actions a call to the matching copied action, appends the block CSS, and strips the tags
 * from the copies. Last, it may move the first widget into the real drop parent, marks that
 * widget, and records each step's time in the statistics.
 */
using ServiceStudio.PluginAPI;
using System;
using System.Collections.Generic;
using System.Reflection;
using BridaNia.Model;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using System.Diagnostics;
using BridaNia.RuntimeCommon;
using System.Linq;

namespace ServiceStudio.Plugin.SampleBlocks;

public class SampleBlockInstantiateHelper
{
    /// <summary>
    /// Name of the temporary hidden text metadata whose value is an event property name; it links a
    /// copied action back to the life-cycle event it handled in the source block.
    /// </summary>
    private const string LifeCycleEventDestinationMetadata = "tmp_LifeCycleEvent_Destination";

    /// <summary>
    /// Returns the objects created in the target. widgetInParent is the widget the caller returns
    /// as the dropped object.
    /// </summary>
    internal static IEnumerable<IObjectSignature> CopyBlockContentToScreen(IObject parent, IObject targetScreenOrBlock, IMobileBlock originalBlock, SampleBlockTelemetry.InstantiationStatistics statistics, out IMobileWidget widgetInParent)
    {
        // Selects, by reflection on the block's model interface, every property whose type is
        // exactly IUILifeCycleEvent; the query is lazy and runs again in each later loop.
        var eventProperties = ((IObjectSignature)originalBlock).GetInterface().GetProperties()
            .Where(prop => prop.PropertyType == typeof(IUILifeCycleEvent));

        // This is done so that we only Merge Life Cycles Events already created by the llm. We do not create them
        AddTemporaryLifeCycleEventDestinationMetadata(originalBlock, eventProperties);

        // Must come after the tagging above, so the copies carry the metadata that MergeEvents
        // searches for.
        var createdObjects = CopyBlockChildrenToScreen(targetScreenOrBlock, originalBlock, out var duration);
        MergeEvents(targetScreenOrBlock, originalBlock, eventProperties, createdObjects, out var durationMergeEvents);
        ApplyBlockCSS(targetScreenOrBlock, originalBlock, out var durationMergeCss);
        // Cleanup comes after MergeEvents, which still needs the tags to find each copied handler
        // action.
        CleanTemporaryLifeCycleEventDestinationMetadata(createdObjects);

        var durationMoveToParent = TimeSpan.Zero;
        // The first copied widget stands for the whole dropped content; First() throws if the copy
        // yields no widget.
        widgetInParent = createdObjects.OfType<IMobileWidget>().First();
        if(parent != targetScreenOrBlock)
        {
            // When the drop target is a widget inside a screen, the content is duplicated at the
            // screen root and then moved under the real parent; every copied widget is then
            // removed from the result and only the moved one is added.
            widgetInParent = MoveUIFromScreenRootToParent(parent, widgetInParent, out durationMoveToParent);
            // Return the created Widget (Block Container) instead of the screen root child (Which is not visible to the user)
            createdObjects = createdObjects.Where(e => e is not IMobileWidget).Append(widgetInParent);
        }

        MarkNewWidgetWithAcceleratorMetadata(widgetInParent, originalBlock.Name);

        statistics.CopyDuration = duration;
        statistics.MergeLifeCycleEventsDuration = durationMergeEvents;
        statistics.CopyCSSDuration = durationMergeCss;
        statistics.MoveToParentDuration = durationMoveToParent;
        return createdObjects;
    }

    /// <summary>
    /// Duplicates every child except life-cycle events and metadata; duration covers only the
    /// Duplicate call.
    /// </summary>
    private static IEnumerable<IObjectSignature> CopyBlockChildrenToScreen(IObject targetScreenOrBlock, IMobileBlock originalBlock, out TimeSpan duration)
    {
        Stopwatch sw = Stopwatch.StartNew();
        var copiedChildren = targetScreenOrBlock.Duplicate(originalBlock.Children.Where(n => n is not IUILifeCycleEvent and not IMetadata));
        sw.Stop();
        duration = sw.Elapsed;

        return copiedChildren;
    }

    /// <summary>
    /// Calls MergeEvent once per event property of the source block, passing the property name so
    /// that the target's property of the same name can be found.
    /// </summary>
    private static void MergeEvents(IObject targetScreenOrBlock, IMobileBlock originalBlock, IEnumerable<PropertyInfo> blockEventProperties, IEnumerable<IObjectSignature> copiedObjects, out TimeSpan duration)
    {
        Stopwatch sw = Stopwatch.StartNew();

        foreach (var blockEventProperty in blockEventProperties)
        {
            var blockLifeCycleEvent = (IUILifeCycleEvent)blockEventProperty.GetValue(originalBlock);
            MergeEvent(blockEventProperty.Name, blockLifeCycleEvent, targetScreenOrBlock, originalBlock, copiedObjects);
        }

        sw.Stop();
        duration = sw.Elapsed;
    }

    private static void MergeEvent(String propertyName, IUILifeCycleEvent blockLifeCycleEvent, IObject screen, IMobileBlock block, IEnumerable<IObjectSignature> copiedObjects)
    {
        // A target type that has no property with this name is left unchanged.
        var lifeCycleEvent = ((IObjectSignature)screen).GetInterface().GetProperty(propertyName);
        if (lifeCycleEvent == null)
            return;

        var lifeCycleEventValue = (IUILifeCycleEvent)lifeCycleEvent.GetValue(screen);
        var screenEventDestination = lifeCycleEventValue.Destination;

        var blockEventDestination = blockLifeCycleEvent.Destination;
        // If the target has no handler action but the block has one, a new target action named
        // after the property, with Start linked to End, is created and set as the handler, so the
        // call node has a flow to join.
        if (screenEventDestination == null && blockEventDestination != null)
        {
            // We create the nodes inside the block because the Life Cycle Events in an LLM-Generated Block do not have these nodes
            var destination = CreateActionWithStartAndEndNodes(screen, propertyName);
            lifeCycleEventValue.Destination = destination;
            screenEventDestination = destination;
        }

        InnerMergeEvent(propertyName, block, (IAction)screenEventDestination, (IAction)blockEventDestination, copiedObjects);
    }

    private static void InnerMergeEvent(String eventName, IMobileBlock block, IAction screenEventDestination, IAction blockEventDestination, IEnumerable<IObjectSignature> copiedObjects)
    {
        // A block event with no handler action adds nothing.
        if (blockEventDestination == null)
        {
            return;
        }

        // The copied action is found by its tag and renamed, e.g. block Card and event property
        // OnRender give Card_OnRender; the call node gets the same name.
        var destinationAction = FindLifeCycleEventDestination(copiedObjects, eventName);
        destinationAction.Name = $"{block.Name}_{eventName}";

        var newActionNode = screenEventDestination.CreateNode<IExecuteClientActionNode>();
        newActionNode.Action = destinationAction;
        newActionNode.Name = destinationAction.Name;

        IEndNode endDestination = screenEventDestination.Nodes.OfType<IEndNode>().FirstOrDefault();

        // Start node and end node create a circular dependency where the start node only connects to the end node, hence, we only want to handle start nodes with 1 outgoing connector
        // Because of this, if there is no End node, we can only have a Start or If Node, which already have an outgoing connection
        if (endDestination == null)
        {
            return;
        }

        // Only End's first incoming connector is redirected, so Start -> End becomes Start ->
        // Card_OnRender call -> End; any other incoming connector still points at End.
        var incomingConnector = endDestination.IncomingConnectors.First();

        // The order should be the following: <start_action_node> -(1)> <<start_destination>.Source -(2)> <new_action_node> -(3)> <<start_destination>.Target
        // (3) Add Destination
        newActionNode.Target = endDestination;
        // (2) Change from <start_destination>.Source - (1) >  <start_destination>.Target
        // to <start_destination>.Source - (2) >  <new_action>
        incomingConnector.Target = newActionNode;

        // Lays the new node out below the node that fed End, and End below the new node.
        newActionNode.Below(incomingConnector.Source);
        endDestination.Below(newActionNode);
    }

    /// <summary>
    /// Creates a screen action on a screen or block target, adds a Start node and an End node,
    /// links Start to End and places End below Start.
    /// </summary>
    private static IAction CreateActionWithStartAndEndNodes(IObject obj, string name)
    {
        var action = obj switch
        {
            IMobileScreen screen => screen.CreateScreenAction(name),
            IMobileBlock block => block.CreateScreenAction(name),
            _ => null
        };

        var startNode = action.CreateNode<IStartNode>();
        var endNode = action.CreateNode<IEndNode>();
        startNode.Target = endNode;
        endNode.Below(startNode);

        return action;
    }

    private static void AddTemporaryLifeCycleEventDestinationMetadata(IMobileBlock block, IEnumerable<PropertyInfo> properties)
    {
        foreach (var property in properties)
        {
            var lifeCycleEvent = (IAction)((IUILifeCycleEvent)property.GetValue(block)).Destination;
            if (lifeCycleEvent != null)
            {
                // Each handler action in the source block gets a fresh GUID name, and gets a
                // hidden tag holding the property name unless an unmanaged tag of that name
                // already exists.
                lifeCycleEvent.Name = Guid.NewGuid().ToString();
                if (lifeCycleEvent.Metadata.FirstOrDefault(m => m.Name == LifeCycleEventDestinationMetadata && m.ManagedBy.IsNullOrEmpty()) == null)
                {
                    var metadata = lifeCycleEvent.CreateMetadata<ITextMetadata>(LifeCycleEventDestinationMetadata);
                    metadata.Value = property.Name;
                    metadata.Hidden = true;
                }
            }
        }
    }

    private static IAction FindLifeCycleEventDestination(IEnumerable<IObjectSignature> objects, string eventName)
    {
        // Returns the first copied action tagged with eventName; First throws when none matches.
        return (IAction)objects.First(e => e is IAction b && IsLifeCycleEventDestinationAction(b, eventName));
    }

    private static bool IsLifeCycleEventDestinationAction(IAction action, string eventName)
    {
        return action.Metadata.Any(m => m.Name == LifeCycleEventDestinationMetadata && ((ITextMetadata)m).Value == eventName);
    }

    private static void CleanTemporaryLifeCycleEventDestinationMetadata(IEnumerable<IObjectSignature> copiedObjects)
    {
        var destinationActions = copiedObjects.Where(obj => obj is IAction);
        foreach (var destinationAction in destinationActions)
        {
            // Deletes the first tag on each copied action; actions without a tag are skipped by
            // the null-conditional call.
            var metadata = ((IAction)destinationAction).Metadata.FirstOrDefault(m => m.Name == LifeCycleEventDestinationMetadata);
            metadata?.Delete();
        }
    }

    /// <summary>
    /// Appends the source block's style sheet to the target's with a blank line between them, or
    /// sets it when the target's sheet is empty; an empty source sheet, or a target that is neither
    /// a screen nor a block, changes nothing.
    /// </summary>
    private static void ApplyBlockCSS(IObject targetScreenOrBlock, IMobileBlock originalBlock, out TimeSpan duration)
    {
        Stopwatch sw = Stopwatch.StartNew();

        var blockStyleSheet = originalBlock.StyleSheet;
        if (!blockStyleSheet.IsNullOrEmpty())
        {
            if (targetScreenOrBlock is IMobileScreen targetScreen)
            {
                if (!targetScreen.StyleSheet.IsNullOrEmpty())
                {
                    targetScreen.StyleSheet += $"{Environment.NewLine}{Environment.NewLine}{blockStyleSheet}";
                }
                else
                {
                    targetScreen.StyleSheet = blockStyleSheet;
                }
            }
            else if (targetScreenOrBlock is IMobileBlock targetBlock)
            {
                if (!targetBlock.StyleSheet.IsNullOrEmpty())
                {
                    targetBlock.StyleSheet += $"{Environment.NewLine}{Environment.NewLine}{blockStyleSheet}";
                }
                else
                {
                    targetBlock.StyleSheet = blockStyleSheet;
                }
            }
        }

        sw.Stop();
        duration = sw.Elapsed;
    }

    private static IMobileWidget MoveUIFromScreenRootToParent(IObject parent, IMobileWidget widget, out TimeSpan duration)
    {
        Stopwatch sw = Stopwatch.StartNew();
        // The object returned by the move, not the original widget, is what later steps mark and
        // return.
        var widgetInParent = (IMobileWidget)PluginProvider.ModelServices.MoveObject(widget, parent);
        sw.Stop();
        duration = sw.Elapsed;

        return widgetInParent;
    }

    /// <summary>
    /// Adds a hidden unmanaged WasAccelerator flag set to true only if one is absent; reuses or
    /// creates a hidden AcceleratorName entry and always overwrites it with the source block name.
    /// </summary>
    private static void MarkNewWidgetWithAcceleratorMetadata(IMobileWidget widgetInParent, string acceleratorName)
    {
        if (widgetInParent.Metadata.FirstOrDefault(m => m.Name == "WasAccelerator" && m.ManagedBy.IsNullOrEmpty()) == null)
        {
            var newMetadata = widgetInParent.CreateMetadata<IBooleanMetadata>("WasAccelerator");
            newMetadata.Hidden = true;
            newMetadata.Value = true;
        }
        var acceleratorNameMetadata = widgetInParent.Metadata.FirstOrDefault(m => m.Name == "AcceleratorName" && m.ManagedBy.IsNullOrEmpty());
        if (acceleratorNameMetadata == null)
        {
            acceleratorNameMetadata = widgetInParent.CreateMetadata<ITextMetadata>("AcceleratorName");   
        }
        acceleratorNameMetadata.Hidden = true;
        ((ITextMetadata)acceleratorNameMetadata).Value = acceleratorName;
    }
}
