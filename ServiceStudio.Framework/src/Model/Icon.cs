/*
 * Immutable icon value that points either to an image file, with an optional overlay file, or to
 * raw image bytes, and falls back to another icon when the bytes are missing or not a valid image.
 * Byte content is reduced at construction to a SHA-1 checksum of its Base64 text. Equality, both
 * operators and hashing compare that checksum along with the file names, never the byte arrays
 * themselves.
 */
using System;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Cryptography;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.Model
{
    public struct Icon: IIcon
    {
        /// <summary>
        /// Default value: every field is null or false, so IsEmpty() returns true for it.
        /// </summary>
        public static readonly Icon Empty;

        public readonly string ImageFile;
        public readonly byte[] Binary;
        public readonly string OverlayFile;
        public readonly bool SupportsHighContrast;
        private readonly string byteChecksum;

        public Icon(string imageFile, bool supportsHighContrast = true)
        {
            ImageFile = imageFile.AndCheckNotEmpty();
            OverlayFile = null;
            Binary = null;
            SupportsHighContrast = supportsHighContrast;
            this.byteChecksum = null;
        }

        public Icon(string imageFile, string overlayFile, bool supportsHighContrast = true)
        {
            ImageFile = imageFile.AndCheckNotEmpty();
            // An overlay that IsEmpty() reports as empty is stored as null, so the icon compares
            // equal to one given null.
            OverlayFile = overlayFile.IsEmpty() ? null : overlayFile;
            Binary = null;
            SupportsHighContrast = supportsHighContrast;
            this.byteChecksum = null;
        }

        public Icon(byte[] binary, Icon fallback): this(binary, null, fallback) {}

        private Icon(byte[] binary, string overlayFile, Icon fallback)
        {
            // The image metadata check runs only for a non-empty binary, because || stops at the
            // first true operand; a rejected binary is replaced by the whole fallback, including
            // the fallback's own bytes.
            if (binary.IsEmpty() || !Runtime.Instance.GetImageMetadata(binary, true).IsValidImage)
            {
                if (fallback.IsEmpty())
                {
                    throw new InvalidOperationException("When binary is empty, it is mandatory to have a non-empty fallback icon.");
                }

                ImageFile = fallback.ImageFile;
                OverlayFile = fallback.OverlayFile;
                SupportsHighContrast = fallback.SupportsHighContrast;
                Binary = fallback.Binary;
                // Recomputed from the fallback bytes, which yields the same checksum the fallback
                // already holds.
                this.byteChecksum = fallback.Binary == null ? null : HashSHA1Helper.HashFromASCII(Convert.ToBase64String(fallback.Binary));
            }
            else
            {
                ImageFile = null;
                OverlayFile = overlayFile;
                // Binary icons never support high contrast and keep no image file, so URL is null
                // for them.
                SupportsHighContrast = false;
                Binary = binary;
                this.byteChecksum = binary == null ? null : HashSHA1Helper.HashFromASCII(Convert.ToBase64String(binary));
            }
        }

        private Icon(Icon other, string overlayOverride)
        {
            ImageFile = other.ImageFile;
            OverlayFile = overlayOverride;
            Binary = other.Binary;
            SupportsHighContrast = other.SupportsHighContrast;
            // Copied rather than recomputed, since Binary is the same array.
            this.byteChecksum = other.byteChecksum;
        }

        public string ByteChecksum => this.byteChecksum;

        public bool IsEmpty()
        {
            return ImageFile.IsEmpty() && Binary.IsNullOrEmpty();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Icon rhs)) return false;

            return ImageFile == rhs.ImageFile &&
                   OverlayFile == rhs.OverlayFile &&
                   SupportsHighContrast == rhs.SupportsHighContrast &&
                   this.byteChecksum == rhs.byteChecksum;
        }

        public override int GetHashCode()
        {
            // SupportsHighContrast is left out, so equal icons still get equal hashes, but icons
            // that differ only in it collide.
            return ImageFile.SafeGetHashCode() ^ OverlayFile.SafeGetHashCode() ^ this.byteChecksum.SafeGetHashCode();
        }

        public static bool operator ==(Icon icon1, Icon icon2)
        {
            return icon1.ImageFile == icon2.ImageFile &&
                icon1.OverlayFile == icon2.OverlayFile &&
                icon1.SupportsHighContrast == icon2.SupportsHighContrast &&
                icon1.byteChecksum == icon2.byteChecksum;
        }

        public static bool operator!=(Icon icon1, Icon icon2)
        {
            return icon1.ImageFile != icon2.ImageFile ||
                icon1.OverlayFile != icon2.OverlayFile ||
                icon1.SupportsHighContrast != icon2.SupportsHighContrast ||
                icon1.byteChecksum != icon2.byteChecksum;
        }

        public override string ToString()
        {
            // Example: file a.png with no overlay and no bytes gives "a.png||"; a binary icon with
            // overlay o gives "|o|Binary".
            return (ImageFile.IsEmpty() ? string.Empty : ImageFile) +
                "|" +
                (OverlayFile.IsEmpty() ? string.Empty : OverlayFile) +
                "|" +
                (Binary.IsEmpty() ? String.Empty : "Binary");
        }

        public Icon WithOverlay(string overlay)
        {
            return new Icon(this, overlay);
        }
        
        public string URL =>  (ImageFile != null)? "/" + ImageFile : null;
    }

    public static class IconExtensions
    {
        public static Icon ToIcon(this IIcon icon)
        {
            // Throws unless icon is a boxed Icon.
            return (Icon) icon;
        }
    }
}
