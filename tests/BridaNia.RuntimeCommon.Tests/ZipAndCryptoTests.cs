/*
 * Checks the zip stream helpers, zip entries and compressed XML, then the symmetric encryption,
 * versioned algorithms and signatures in RuntimeCommon.Cryptography. Two private singleton
 * algorithms, one RC4 and one AES, build a VersionedEncryptAlgorithms set. The test then checks
 * that values written by either one decrypt through the set.
 */
using System.IO;
using System.Text;
using System.Xml.Linq;
using BridaNia.RuntimeCommon.Cryptography;
using BridaNia.RuntimeCommon.Cryptography.VersionedAlgorithms;
using BridaNia.Zip;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace BridaNia.RuntimeCommon.Tests;

public class ZipAndCryptoTests
{
    [Fact]
    public void CompressorAndDecompressorRoundTripAndLeaveTheStreamsOpen()
    {
        var payload = Encoding.UTF8.GetBytes(new string('x', 10000) + "end");
        var compressed = new MemoryStream();
        // The final true leaves the target stream open after the compressor is disposed, which the
        // CanRead check confirms.
        using (var compressor = Zip.StreamUtils.GetCompressorStream(compressed, 5, 512000, true)) {
            compressor.Write(payload, 0, payload.Length);
        }
        Assert.True(compressed.CanRead);
        // 10,003 bytes of mostly repeated 'x' must come out smaller once compressed.
        Assert.True(compressed.Length < payload.Length);

        compressed.Position = 0;
        var output = new MemoryStream();
        using (var decompressor = Zip.StreamUtils.GetDecompressorStream(compressed, 512000, true)) {
            // PumpStream comes from RuntimeCommon.StreamUtils and the streams from
            // Zip.StreamUtils, so both names are written out in full.
            RuntimeCommon.StreamUtils.PumpStream(decompressor, output);
        }
        Assert.Equal(payload, output.ToArray());
    }

    [Fact]
    public void ZipEntriesRoundTrip()
    {
        var content = Encoding.UTF8.GetBytes("<manifest/>");
        // Zip entry times are stored with two-second resolution, so an even second comes back
        // unchanged.
        var time = new System.DateTime(2020, 5, 6, 7, 8, 10);
        var zipped = new MemoryStream();
        using (var zip = new ZipOutputStream(zipped)) {
            zip.PutNextEntry(ZipUtils.SetZipEntryTime(new ZipEntry("manifest.xml"), time));
            zip.Write(content, 0, content.Length);
        }

        using var input = new ZipInputStream(new MemoryStream(zipped.ToArray()));
        var entry = input.GetNextEntry();
        Assert.Equal(time, entry.DateTime);
        // Returns the entry's bytes and reports their length through size.
        Assert.Equal(content, ZipUtils.GetZipEntrySizeContent(input, entry, out long size));
        Assert.Equal(content.Length, size);
    }

    [Fact]
    public void CompressedXmlIsReadBackAndGarbageGivesNull()
    {
        var ms = new MemoryStream();
        // With the second argument false, the Deflater writes a zlib header and trailer, and
        // ReadCompressedXml reads that back.
        using (var deflater = new DeflaterOutputStream(ms, new Deflater(Deflater.BEST_COMPRESSION, false)))
        using (var writer = new StreamWriter(deflater, ZipUtils.DefaultEncodingForCompressedXMLFiles)) {
            new XDocument(new XElement("ExtensionArtifact")).Save(writer);
        }
        Assert.Equal("ExtensionArtifact", ZipUtils.ReadCompressedXml(ms.ToArray()).Root.Name.LocalName);
        // Four arbitrary bytes give null rather than an exception.
        Assert.Null(ZipUtils.ReadCompressedXml(new byte[] { 1, 2, 3, 4 }));
    }

    [Fact]
    public void StringsWrittenToAStreamAreReadBackInOrder()
    {
        var ms = new MemoryStream();
        ms.WriteString("header ä");
        ms.WriteByte(42);
        ms.Position = 0;
        Assert.Equal("header ä", ms.ReadString());
        // ReadString stops exactly at the end of the string it wrote, so the next byte read is 42.
        Assert.Equal(42, ms.ReadByte());
    }

