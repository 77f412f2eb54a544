/*
 * Routes byte arrays through the web view: reading yields a binary path, and storing saves them to
 * its binary store.
 */
using ServiceStudio;
using ServiceStudio.View;
using System;

internal class BinaryStoreAdapter : IByteArrayConverter
{
    private readonly IWebView webView;

    public BinaryStoreAdapter(IWebView webView)
    {
        this.webView = webView;
    }

    public string ToStringFromBytes(byte[] binaryData)
    {
        return webView.GetBinaryPath(binaryData);
    }

    public void StoreBytes(object query, byte[] data)
    {
        var metadata = Runtime.Instance.GetImageMetadata(data, String.Empty, false);
        // When no image metadata is found, a null extension is passed on.
        var ext =  metadata != null ? metadata.FormatExtension : null;

        webView.SaveInBinaryStore(query, data, ext);
    }
}
