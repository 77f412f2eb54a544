/*
 * Entry of a bundle list: hash, key and use-case strings.
 */
namespace ServiceStudio.ServerCommunications.API
{
    public struct ScreenTemplatesBundleKey
    {
        public string Hash { get; set; }

        public string Key { get; set; }

        public string UseCase { get; set; }
    }
}
