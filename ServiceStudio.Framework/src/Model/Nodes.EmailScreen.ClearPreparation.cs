/*
 * Clears an email screen's preparation. MustBeSet is called on the current Preparation before the
 * property is set to null.
 */
using ServiceStudio.DragDrop;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using C5;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using NRNodes = ServiceStudio.Model.NRNodes;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Commands;
using IBreakpointable = ServiceStudio.Model.Interfaces.IBreakpointable;
using ServiceStudio.CopyPaste;
using Variables = ServiceStudio.Model.Variables;
using BridaNia.Communication.Identity;

namespace ServiceStudio.Model {
  public static partial class Nodes {
  
    #pragma warning disable 660, 661
    public sealed partial class EmailScreen {
    #pragma warning restore
      
      /// <summary>
      /// MustBeSet is called first, so the caller must only clear a preparation that is present;
      /// afterwards Preparation is null.
      /// </summary>
      private void ClearPreparation() {
        Preparation.MustBeSet();
        Preparation = null;
      }
    }
  }
}
