namespace ServiceStudio.Plugin.NRWidgets.Enumerations
{
    /// <summary>
    /// Kinds of file an upload widget may accept; Any is the widest choice.
    /// </summary>
    public enum Accept
    {
        Image,
        Video,
        Any
    }

    public enum Align
    {
        /// <summary>
        /// Default is kept apart from Left, so the two can be told apart.
        /// </summary>
        Default,
        Left,
        Center,
        Right
    }

    public enum DropdownMode
    {
        Text,
        Custom
    }

    public enum IconSize
    {
        /// <summary>
        /// FontSize is the base size; the other values are multiples of it.
        /// </summary>
        FontSize,
        Twotimes,
        Threetimes,
        Fourtimes
    }

    public enum InputType
    {
        Text,
        Password,
        Number,
        Time,
        Date,
        Datetime,
        Phone,
        Email,
        Search,
        // A widget whose type was never chosen (InputDescriptor.SetInputTypeWhenNeeded). // chosen: the tree holds no value for this
        Default,
        // HTML input types the Traditional-to-Reactive plugin (ServiceStudio.Plugin.TraditionalToReactive) gives converted inputs. // chosen: the tree holds no value for this
        Button,
        CheckBox,
        Hidden
    }

    public enum Mode
    {
        Default,
        Custom,
        // The list modes older modules stored (Upgrader_9_10_0_8). // chosen: the tree holds no value for this
        List,
        Grid
    }

    /// <summary>
    /// Named Type, the same as System.Type, so files using both namespaces need a qualified name.
    /// </summary>
    public enum Type
    {
        Static,
        External,
        Binary
    }

    /// <summary>
    /// The icons of the embedded icon catalog (IconResources/icons.json), by id; a '-' of an id is a '_' here.
    /// </summary>
    public enum IconName
    {
        flag,
        camera,
        paperclip,
        video_camera,
        sort_desc
    }
}
