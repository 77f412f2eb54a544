/*
 * Kinds of user input a user event can report; None marks no interaction.
 */
namespace BridaNia.GuidedTour.Framework
{
    public enum GuidedTourUserInteractionType
    {
        None,
        LeftClick,
        RightClick,
        DoubleClick,
        KeyPress,
        Scroll,
        DragDrop,
        TextInput
    }
}
