/*
 * Checks message definitions read from the test resource file
 * "BridaNia.RuntimeCommon.Tests.Messages". Each message is looked up by an id, and GetMessage
 * fills the placeholders from its arguments. The file also covers Password encryption and reading
 * a file URI through CommunicationUtils.ReadData.
 */
using System.Resources;

namespace BridaNia.RuntimeCommon.Tests;

public class MessagesTests
{
    /// <summary>
    /// Implements MessageId explicitly, so the id and the resource base name are visible only
    /// through the interface.
    /// </summary>
    private sealed class TestMessageId : MessageId
    {
        private readonly string id;
        public TestMessageId(string id) { this.id = id; }
        string MessageId.IdInResourceBaseName => id;
        string MessageId.ResourcesBaseName => "BridaNia.RuntimeCommon.Tests.Messages";
    }

    [Fact]
    public void GetMessageReadsTheResourceLayoutAndFillsThePlaceholders()
    {
        // "Sales" and "ana" fill the placeholders of the message text and of the detail text.
        var message = MessageDefinition.GetMessage(new TestMessageId("ModuleLocked"), "Sales", "ana");

        Assert.Equal("ModuleLocked", message.Id);
        Assert.Equal(MessageType.Warning, message.Type);
        Assert.Equal(12, message.HelpRef);
        Assert.False(message.Submitable);
        Assert.Equal("Module Sales is locked", message.Message);
        Assert.Equal("Locked by ana.\nTry later.", message.Detail);
        Assert.Equal(new[] { MessageDefinition.ButtonType.OK, MessageDefinition.ButtonType.Cancel }, System.Array.ConvertAll(message.Buttons, b => b.Type));
        // A button's caption comes from the resource and can differ from its type: the OK button
        // shows "_Retry".
        Assert.Equal("_Retry", message.Buttons[0].Caption);
        Assert.Equal(MessageType.Warning, MessageDefinition.GetMessageType(new TestMessageId("ModuleLocked")));
    }

    [Fact]
    public void MissingOrMalformedMessagesFailClearly()
    {
        // An id with no resource entry throws MissingManifestResourceException, and a malformed
        // entry throws FormatException.
        Assert.Throws<MissingManifestResourceException>(() => MessageDefinition.GetMessage(new TestMessageId("NoSuchMessage")));
        Assert.Throws<System.FormatException>(() => MessageDefinition.GetMessage(new TestMessageId("Broken")));
        // Placeholders without an argument are dropped instead of failing the format.
        Assert.Equal("Module  is locked", MessageDefinition.GetMessage(new TestMessageId("ModuleLocked"), "").Message);
    }

    [Fact]
    public void PasswordDecryptsWhatItEncrypted()
    {
        var written = new Password("s3cret");
        // The stored value is encrypted and never equals the plain text.
        Assert.NotEqual("s3cret", written.EncryptedValue);
        Assert.Equal("s3cret", new Password { EncryptedValue = written.EncryptedValue }.Value);
        // An encrypted value that cannot be decrypted gives an empty string instead of an
        // exception.
        Assert.Equal(string.Empty, new Password { EncryptedValue = "not encrypted" }.Value);
    }

    [Fact]
    public void ReadDataReadsFileUris()
    {
        // A Guid-based name keeps the temporary file unique between runs.
        var path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString("N") + ".wsdl");
        System.IO.File.WriteAllText(path, "<definitions>ä</definitions>");
        try {
            Assert.Equal("<definitions>ä</definitions>", CommunicationUtils.ReadData(new System.Uri(path)));
        } finally {
            System.IO.File.Delete(path);
        }
        // Once the file is deleted, ReadData fails with a WebException or a type derived from it.
        Assert.ThrowsAny<System.Net.WebException>(() => CommunicationUtils.ReadData(new System.Uri(path)));
    }
}
