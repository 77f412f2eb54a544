using System;

namespace ServiceStudio.PluginAPI
{
    /// <summary>
    /// Specifies the descriptor type.
    /// This attribute must only be defined once per assembly, to specify the plugin descriptor type,
    /// i.e. the type of the class that implements <see cref="PluginDescriptor" />.
    /// </summary>
    /// <example>
    /// Sample code:
    /// <code>
    ///  using ServiceStudio.PluginAPI;
    ///  
    ///  [assembly: Plugin(typeof(MyPluginDescriptor))]
    ///  
    ///  public class MyPluginDescriptor: PluginDescriptor
    ///  {
    ///  }
    /// </code> 
    /// </example>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class PluginAttribute : Attribute
    {
        /// <summary>
        /// type is stored as given, with no check that it derives from PluginDescriptor.
        /// </summary>
        public PluginAttribute(Type type)
        {
            DescriptorType = type;
        }

        /// <summary>
        /// The setter lets the descriptor type be replaced after the attribute has been
        /// constructed.
        /// </summary>
        public Type DescriptorType
        {
            get;
            set;
        }
    }
}