    /// <summary>
    /// Marked not secure; it encrypts with a fixed RC4 key and is the first algorithm of the set.
    /// </summary>
    private sealed class Rc4 : SingletonVersionedEncryptAlgorithm<Rc4>
    {
        public override bool IsSecure => false;
        protected override string InnerApplyAlgorithm(string value) => SymmRC4CryptHelper.Encrypt(value, "key");
        protected override string InnerDecrypt(string value) => SymmRC4CryptHelper.Decrypt(value, "key");
    }

    private sealed class Aes : SingletonVersionedEncryptAlgorithm<Aes>
    {
        protected override string InnerApplyAlgorithm(string value) => SymmCryptHelper.EncryptWithAES128("secret", value);
        protected override string InnerDecrypt(string value) => SymmCryptHelper.DecryptWithAES128("secret", value);
    }

    [Fact]
    public void VersionedAlgorithmsDecryptWhatEachVersionWrote()
    {
        var set = new VersionedEncryptAlgorithms(new IVersionedEncryptAlgorithm[] {
            SingletonVersionedCryptographyAlgorithm<Rc4>.Instance, SingletonVersionedCryptographyAlgorithm<Aes>.Instance });

        // Encrypts with the RC4 entry chosen explicitly; ApplyAlgorithm's result differs, and the
        // set decrypts both.
        var old = set.ApplySpecificAlgorithm("pässword", SingletonVersionedCryptographyAlgorithm<Rc4>.Instance);
        var current = set.ApplyAlgorithm("pässword");
        Assert.NotEqual(old, current);
        Assert.Equal("pässword", set.Decrypt(old));
        Assert.Equal("pässword", set.Decrypt(current));
        // A value without a version was written by the first algorithm.
        Assert.Equal("legacy", set.Decrypt(SymmRC4CryptHelper.Encrypt("legacy", "key")));
    }

    [Fact]
    public void FixedIvEncryptionIsDeterministicAndKeyed()
    {
        // With a fixed IV, the same password and text always give the same ciphertext.
        var a = SymmCryptHelper.EncryptWithAES256FixedIV("pw", "p|n|t");
        Assert.Equal(a, SymmCryptHelper.EncryptWithAES256FixedIV("pw", "p|n|t"));
        Assert.Equal("p|n|t", SymmCryptHelper.DecryptWithAES256FixedIV("pw", a));
        // Decrypting with another password throws a CryptographicException.
        Assert.ThrowsAny<System.Security.Cryptography.CryptographicException>(() => SymmCryptHelper.DecryptWithAES256FixedIV("other", a));
    }

    [Fact]
    public void StreamEncryptionRoundTripsAndRejectsAWrongPassword()
    {
        var payload = Encoding.UTF8.GetBytes(new string('m', 5000));
        var encrypted = new MemoryStream();
        SymmCryptHelper.EncryptWithAES256FixedIV("pw", encrypted, s => s.Write(payload, 0, payload.Length));
        // The target stream is still writable after the encrypting callback finishes.
        Assert.True(encrypted.CanWrite);

        var plain = new MemoryStream();
        encrypted.Position = 0;
        SymmCryptHelper.DecryptWithAES256FixedIV("pw", encrypted, s => s.CopyTo(plain));
        Assert.Equal(payload, plain.ToArray());

        // Rewound before each read, because the earlier decryption left the position at the end.
        encrypted.Position = 0;
        Assert.ThrowsAny<System.Security.Cryptography.CryptographicException>(() =>
            SymmCryptHelper.DecryptWithAES256FixedIV("wrong", encrypted, s => s.CopyTo(new MemoryStream())));
    }

    [Fact]
    public void SignaturesVerifyOnlyForTheSignedText()
    {
        using var rsa = System.Security.Cryptography.RSA.Create(2048);
        // Signs with the private RSA XML key and verifies with the public one; a changed text
        // fails.
        var signature = SignatureHelper.Sign("oml header", rsa.ToXmlString(true));
        Assert.True(SignatureHelper.Verify("oml header", signature, rsa.ToXmlString(false)));
        Assert.False(SignatureHelper.Verify("oml header!", signature, rsa.ToXmlString(false)));

        // The same methods also take a plain text key, and verification then fails under a
        // different key.
        var mac = SignatureHelper.Sign("contents", "key text");
        Assert.True(SignatureHelper.Verify("contents", mac, "key text"));
        Assert.False(SignatureHelper.Verify("contents", mac, "other key"));
    }
}
