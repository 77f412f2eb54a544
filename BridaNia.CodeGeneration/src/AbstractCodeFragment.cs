using System;
using System.IO;

namespace BridaNia.CodeGeneration
{
    /// <summary>
    /// Represents a code fragment.
    /// All classes that inherit this class must follow the following rule:
    /// + All methods marked as internal are the ones capable of generating code.
    /// + All other methods are supposed to be helper methods mostly targeted at the user code.
    /// </summary>
    public abstract class AbstractCodeFragment
    {
        /// <summary>
        /// Never null after construction: a null writer is replaced by a no-op below, so Flush
        /// always has something to call.
        /// </summary>
        protected readonly Action<TextWriter> writeCode;

        protected AbstractCodeFragment(Action<TextWriter> writeCode)
        {
            if (writeCode == null)
            {
                // The empty writer plus IsNop lets FilterEmpty and IsNullOrNop drop this fragment
                // instead of emitting nothing.
                writeCode = (writer => { });
                IsNop = true;
            }

            this.writeCode = writeCode;
        }

        public virtual void Flush(TextWriter writer)
        {
            writeCode(writer);
        }

        public override string ToString()
        {
            // The writer runs again on every call, and Expression equality depends on this text.
            using (StringWriter writer = new StringWriter())
            {
                Flush(writer);
                return writer.ToString();
            }
        }

        public bool IsNop { get; private set; }

    }

    public static class AbstractCodeFragmentExtensions
    {
        public static bool IsNullOrNop(this AbstractCodeFragment codeFragment)
        {
            return codeFragment == null || codeFragment.IsNop;
        }
    }
}
