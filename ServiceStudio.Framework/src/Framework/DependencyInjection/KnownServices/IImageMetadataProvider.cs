namespace ServiceStudio.Framework.DependencyInjection.KnownServices
{
    using System;
    
    /// <summary>
    /// Performs image analysis to generate a Metadata object.
    /// </summary>
    public interface IImageMetadataProvider
    {
        /// <summary>
        /// path goes with the binary data. updateCache controls whether the cache is refreshed.
        /// </summary>
        ImageMetadata GetImageMetadata(byte[] binary, String path, Boolean updateCache);
    }
}
