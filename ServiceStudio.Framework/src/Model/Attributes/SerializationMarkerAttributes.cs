using System;

namespace ServiceStudio.Serialization
{
    // Marker the model code generator leaves on the model classes it makes serializable (Model/TableRecordsDataCell.TableRecordsDataRow.cs,
    // Model/NRNodes.WebExternalSiteDestination.cs, Model/WebWidgets_Abstracts.cs): [SSSerializable], optionally with the tag name and the kind
    // name. Nothing reads it at run time.

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class SSSerializableAttribute : Attribute
    {
        public SSSerializableAttribute()
        {
        }

        public SSSerializableAttribute(string tagName, string kindName)
        {
            TagName = tagName;
            KindName = kindName;
        }

        public string TagName { get; }
        public string KindName { get; }
    }
}
