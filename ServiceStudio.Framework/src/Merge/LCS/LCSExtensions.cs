/*
 * Turns property values and strings into LCS atom sequences and renders compared sequences back to
 * text. How a value becomes atoms depends on its type: a sequence object supplies its own, a model
 * object becomes one atom, and text is split at the requested detail level into the whole string,
 * lines, words or single characters. After the comparison has set each atom's operation,
 * ToDecoratedText and ToDecoratedHTML wrap each run of atoms sharing an operation in tags, and
 * ConvertToString joins the display texts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using ServiceStudio.LightweightExpressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;
using AbstractObject = ServiceStudio.Model.AbstractObject;

namespace ServiceStudio.Merge.LCS {
    public static class LCSExtensions {

        /// <summary>
        /// Both regexes are built on first use and then reused by every later call.
        /// </summary>
        static Regex wordRegexp;
        static Regex lineRegexp;
		/// <summary>
		/// Returns no atoms when the owner, the property or the fetched value is null, so a side
		/// lacking the object compares as empty. Values that are neither sequences, model objects
		/// nor strings go through the property's string representation and are split like text.
		/// </summary>
		public static IEnumerable<LCSAtom> AsLCSAtomEnumerable(this AbstractObject ownerObj, PropertyDescriptor prop, Func<AbstractObject, PropertyDescriptor, object> valueGetter, LCSStringMinimumDetailLevel detailLevel) {
			if (ownerObj is null || prop is null) {
				return new LCSAtom[0];
			}
			object propValue = valueGetter(ownerObj, prop);
			if (propValue is null) {
				return new LCSAtom[0];
			}
            if (propValue is ILCSAtomSequence) {
				return ((ILCSAtomSequence) propValue).GetAtoms(detailLevel);
			}
			if (propValue is AbstractObject) {
				return new[] { new LCSAtom(((AbstractObject) propValue).DisplayName, (AbstractObject) propValue) };
			}
			if (propValue is string) {
				return ((string) propValue).AsLCSAtomEnumerable(detailLevel);
			}
			return prop.GetStringRepresentation(ownerObj, propValue, false).AsLCSAtomEnumerable(detailLevel);
		}

		/// <param name="value">The string that represents a sequence of chars</param>
		/// <param name="detailLevel">The level of detail to break into several LCSAtoms the string (words, lines, chars)</param>
		public static IEnumerable<LCSAtom> AsLCSAtomEnumerable(this string value, LCSStringMinimumDetailLevel detailLevel) {
			if (value.IsEmpty()) {
                yield break;
            }
            // Every split covers all characters, so joining the atoms' display texts gives back
            // the original string.
            switch (detailLevel) {
                case LCSStringMinimumDetailLevel.String:
                    yield return value.AsLCSAtom();
                    break;

                case LCSStringMinimumDetailLevel.Line:
                    if (lineRegexp == null) {
                        // Each match is one line with its trailing newline, plus a final line
                        // without one: "ab\ncd" gives "ab\n" and "cd".
                        lineRegexp = new Regex("([^\n]*\n|[^\n]+$)", RegexOptions.Compiled);
                    }

                    foreach (System.Text.RegularExpressions.Match match in lineRegexp.Matches(value)) {
                        yield return match.Value.AsLCSAtom();
                    }

                    break;

                case LCSStringMinimumDetailLevel.Word:
                    if (wordRegexp == null) {
                        // Matches a run of whitespace other than newline, a run of word
                        // characters, or any other single character. For example, "x = 10;\n"
                        // gives "x", " ", "=", " ", "10", ";", "\n".
                        wordRegexp = new Regex(@"[^\S\n]+|\w+|\W", RegexOptions.Compiled);
                    }
                    foreach (System.Text.RegularExpressions.Match match in wordRegexp.Matches(value)) {
                        yield return match.Value.AsLCSAtom();
                    }

                    break;

                // Any other level gives one char atom per character.
                default:
                    foreach (var c in value) {
                        yield return new LCSAtom($"{c}", c);
                    }
                    break;
            }
           

		}

		/// <summary>
		/// Display text and value are the same string, so equality compares the text.
		/// </summary>
		internal static LCSAtom AsLCSAtom(this string value) {
			return new LCSAtom(value, value);
		}
        
        /// <summary>
        /// For operations Equal, Equal, LocalOnly over "a", "b", "c", the result is
        /// "&lt;Equal&gt;ab&lt;/Equal&gt;&lt;LocalOnly&gt;c&lt;/LocalOnly&gt;". Atoms at the start
        /// whose operation is Undefined get no tag.
        /// </summary>
        public static string ToDecoratedText(this IEnumerable<LCSAtom> seq) {
			StringBuilder sb = new StringBuilder();
			LCSOperation lastOp = LCSOperation.Undefined;
			foreach (LCSAtom atom in seq) {
				if (lastOp != atom.Operation) {
					if (lastOp != LCSOperation.Undefined) {
						sb.Append("</" + lastOp.ToString() + ">");
					}
					lastOp = atom.Operation;
					sb.Append("<" + atom.Operation.ToString() + ">");
				}
				sb.Append(atom.DisplayValue);
			}
			if (lastOp != LCSOperation.Undefined) {
				sb.Append("</" + lastOp.ToString() + ">");
			}
			return sb.ToString();
		}

		/// <summary>
		/// Uses the same grouping as ToDecoratedText, but Equal runs are plain code, LocalOnly runs
		/// are green and ForeignOnly runs are struck through.
		/// </summary>
		public static string ToDecoratedHTML(this IEnumerable<LCSAtom> seq) {
			StringBuilder sb = new StringBuilder();
			string tagOp1 = "<code>";
			string tagOp2 = "<code style=\"color:green; background:LightGray\">";
			string tagOp3 = "<code style=\"text-decoration:line-through; background:LightGray\">";
			string tagEnd = "</code>";
			LCSOperation lastOp = LCSOperation.Undefined;
			foreach (LCSAtom atom in seq) {
				if (lastOp != atom.Operation) {
					if (lastOp != LCSOperation.Undefined) {
						sb.Append(tagEnd);
					}
					lastOp = atom.Operation;
					switch (atom.Operation) {
						case LCSOperation.Equal:
							sb.Append(tagOp1);
							break;
						case LCSOperation.LocalOnly:
							sb.Append(tagOp2);
							break;
						case LCSOperation.ForeignOnly:
							sb.Append(tagOp3);
							break;
					}
				}
				sb.Append(atom.DisplayValue);
			}
			if (lastOp != LCSOperation.Undefined) {
				sb.Append(tagEnd);
			}
			return sb.ToString();
		}

		public static string ConvertToString(this IEnumerable<LCSAtom> atoms) {
			var str = new StringBuilder();
			// StringBuilder.Append(object) uses ToString, which returns the display text.
			atoms.Apply(atom => str.Append(atom));
			return str.ToString();
		}


        internal static ILCSAtomSequence AsLCSAtomSequence(this string value) {
            return new StringAtomSequence(value);
        }

        /// <summary>
        /// Keeps the string and splits it only when atoms are requested, at whatever detail level
        /// the caller asks for.
        /// </summary>
        class StringAtomSequence : ILCSAtomSequence {
            String value;
            public StringAtomSequence(String value) {
                this.value = value;
            }
            public IEnumerable<LCSAtom> GetAtoms(LCSStringMinimumDetailLevel detailLevel) {
                return value.AsLCSAtomEnumerable(detailLevel);
            }
        }
    }
}
