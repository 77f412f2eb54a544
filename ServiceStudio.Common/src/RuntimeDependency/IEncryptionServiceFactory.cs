namespace ServiceStudio.Common.RuntimeDependency {
    /// <summary>
    /// Defines a factory to create an encryption service.
    /// </summary>
    public interface IEncryptionServiceFactory {
        /// <summary>
        /// Given a path, creates and returns an encryption service.
        /// </summary>
        /// <param name="folderPath">The path where the cryptography keys are stored at.</param>
        IEncryptionService GetEncryptionService(string folderPath);
    }
}
