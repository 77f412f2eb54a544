/*
 * Writes values in binary form into an in-memory buffer, through a BinaryWriter made by a
 * replaceable static factory. Strings and byte arrays start with a one-byte marker that tells null
 * apart from a value. Ints, longs, unsigned values and booleans are written raw, with no marker.
 * GetData closes the writer and returns the buffer's bytes, so it must come after all writes.
 * MemoryStream.ToArray still works on a closed stream, so GetData can be called again.
 */
using System;
using System.IO;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Serialization
{
    public abstract class BinarySerializer : BaseBinarySerializer
    {
        private MemoryStream buffer;
        private BinaryWriter writer;

        /// <summary>
        /// Static and settable, so a single assignment changes the writer for every serializer
        /// constructed afterwards.
        /// </summary>
        private static Func<MemoryStream, BinaryWriter> binaryWriterFactory = (MemoryStream buffer) => new BinaryWriter(buffer);
        public static Func<MemoryStream, BinaryWriter> BinaryWriterFactory
        {
            get { return binaryWriterFactory; }
            set { binaryWriterFactory = value; }
        }

        public BinarySerializer()
        {
            this.buffer = new MemoryStream();
            this.writer = binaryWriterFactory(buffer);
        }

        private void Close()
        {
            if (this.writer != null)
            {
                this.writer.Close();
                this.buffer.Close();
                this.writer = null;
            }
        }

        public byte[] GetData()
        {
            this.Close();
            return buffer.ToArray();
        }

        public override void Write(int i)
        {
            this.writer.Write(i);
        }

        public override void Write(UInt32 i)
        {
            this.writer.Write(i);
        }

        public override void Write(ushort i)
        {
            this.writer.Write(i);
        }

        public override void Write(string s)
        {
            // A null string is written as the Null marker alone. Any other string is written as
            // the String marker, then BinaryWriter's length-prefixed string.
            if (s == null)
            {
                WriteMarker(SerializationMarker.Null);
            }
            else
            {
                WriteMarker(SerializationMarker.String);
                this.writer.Write(s);
            }
        }

        public override void Write(bool b)
        {
            this.writer.Write(b);
        }

        public override void Write(byte[] b)
        {
            if (b == null)
            {
                WriteMarker(SerializationMarker.Null);
            }
            else
            {
                WriteMarker(SerializationMarker.ByteArray);
                // The length goes first as a 4-byte int so a reader knows how many bytes follow.
                // For example, three bytes produce the marker byte, the int 3, then the three
                // bytes.
                this.writer.Write(b.Length);
                this.writer.Write(b);
            }
        }

        public override void Write(long l)
        {
            this.writer.Write(l);
        }

        protected override void WriteMarker(SerializationMarker marker)
        {
            // Each marker is stored as a single byte, so marker values must fit in 0 to 255.
            this.writer.Write((byte)marker);
        }
    }
}
