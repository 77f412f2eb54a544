/*
 * Parses template text into a queue of literal text, variable, #IF_ and #ENDIF_ elements found by
 * the %NAME% pattern, and counts how often each variable and #IF_ marker appears. Readers consume
 * the queue from the front: CanGetString discards pending #ENDIF_ markers and reports whether
 * literal text is next, CanGetVar reports whether a given marker is next, and GetFirstElement
 * removes it. Clone gives each user a private copy of the queue while sharing the counts, which
 * are written only during parsing. Occurrences skipped inside false conditional blocks are tracked
 * per instance and subtracted by GetOcurrences.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace BridaNia.CodeGeneration.Templates
{
    internal class TemplateStruct : IDisposable
    {
        // Define static RegEx variable - it will be static and thread-safe. It can be accessed from different instances of the class at the same time.
        private static readonly Regex VarRegex = new Regex("%((#IF_)|(#ENDIF_)|)[0-9A-Z_]+%", RegexOptions.Compiled);

        private const string IfTag = "#IF_";
        /// <summary>
        /// Never matched on its own: %#IF_NOT_X% parses as an #IF_ element named #IF_NOT_X, so this
        /// prefix is used only when building names.
        /// </summary>
        private const string NegatedIfTag = "#IF_NOT_";
        private const string EndIfTag = "#ENDIF_";

        public string Name;
        private Queue<TemplateStructElement> _templateQueue;
        #region Ocurrences
        /// <summary>
        /// Count per variable and #IF_ name, while #ENDIF_ names are not counted; it is shared by a
        /// cached template and all its clones.
        /// </summary>
        private IDictionary<string, int> _ocurrences;
        private IDictionary<string, int> ocurrences => _ocurrences;

        private IDictionary<string, int> _ocurrencesToIgnore;
        private IDictionary<string, int> ocurrencesToIgnore => _ocurrencesToIgnore ?? (_ocurrencesToIgnore = new Dictionary<string, int>());
        #endregion

        /// <summary>
        /// Example: "a%X%b" yields literal a, variable X, literal b, with X counted once.
        /// </summary>
        private void CreateTemplateStruct(string text)
        {
            // Index just past the last match; it stays zero only when nothing matched, because
            // every match is at least three characters long.
            int now = 0;

            string var = "";

            var matches = VarRegex.Matches(text);
            foreach (Match match in matches)
            {
                if (match.Index > now)
                {
                    Enqueue(new TemplateStructElement(ElementType.String, text.Substring(now, match.Index - now)));
                }
                now = match.Index + match.Length;

                // Strips the two percent signs, so %#IF_X% yields #IF_X.
                var = match.Value.Substring(1, match.Value.Length - 2);

                ElementType type = ElementType.Var;

                if (var.StartsWith("#"))
                {
                    if (var.StartsWith(IfTag))
                    {
                        type = ElementType.If;
                        ocurrences[var] = GetOcurrences(var) + 1;
                    }
                    else if (var.StartsWith(EndIfTag))
                    {
                        type = ElementType.EndIf;
                    }
                }
                if (type == ElementType.Var)
                {
                    ocurrences[var] = GetOcurrences(var) + 1;
                }

                Enqueue(new TemplateStructElement(type, var));
            }

            // Text with no match at all, even empty text, becomes one literal element.
            if (now == 0)
            {
                Enqueue(new TemplateStructElement(ElementType.String, text));
            }
            else
            { //NOT All is a variable
                if (now < text.Length)
                { //There are more Strings left to add
                    Enqueue(new TemplateStructElement(ElementType.String, text.Substring(now, text.Length - now)));
                }
            }
        }

        public TemplateStruct Clone()
        {
            return new TemplateStruct(this);
        }

        /// <summary>
        /// Copies the element queue so that consumption is per instance, but shares the occurrence
        /// dictionary of the source.
        /// </summary>
        private TemplateStruct(TemplateStruct template)
        {
            Name = template.Name;

            //Copy Elements
            _templateQueue = new Queue<TemplateStructElement>(template._templateQueue);

            //Use the same ocurrences as before
            _ocurrences = template.ocurrences;
        }

        public TemplateStruct(string name, string template)
        {
            Name = name;
            _templateQueue = new Queue<TemplateStructElement>();
            _ocurrences = new Dictionary<string, int>();

            CreateTemplateStruct(template);
        }

        public TemplateStruct()
        {
            Name = "NullTemplate";
            _templateQueue = new Queue<TemplateStructElement>();
        }

        public bool IsEmpty => _templateQueue.Count == 0;

        public bool CanGetString()
        {
            if (!IsEmpty)
            {
                TemplateStructElement te = null;
                // An #ENDIF_ at the front produces no output, so it is dropped; if only markers
                // remain, the queue empties and the last one seen makes the result false.
                while ((te == null || te.Type == ElementType.EndIf) && !IsEmpty)
                {
                    te = _templateQueue.Peek();
                    if (te.Type == ElementType.EndIf)
                    {
                        _templateQueue.Dequeue();
                    }
                }
                return te.Type == ElementType.String;
            }
            return false;
        }

        public int GetOcurrences(string varName)
        {
            int occurrences;
            // Total count minus the ignored ones, or zero for a name never parsed; for example, X
            // parsed three times with one occurrence skipped gives 2.
            return ocurrences.TryGetValue(varName, out occurrences) ? occurrences - GetOcurrencesToIgnore(varName) : 0;
        }

        private int GetOcurrencesToIgnore(string varName) => ocurrencesToIgnore.GetValueOrDefault(varName);

        public void IncreaseOcurrencesToIgnore(string varName)
        {
            // Only names with a positive remaining count are recorded, so literal text and #ENDIF_
            // names dequeued while a block is skipped leave no entry.
            if (GetOcurrences(varName) > 0)
            {
                ocurrencesToIgnore[varName] = GetOcurrencesToIgnore(varName) + 1;
            }
        }

        public string VarToIfVar(string varname)
        {
            return IfTag + varname;
        }

        public string VarToNegatedIfVar(string varname)
        {
            return NegatedIfTag + varname;
        }

        public string VarToEndIfVar(string varname)
        {
            return EndIfTag + varname;
        }

        public string IfVarToEndIfVar(string varname)
        {
            if (!varname.StartsWith(IfTag))
            {
                throw new InvalidOperationException(string.Format("Invalid #IF variable: {0}/{1}", Name, varname));
            }

            // Example: #IF_NOT_X becomes #ENDIF_NOT_X; names cannot contain #, so only the leading
            // prefix is replaced.
            return varname.Replace(IfTag, EndIfTag);
        }

        public bool CanGetVar(string varName)
        {
            if (!IsEmpty)
            {
                TemplateStructElement te = _templateQueue.Peek();
                if (te.Type != ElementType.String)
                {
                    return te.Str.Equals(varName);
                }
            }
            return false;
        }

        /// <summary>
        /// Dequeues the front element of any kind; Queue throws InvalidOperationException when it
        /// is empty, so the callers here check IsEmpty or peek first.
        /// </summary>
        public string GetFirstElement()
        {
            TemplateStructElement te = _templateQueue.Dequeue();
            return te.Str;
        }

        public string PeekFirstElement()
        {
            TemplateStructElement te = _templateQueue.Peek();
            return te.Str;
        }

        private void Enqueue(TemplateStructElement te)
        {
            _templateQueue.Enqueue(te);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _disposed;

        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _disposed = true;

                if (disposing)
                {
                    _templateQueue.Clear();
                    _ocurrencesToIgnore?.Clear();
                }

                Name = null;
                // Only the reference is dropped, not the contents, because the dictionary is
                // shared with the cached template and other clones.
                _ocurrences = null;
            }
        }

        private class TemplateStructElement
        {
            public ElementType Type;
            public string Str;

            public TemplateStructElement(ElementType type, string str)
            {
                Type = type;
                Str = str;
            }
        }

        private enum ElementType
        {
            String,
            Var,
            If,
            EndIf
        }
    }
}
