/*
 * Lists the properties that the unknown record list kind exposes. Enumerating them lazily yields
 * two descriptor and metadata pairs: the unique identifier first, then the disabled flag.
 */
using BridaNia.Model.Types;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;


namespace ServiceStudio.Model {
  public static partial class BasicTypes {
    public sealed partial class UnknownRecordList : AbstractSerializableType {
      public sealed partial class Kind : AbstractSerializableTypeKind<Kind> {
        /// <summary>
        /// Overrides the base kind's descriptor list. Because this is an iterator, the body runs
        /// again on every enumeration and builds new pairs each time.
        /// </summary>
        public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertyDescriptors {
          get {
            yield return Pair.Create(UniqueIdPropertyDescriptor, UniqueIdPropertyMetadata);
            yield return Pair.Create(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
          }
        }
      }
    }
  }
}
