/*
 * A breakpoint id that can act as a command target, be written to XML and be referred to by a
 * recording. It is built from a breakpointable model object (its owner eSpace key, its key and its
 * serialized compound key) or directly from an eSpace key and an object key. TryParse and ReadXml
 * rebuild an id from its string through Init. WriteXml writes the ToString text.
 */
using ServiceStudio.Common;
using ServiceStudio.Commands;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Debugger;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System.Xml.Serialization;

namespace ServiceStudio.Presenter.Debugger
{
    public class ExtendedBreakpointId : Breakpoint, ICommandTarget, IXmlSerializable, IRecordable
    {
        /// <summary>
        /// A recording refers to a breakpoint id only to name a breakpoint; the id is not a model object and
        /// cannot be deleted.
        /// </summary>
        void IRecordable.Delete()
        {
            throw new NotSupportedException("Breakpoint '" + ToString() + "' cannot be deleted.");
        }

        /// <summary>
        /// Leaves the id empty; TryParse fills it in through Init.
        /// </summary>
        private ExtendedBreakpointId()
        {

        }

        public ExtendedBreakpointId(IBreakpointable obj) : base(obj.AsAbstractObject.OwnerESpace.Key, obj.AsAbstractObject.Key, obj.AsAbstractObject.Id.CompoundKey.SerializeToString())
        {

        }

        public ExtendedBreakpointId(BridaNia.ObjectKeys.ObjectKey eSpaceKey, BridaNia.ObjectKeys.ObjectKey objectKey):base(eSpaceKey,objectKey)
        {

        }

        /// <summary>
        /// An empty string returns false without calling Init. Any exception thrown by Init is
        /// caught and also reported as false.
        /// </summary>
        public static bool TryParse(string breakpointIdStr, out BreakpointId breakpoint)
        {
            breakpoint = null;
            if (StringUtils.IsEmpty(breakpointIdStr))
            {
                return false;
            }

            try
            {
                breakpoint = new ExtendedBreakpointId();
                breakpoint.Init(breakpointIdStr);
                return true;
            }
            catch
            {
                return false;
            }
        }

        #region ICommandTarget

        /// <summary>
        /// A breakpoint id has no owning eSpace as a command target.
        /// </summary>
        ESpace ICommandTarget.OwnerESpace
        {
            get { return null; }
        }

        #endregion

        #region IXmlSerializable

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            // ReadString takes the element's text content, which is the same form WriteXml writes.
            Init(reader.ReadString());
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteString(ToString());
        }

        #endregion IXmlSerializable
    }
}
