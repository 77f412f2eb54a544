namespace ServiceStudio.Model.Interfaces
{
    public interface IAttributeReferenceProvider : IObject
    {
        /// <summary>
        /// The attribute references shown in the preview.
        /// </summary>
        System.Collections.Generic.IEnumerable<AttributeReference> PreviewAttributes { get; }
    }
}
