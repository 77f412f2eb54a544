/*
 * Event arguments for a request to open an editor. They carry either an object with one of its
 * property descriptors or a single custom payload, and HandledEventArgs adds the Handled flag a
 * handler can set.
 */
using System.ComponentModel;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Presenter;

public class OpenEditorRequestedEventArgs : HandledEventArgs
{
    private readonly AbstractObject obj;
    private readonly PropertyDescriptor propertyDescriptor;
    private readonly object customData;

    public OpenEditorRequestedEventArgs(AbstractObject obj, PropertyDescriptor propertyDescriptor) : base()
    {
        this.obj = obj;
        this.propertyDescriptor = propertyDescriptor;
    }

    /// <summary>
    /// With this constructor Obj and PropertyDescriptor stay null; the other constructor leaves
    /// CustomData null.
    /// </summary>
    public OpenEditorRequestedEventArgs(object customData) : base()
    {
        this.customData = customData;
    }

    public AbstractObject Obj
    {
        get { return obj; }
    }

    public PropertyDescriptor PropertyDescriptor
    {
        get { return propertyDescriptor; }
    }

    public object CustomData
    {
        get { return customData; }
    }
}
