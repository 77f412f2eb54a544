/*
 * Display mode that adds nothing to the base, so its playbook id stays Default and its hook stays
 * empty.
 */
namespace ServiceStudio.View.DriftChats.DisplayModes;

public class Minimized : DisplayMode
{
}
