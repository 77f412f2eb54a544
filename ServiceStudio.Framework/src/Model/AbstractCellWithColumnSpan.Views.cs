/*
 * Provides the constructors for the column-span cell. A cell can be created from a parent and a
 * name, with or without an object key, from a key alone, or rebuilt from an undo stream. The
 * undo-stream constructor reads the column span after the base fields, in the same order that
 * Serialize writes them.
 */
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using IWidget = BridaNia.Model.UI.IWidget;
using IXmlSerializable = ServiceStudio.Serialization.IXmlSerializable;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractCellWithColumnSpan
        {
            #region Constructors
            /// <summary>
            /// Takes and releases the write lock around an empty body, so the lock is still entered
            /// during construction.
            /// </summary>
            protected AbstractCellWithColumnSpan(AbstractObject parent, string name)
                : base(parent, name)
            {
                this.EnterWriteLock();

                try
                {

                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// Only this constructor passes the key straight to the base and takes no lock.
            /// </summary>
            protected AbstractCellWithColumnSpan(BridaNia.ObjectKeys.ObjectKey key) : base(key) { }

            protected internal AbstractCellWithColumnSpan(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name)
                : base(parent, key, name)
            {
                this.EnterWriteLock();

                try
                {

                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// Reads the column span after the base constructor has read its fields, matching the
            /// order used in Serialize.
            /// </summary>
            protected AbstractCellWithColumnSpan(IUndoDeserializer reader) : base(reader)
            {
                // Must stay after the base constructor's reads; if it were read in another
                // position, the row-span subclass's read and every later field would be out of
                // step.
                reader.Read(out _columnSpan);
            }
            #endregion
        }
    }
}
