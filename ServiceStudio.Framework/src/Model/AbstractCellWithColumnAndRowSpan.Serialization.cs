/*
 * Writes and reads the row span in the binary and XML formats, always after the base class's
 * fields.
 */
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractCellWithColumnAndRowSpan
        {
            #region Serialization

            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                // The binary writer decides whether RowSpan is included, and its value goes after
                // everything the base wrote.
                if (writer.ShouldSerialize(RowSpanPropertyMetadata))
                {
                    writer.Write(_rowSpan);
                }
            }

            #endregion

            #region External

            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                // Loading assigns the field directly, with no lock, change record or update event.
                _rowSpan = loader.GetNullableInteger(RowSpanPropertyMetadata);
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, RowSpanPropertyMetadata))
                {
                    // A null _rowSpan is passed to AddAttribute unchanged.
                    saver.AddAttribute(RowSpanPropertyMetadata, _rowSpan);
                }
            }

            #endregion
        }
    }
}
