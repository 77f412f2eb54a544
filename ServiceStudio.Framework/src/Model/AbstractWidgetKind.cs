using System.Linq;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;


namespace ServiceStudio.Model
{
   /// <summary>
   /// Abstract class of all widget kinds.
   /// </summary>          
    public abstract class AbstractWidgetKind : AbstractObjectKind, IWidgetKind, IDraggableType
    {
        /// <summary>
        /// Explicit implementation exposes only the image file of the icon through IWidgetKind.
        /// </summary>
        string IWidgetKind.Icon => Icon.ImageFile;

        /// <summary>
        /// When returning true, it means that widgets can only have a key to be distinguished from other widgets.
        /// Therefore, it can only be converted to equivalent widgets that have the same mandatory properties and keys.
        /// For example, If a UserProfile Full Name property is set, it can only be converted to a "UserProfileByName".
        /// </summary>
        public virtual bool MustBeMatchedByKey => false;

        /// <summary>
        /// When returning true, it means the widget renders a tag and the tag name is user-defined.
        /// </summary>
        public virtual bool CanChangeTagName => false;
    }
}
