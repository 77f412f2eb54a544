/*
 * Fills a parsed template by streaming its text to an output writer while callers supply variable
 * values, conditional flags and writers in any order. Each supplied value becomes an entry in a
 * table keyed by variable name. Whenever the element at the front of the template queue is a
 * literal or a ready entry, WritePossible writes it and moves on, stopping at the first variable
 * that is still missing or whose writer is still open. A writer becomes ready when its
 * TemplateWriter is closed, which calls back into CloseWriter. Disposal writes whatever is left
 * unless a not-found error occurred, reports variables never supplied or never closed, and closes
 * the output only when this template opened it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BridaNia.RuntimeCommon;

namespace BridaNia.CodeGeneration.Templates
{

    public enum WriterType
    {
        TabbedCode,
        SplitLines,
        NotTabbed
    }

    public class TextTemplate<TContext> : IDisposable where TContext : ITemplateContext
    {
        /// <summary>
        /// Static in a generic class, so there is one cache per context type; it maps resource
        /// names to parsed templates, and the lock guards concurrent creation.
        /// </summary>
        private static readonly IDictionary<string, TemplateStruct> templateCache = new Dictionary<string, TemplateStruct>();

        public TContext Context { get; private set; }
        private TemplateStruct GetTemplateStruct(string templateName)
        {
            TemplateStruct value = null;
            lock (templateCache)
            {
                if (!templateCache.TryGetValue(templateName, out value))
                {
                    // The first request for a name parses the text from this instance's context;
                    // later requests from any instance with the same context type reuse that
                    // parse.
                    value = new TemplateStruct(templateName, Context.GetTemplateContent(templateName));
                    templateCache.Add(templateName, value);
                }
            }
            // Each caller gets its own queue to consume, and the cached original is never
            // consumed.
            return value.Clone();
        }

        /// <summary>
        /// Cleared when a variable or condition is not found in the template; Dispose then skips
        /// writing the remainder.
        /// </summary>
        protected bool _isValid = true;

        protected TemplateWriter.CloseWriterDelegate _closeWriterDelegate;
        protected string _templateName;
        protected TextWriter _innerWriter;

        protected WriterType _type;

        private class TemplateElement
        {
            /// <summary>
            /// False for writers until the caller closes them; WritePossible waits on it.
            /// </summary>
            public bool CanWrite;
            public VarType ElementType;
            public object Element;
            /// <summary>
            /// Occurrences still to write; the entry leaves the table when this reaches zero.
            /// </summary>
            public int WriteCount;

            public TemplateElement(bool canWrite, VarType elementType, object element, int writeCount)
            {
                CanWrite = canWrite;
                ElementType = elementType;
                Element = element;
                WriteCount = writeCount;
            }
        }

        public enum VarType
        {
            VarString,
            VarTextWriter,
            /// <summary>
            /// Content already went straight to the output, so reaching this element writes
            /// nothing; Element stays null.
            /// </summary>
            VarStream,
            VarBool
        }

        /// <summary>
        /// True when the caller supplied the output writer, which Dispose then leaves open.
        /// </summary>
        private bool _usingExternalWriter;
        private TemplateStruct _template;
        private IDictionary<string, TemplateElement> _varHashtable;

        private TextTemplate(TContext context)
        {
            Context = context;
            _closeWriterDelegate = new TemplateWriter.CloseWriterDelegate(CloseWriter);
        }

        public TextTemplate(string fullTemplateName, TextWriter writer, TContext context) : this(context, TemplateUtils.GetTemplateResourceName(fullTemplateName), writer)
        {
        }

        public TextTemplate(string templatePath, string templateName, TextWriter writer, TContext context) : this(context, TemplateUtils.GetTemplateResourceName(templatePath, templateName), writer)
        {
        }

        private TextTemplate(TContext context, string resourceName, TextWriter writer) : this(context)
        {
            _usingExternalWriter = true;
            CreateTextTemplate(resourceName, writer);

            ValidateInitialization();
        }

        public TextTemplate(string fullTemplateName, string targetFile, WriterType type, TContext context) : this(context, TemplateUtils.GetTemplateResourceName(fullTemplateName), targetFile, type)
        {
        }

        public TextTemplate(string templatePath, string templateName, string targetFile, WriterType type, TContext context) : this(context, TemplateUtils.GetTemplateResourceName(templatePath, templateName), targetFile, type)
        {
        }

        private TextTemplate(TContext context, string resourceName, string targetFile, WriterType type) : this(context)
        {
            TextWriter writer = CreateFileWriter(targetFile, type);
            CreateTextTemplate(resourceName, writer);

            ValidateInitialization();
        }

        /// <summary>
        /// Runs after creation and throws InvalidOperationException when no name was set or the
        /// writer is null.
        /// </summary>
        private void ValidateInitialization()
        {
            if (StringUtils.IsEmpty(_templateName))
            {
                throw new InvalidOperationException("Failed to create template. No name was set.");
            }
            if (_innerWriter == null)
            {
                throw new InvalidOperationException("Failed to create template. No text writer was set for the '" + _templateName + "' template.");
            }
        }

        private TextWriter CreateFileWriter(string targetFile, WriterType type)
        {
            _type = type;
            // DisableIndentation in the context overrides the requested type with NotTabbed, but
            // _type keeps the requested value.
            return DecorateTabbedWriter(Context.DisableIndentation ? WriterType.NotTabbed : type, Context.OpenFileStream(targetFile));
        }

        protected virtual void CreateTextTemplate(string resourceName, TextWriter writer)
        {
            _templateName = resourceName;
            _innerWriter = writer;
            _varHashtable = new Dictionary<string, TemplateElement>();

            _template = GetTemplateStruct(_templateName);

            // Writes leading literal text at once without looking up variables, since none can be
            // set yet.
            WritePossible(false);
        }

        public virtual bool IsAllWritten => _template.IsEmpty;

        private void WriteTemplateElement(string name, TemplateElement te)
        {
            if (te.ElementType == VarType.VarString)
            {
                _innerWriter.Write((string)te.Element);
            }
            else if (te.ElementType == VarType.VarTextWriter)
            {
                // Buffered content is copied once per occurrence, so a variable used twice emits
                // the same text twice.
                TextWriter writer = (TextWriter)te.Element;
                writer.Flush();
                _innerWriter.Write(writer.ToString());
            }
            else if (te.ElementType == VarType.VarBool)
            {
                // A false condition consumes everything up to its matching #ENDIF_ marker, found
                // with IfVarToEndIfVar, including any nested blocks; a true one writes nothing and
                // lets the block's contents flow.
                if (!(bool)te.Element)
                {
                    string endVarName = _template.IfVarToEndIfVar(name);
                    while (!_template.IsEmpty)
                    {
                        string varName = _template.GetFirstElement();
                        if (varName == endVarName)
                        {
                            break;
                        }
                        // Each skipped variable or #IF_ occurrence is subtracted from the counts
                        // that later Set, SetIf and GetWriter calls see, and an entry already
                        // supplied has one write used up.
                        _template.IncreaseOcurrencesToIgnore(varName);

                        TemplateElement varElement;
                        if (_varHashtable.TryGetValue(varName, out varElement))
                        {
                            TemplateElementMarkWrite(varName, varElement);
                        }
                    }
                }
            }

            TemplateElementMarkWrite(name, te);
        }

        /// <summary>
        /// Counts down one occurrence; at zero the entry leaves the table.
        /// </summary>
        private void TemplateElementMarkWrite(string name, TemplateElement te)
        {
            te.WriteCount--;
            if (te.WriteCount <= 0)
            {
                _varHashtable.Remove(name);
                // Buffered writers the caller has finished with are closed once all their occurrences are written.
                if (te.ElementType == VarType.VarTextWriter && te.CanWrite)
                {
                    var element = te.Element as TextWriter;
                    if (element != null)
                    {
                        element.Close();
                    }
                    te.Element = null;
                }
            }
        }

        /// <summary>
        /// With searchVarsInHashTable false, only literal text is written. Example: for A%X%B the
        /// constructor writes A and stops at X; setting X to 1 then writes 1 and B.
        /// </summary>
        private void WritePossible(bool searchVarsInHashTable)
        {
            bool somethingWasWritten = true;
            while (somethingWasWritten)
            {
                somethingWasWritten = false;
                if (_template.CanGetString())
                {
                    _innerWriter.Write(_template.GetFirstElement());
                    somethingWasWritten = true;
                }
                else if (searchVarsInHashTable && !_template.IsEmpty)
                {
                    string var = _template.PeekFirstElement();
                    TemplateElement te;
                    // An entry whose writer is still open stops the loop here even though it is in
                    // the table.
                    if (_varHashtable.TryGetValue(var, out te) && te.CanWrite)
                    {
                        _template.GetFirstElement();
                        WriteTemplateElement(var, te);
                        somethingWasWritten = true;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike WritePossible, this never stops early: a missing variable is reported and
        /// dropped, and an open writer is reported but its element is still processed.
        /// </summary>
        protected virtual void WriteAll()
        {
            while (!IsAllWritten)
            {
                if (_template.CanGetString())
                {
                    _innerWriter.Write(_template.GetFirstElement());
                }
                else
                {
                    string var = _template.GetFirstElement();
                    TemplateElement te;
                    if (!_varHashtable.TryGetValue(var, out te))
                    {
                        Context.OnTemplateError(TemplateErrorType.TemplateFinishedWithoutSpecifyingVar, _templateName, var);
                    }
                    else
                    {
                        if (!te.CanWrite)
                        {
                            Context.OnTemplateError(TemplateErrorType.TemplateFinishedWithoutClosingWriter, _templateName, var);
                        }
                        WriteTemplateElement(var, te);
                    }
                }
            }
        }

        public virtual void Set(string var, string text)
        {
            int ocurrences = _template.GetOcurrences(var);
            // A missing variable is reported and marks the template invalid, but the value is
            // still stored.
            if (ocurrences < 1)
            {
                _isValid = false;
                Context.OnTemplateError(TemplateErrorType.TemplateVarNotFound, _templateName, var);
            }
            // A second Set for a name still in the table is reported, and the first value is kept.
            if (_varHashtable.ContainsKey(var))
            {
                Context.OnTemplateError(TemplateErrorType.TemplateVarWrittenMultipleTimes, _templateName, var);
            }
            else
            {
                _varHashtable.Add(var, new TemplateElement(true, VarType.VarString, text, ocurrences));
            }

            // Writing resumes only when this variable is next; otherwise the value waits in the
            // table.
            if (_template.CanGetVar(var))
            {
                WritePossible(true);
            }
        }

        public virtual void Set(string var, AbstractCodeFragment codeFragment)
        {
            // Disposing the returned writer at the end of the block is what marks the variable
            // ready.
            using (var writer = GetWriter(var))
            {
                codeFragment.Flush(writer);
            }
        }

        public virtual void Set<T>(string var, IEnumerable<T> codeFragments) where T : AbstractCodeFragment
        {
            using (var writer = GetWriter(var))
            {
                foreach (var codeFragment in codeFragments)
                {
                    codeFragment.Flush(writer);
                }
            }
        }

        /// <summary>
        /// Registers two conditions, #IF_name with toWrite and #IF_NOT_name with its negation, so
        /// one call resolves either form in the template; it is an error only when neither appears.
        /// </summary>
        public virtual void SetIf(string var, bool toWrite)
        {
            string ifVar = _template.VarToIfVar(var);
            string negatedIfVar = _template.VarToNegatedIfVar(var);

            int ifVarOcurrences = _template.GetOcurrences(ifVar);
            int negatedIfVarOcurrences = _template.GetOcurrences(negatedIfVar);

            if (ifVarOcurrences < 1 && negatedIfVarOcurrences < 1)
            {
                _isValid = false;
                Context.OnTemplateError(TemplateErrorType.TemplateVarNotFound, _templateName, var);
            }

            SetIfBranch(ifVar, toWrite, ifVarOcurrences);
            SetIfBranch(negatedIfVar, !toWrite, negatedIfVarOcurrences);
        }

        private void SetIfBranch(string ifvar, bool toWrite, int ocurrences)
        {
            if (_varHashtable.ContainsKey(ifvar))
            {
                Context.OnTemplateError(TemplateErrorType.TemplateVarWrittenMultipleTimes, _templateName, ifvar);
            }
            else
            {
                _varHashtable.Add(ifvar, new TemplateElement(true, VarType.VarBool, toWrite, ocurrences));
            }
            if (_template.CanGetVar(ifvar))
            {
                WritePossible(true);
            }
        }

        public virtual TextWriter GetWriter(string var)
        {
            int ocurrences = _template.GetOcurrences(var);
            if (ocurrences < 1)
            {
                _isValid = false;
                Context.OnTemplateError(TemplateErrorType.TemplateVarNotFound, _templateName, var);
                // A name not in the template gets a throwaway buffer whose text is discarded and
                // whose close reports nothing.
                return new StringWriter();
            }
            // Direct case: a single occurrence that is next in the queue means all text before it
            // is already written, so the caller can write straight to the output. Example: for
            // A%X%B, X's writer puts text between A and B, and closing it writes B.
            if ((_template.GetOcurrences(var) == 1) && _template.CanGetVar(var))
            {
                if (_varHashtable.ContainsKey(var))
                {
                    Context.OnTemplateError(TemplateErrorType.TemplateVarWrittenMultipleTimes, _templateName, var);
                }
                else
                {
                    _varHashtable.Add(var, new TemplateElement(false, VarType.VarStream, null, ocurrences));
                }

                return new TemplateWriter(_innerWriter, _closeWriterDelegate, var);
            }
            else
            {
                // Otherwise text is buffered and copied into the output at each occurrence once
                // the writer is closed.
                TextWriter textWriter = new StringWriter();
                if (_varHashtable.ContainsKey(var))
                {
                    Context.OnTemplateError(TemplateErrorType.TemplateVarWrittenMultipleTimes, _templateName, var);
                }
                else
                {
                    _varHashtable.Add(var, new TemplateElement(false, VarType.VarTextWriter, textWriter, ocurrences));
                }

                return new TemplateWriter(textWriter, _closeWriterDelegate, var);
            }
        }

        /// <summary>
        /// Called by TemplateWriter.Close; it marks the entry ready and resumes writing if the
        /// entry is next, only logs a trace warning if the entry is already writable and not a
        /// plain string, and ignores a name already removed from the table.
        /// </summary>
        protected virtual void CloseWriter(string var)
        {
            TemplateElement te;
            if (_varHashtable.TryGetValue(var, out te))
            {
                if (!te.CanWrite)
                {
                    te.CanWrite = true;
                    if (_template.CanGetVar(var))
                    {
                        WritePossible(true);
                    }
                }
                else if (te.ElementType != VarType.VarString)
                {
                    OSTrace.Warning("TextTemplate: Writer was already closed for " + _templateName + ":" + var);
                }                
            }
        }

        public void Close()
            => Dispose(true);

        private TextWriter DecorateTabbedWriter(WriterType type, TextWriter innerWriter)
        {
            switch (type)
            {
                case WriterType.TabbedCode:
                    return new TabbedCodeWriter(innerWriter);
                case WriterType.SplitLines:
                    return new TabbedTextWriter(innerWriter);
                // Any other value reaches the default label and gets the writer unwrapped.
                default:
                case WriterType.NotTabbed:
                    return innerWriter;
            }
        }

        private void CloseFileStream()
        {
            if (_innerWriter != null)
            {
                _innerWriter.Flush();
                _innerWriter.Close();
                _innerWriter = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _disposed;

        /// <summary>
        /// The remainder is written before an owned output is flushed and closed, and calls after
        /// the first do nothing.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _disposed = true;

                if (disposing)
                {
                    // Skipped after a not-found error, which leaves the output without the
                    // remaining template text.
                    if (_isValid && _innerWriter != null)
                    {
                        WriteAll();
                    }
                    if (!_usingExternalWriter && _innerWriter != null)
                    {
                        CloseFileStream();
                    }

                    // Clean managed resources
                    _innerWriter = null;

                    if (_template != null)
                    {
                        _template.Dispose();
                        _template = null;
                    }
                    if (_varHashtable != null)
                    {
                        _varHashtable.Clear();
                        _varHashtable = null;
                    }

                    _closeWriterDelegate = null;
                    _templateName = null;
                }
            }
        }
    }
}
