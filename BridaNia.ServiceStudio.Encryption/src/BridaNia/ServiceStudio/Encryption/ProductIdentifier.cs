namespace BridaNia.ServiceStudio.Encryption
{
    /// <summary>
    /// The product whose secrets are protected; its name keys the certificate and the protector.
    /// </summary>
    public enum ProductIdentifier
    {
        ServiceStudio
    }
}
