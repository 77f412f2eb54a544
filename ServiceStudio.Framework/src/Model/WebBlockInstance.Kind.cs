/*
 * Defines the kind for block instance widgets: its tag and display names, how new instances are
 * built, and its flags. Instances loaded from storage and those created during a merge are both
 * built from an object key alone, while one created inside a parent gets that parent and a null
 * second argument. The kind counts as a software unit of class WebBlockExtension, and its source
 * block property serves as both default and navigation property.
 */
#region Usings
using System.Diagnostics.CodeAnalysis;
using System.Windows;

using C5;

using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.RuntimeCommon;

using ServiceStudio.Import;
using ServiceStudio.Scope;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.Expressions;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
#endregion

namespace ServiceStudio.Model
{
  #region NRWebWidget

  public static partial class NRWebWidgets
  {
    /// <summary>
    /// Represents a block instance
    ///</summary>
    [SuppressMessage("Microsoft", "CA1034:NestedTypesShouldNotBeVisible", Justification = "Exposing the Kind is necessary.")]
    [SuppressMessage("Microsoft", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Disposed by parent")]
    public sealed partial class WebBlockInstance : AbstractTopLevelWidget, IWebBlockInstanceWidget, IClientWebBlockInstanceWidget, IWidgetWithReplaceableDataDescriptor
    {
      #region Internal Classes
      [SuppressMessage("Microsoft", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Kind instantiation should not pass null")]
      public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>
      {
        private static readonly Icon _icon;
        public override string TagName { get { return "NRWebWidgets.WebBlockInstance"; } }
        public override string DisplayName { get { return "Block"; } }
        public override Icon Icon { get { return _icon; } }

        /// <summary>
        /// Loading and merging share one construction path: both build a WebBlockInstance from the
        /// key alone, so the two cases produce objects made the same way.
        /// </summary>
        protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
        {
          return new WebBlockInstance(key);
        }

        protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
        {
          return new WebBlockInstance(key);
        }

        public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
        {
          return new WebBlockInstance(parent, null);
        }

        public override bool AutoOpenOnCreateByDrop { get { return true; } }

        /// <summary>
        /// Goes together with SoftwareUnitClass below, which reports WebBlockExtension for this
        /// kind.
        /// </summary>
        public override bool IsSoftwareUnit
        {
          get { return true; }
        }

        public override bool UsesDefaultPropertyIcon
        {
          get { return true; }
        }

        public override string DocName { get { return "WebBlockWidget"; } }

        /// <summary>
        /// Both overrides are sealed and return SourceWebBlockPropertyDescriptor, so the default
        /// property and the navigation property are always the same descriptor.
        /// </summary>
        public sealed override PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind { get { return SourceWebBlockPropertyDescriptor; } }
        public sealed override PropertyDescriptors.PropertyDescriptor NavigationProperty { get { return SourceWebBlockPropertyDescriptor; } }
        public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.WebBlockExtension;
      }
      #endregion
    }
    #endregion
  }
}
