/*
 * Screen template bundle holding its key, its module bytes and a hash string.
 */
namespace ServiceStudio.ServerCommunications.API
{
    public struct ScreenTemplatesBundle
    {
        public string Key { get; set; }

        public byte[] ESpace { get; set; }

        public string Hash { get; set; }
    }
}
