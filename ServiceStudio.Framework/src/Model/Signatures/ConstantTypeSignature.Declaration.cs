namespace ServiceStudio.Model.Signatures
{
    /// <summary>
    /// Stores the Generic Type definition for an object
    /// We currently always support only 1 generic type, so if we need to support more than 1 per object we would have to create a tuple and convert the implementations
    /// </summary>
    public partial struct ConstantTypeSignature
    {
    }
}
