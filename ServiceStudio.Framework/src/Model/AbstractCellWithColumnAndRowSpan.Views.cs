/*
 * Defines the constructors of the row-span cell. Each forwards its arguments to the column-span
 * base, and _rowSpan stays null unless the undo-deserializer constructor reads a value for it.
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
        public abstract partial class AbstractCellWithColumnAndRowSpan
        {
            #region Constructors
            protected AbstractCellWithColumnAndRowSpan(AbstractObject parent, string name)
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
            /// Builds the cell from a key alone, with no parent or name, and leaves _rowSpan null.
            /// </summary>
            protected AbstractCellWithColumnAndRowSpan(BridaNia.ObjectKeys.ObjectKey key) : base(key) { }

            protected internal AbstractCellWithColumnAndRowSpan(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name)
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
            /// base(reader) runs first, so the base class's fields are read before _rowSpan. The
            /// value goes straight into the field, with no SetRowSpan call, so no event is raised.
            /// </summary>
            protected AbstractCellWithColumnAndRowSpan(IUndoDeserializer reader) : base(reader)
            {
                reader.Read(out _rowSpan);
            }
            #endregion
        }
    }
}
