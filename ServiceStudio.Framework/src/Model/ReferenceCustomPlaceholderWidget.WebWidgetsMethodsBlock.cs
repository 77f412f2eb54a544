using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using C5;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;

#if PLUGIN_API
using ServiceStudio.Model.Interfaces.RuntimeModelDefinition;
using System.Yaml.Syntax;
using System.Yaml.Serialization;
#else
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using BridaNia.Model.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
#endif

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
    public sealed partial class ReferenceCustomPlaceholderWidget : AbstractReferenceServerWebWidget, ICustomPlaceholderWidget
    {
#region Block 'Methods'

        [global::System.Runtime.CompilerServices.MethodImpl(
            global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private global::System.Collections.Generic.IEnumerable<CollectionMetadata> Block_Methods_ChildrenCore()
        {
            yield break;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(
            global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private global::System.Collections.Generic.IEnumerable<CollectionMetadata> Block_Methods_ChildrenBase()
        {
            yield return AbstractObject.TextResourcesCollectionMetadata;
            yield return ReferenceCustomPlaceholderWidget.ChildWidgetsCollectionMetadata;
        }

        #endregion
#region Block 'Placeholder'

        #endregion
#region Block 'MetasEventHandlers'

        #endregion
    }
    }
}
