/*
 * Writes and reads the column span in the binary and XML formats. Each method calls the base
 * first, so ColumnSpan comes after the inherited fields and before anything a subclass such as the
 * row-span cell adds.
 */
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractCellWithColumnSpan
        {
            #region Serialization

            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                // ColumnSpan is written only when the binary writer reports that it should be,
                // after the base output.
                if (writer.ShouldSerialize(ColumnSpanPropertyMetadata))
                {
                    writer.Write(_columnSpan);
                }
            }

            #endregion

            #region External

            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                // Loading sets the field directly, with no lock, change record or update event.
                _columnSpan = loader.GetNullableInteger(ColumnSpanPropertyMetadata);
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                // The saver is asked per object whether ColumnSpan is stored, and a null value is
                // passed on unchanged.
                if (saver.ShouldSave(this, ColumnSpanPropertyMetadata))
                {
                    saver.AddAttribute(ColumnSpanPropertyMetadata, _columnSpan);
                }
            }

            #endregion
        }
    }
}
