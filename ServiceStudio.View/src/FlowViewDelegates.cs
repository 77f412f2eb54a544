/*
 * Callback signature for a click on a flow node hint, passing the node key and the click
 * coordinates.
 */
namespace ServiceStudio.View;

public delegate void FlowViewNodeHintClickedEventHandler(string nodeKey, double clickPositionX, double clickPositionY);
