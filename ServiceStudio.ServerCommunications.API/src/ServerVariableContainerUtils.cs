/*
 * Fills server-side debugger variable trees from an XML evaluation reply. Evaluate gathers one
 * container per distinct Path and passes them to a caller-supplied function that queries the
 * server. It indexes the reply's top-level elements by their name attribute and lets ParseValue
 * walk each variable. ParseValue sets the type, value and trimmed flag, turns XML attributes into
 * child variables, and recurses into sub-elements unless evaluation is deferred.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

using BridaNia.RuntimeCommon;

using ServiceStudio.PluginAPI.Debugger;
using BridaNia.Model.Implementation.Oml;

namespace ServiceStudio.ServerCommunications.API
{
	public static class ServerVariableContainerUtils
	{
        public const string NameAttribute = "name";

		const string DeferredEvaluationTag = "DeferredEvaluation";

		/// <summary>
		/// An empty reply leaves the variables untouched, and any exception while loading or
		/// applying the reply is swallowed.
		/// </summary>
		internal static void Evaluate(IEnumerable<IServerVariableContainer> vars, Func<IEnumerable<IServerVariableContainer>, string> EvaluateAtServer)
		{
            var distinctVarsToEvaluate = new Dictionary<string, IServerVariableContainer>();

            vars.Apply(v => v.CollectDistinct(distinctVarsToEvaluate));

			var varsXml = EvaluateAtServer(distinctVarsToEvaluate.Values);
			if (varsXml.IsEmpty())
				return;

			try
			{
				var doc = new XmlDocument();
				doc.LoadXml(varsXml);

                var varValues = new Dictionary<string, XmlElement>();
                foreach (var valueElement in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
                {
                    var varName = valueElement.GetAttribute(NameAttribute);
                    // Keyed by the name attribute; a later element with the same name replaces an
                    // earlier one.
                    varValues[varName] = valueElement;
                }

				vars.Apply(v => v.ParseValue(varValues));
			}
			catch
			{
			}
		}

		static bool IsUnavailableValue(string value)
		{
			// Null is never unavailable; any value beginning with -unavailable is.
			return value != null && value.StartsWith("-unavailable");
		}

		/// <summary>
		/// defaultElement is the sub-element passed in by ProcessSubElement; an entry in varsXml
		/// for the variable's Path takes precedence over it.
		/// </summary>
		static void ParseValue(this IServerVariableContainer @var, IDictionary<string, XmlElement> varsXml, XmlElement defaultElement = null)
		{
			XmlElement elem;
			if (@var.Path.IsEmpty() || !varsXml.TryGetValue(@var.Path, out elem))
				elem = defaultElement;

			// If innerText is empty, try to discover the value inside element attributes
			var value = elem != null ? elem.InnerText : null;

			if (value.IsEmpty())
				value = elem != null ? elem.GetAttribute("debug.value") : null;

			var isTrimmed = false;

			if (elem != null)
			{
				isTrimmed = OmlAttrParser.GetBoolean(elem.GetAttribute("debug.trimmed"));
			}

			// A top-level reply entry is a wrapper: the value and trimmed flag are read from it
			// first, then parsing continues on its first child element, which carries the typed
			// content.
			if (elem != null && elem.ParentNode == elem.OwnerDocument.DocumentElement)
				elem = elem.ChildNodes.OfType<XmlElement>().FirstOrDefault();

			@var.IsUnavailable = IsUnavailableValue;

			// Without a typed element, the raw value is stored as AdvancedTypes and no children
			// are built.
			if (elem == null)
			{
				@var.Type = VariableType.AdvancedTypes;
				@var.SetValue(EncodeNonPrintableCharacters(value), isTrimmed);
				return;
			}

			@var.Type = elem.ToVariableType();

			@var.SetValue(EncodeNonPrintableCharacters(value), isTrimmed);

			foreach (XmlAttribute attr in elem.Attributes)
				@var.ProcessAttribute(attr);

			// Evaluation is deferred when the element itself is DeferredEvaluation or has such a
			// child; children are then not parsed.
			var deferredEvaluation = elem.Name == DeferredEvaluationTag || elem[DeferredEvaluationTag] != null;

			@var.IsEvaluationDeferred = deferredEvaluation;
			if (deferredEvaluation)
				return;

			foreach (XmlElement subElem in elem.ChildNodes.OfType<XmlElement>())
				if (subElem.Name != DeferredEvaluationTag)
					@var.ProcessSubElement(varsXml, subElem);
		}

		/// <summary>
		/// debug.* attributes are metadata and never become children; an attribute Id is marked
		/// trimmed when debug.trimmed.Id on the same element is true.
		/// </summary>
		static void ProcessAttribute(this IServerVariableContainer @var, XmlAttribute attr)
		{
			var name = attr.Name;
			if (name.StartsWith("debug."))
				return;

			var child = @var.GetOrCreateChild(name);
			child.Type = VariableType.AdvancedTypes;

			var isTrimmedAttributeName = "debug.trimmed." + name;
			var isTrimmed = false;

			if (attr.OwnerElement != null)
			{
				isTrimmed = OmlAttrParser.GetBoolean(attr.OwnerElement.GetAttribute(isTrimmedAttributeName));
			}

			child.SetValue(EncodeNonPrintableCharacters(attr.Value), isTrimmed);
		}

		static void ProcessSubElement(this IServerVariableContainer @var, IDictionary<string, XmlElement> varsXml, XmlElement elem)
		{
			// The child is named by debug.field when present, and by the element name otherwise.
			var name = elem.GetAttribute("debug.field");
			if (name.IsEmpty())
				name = elem.Name;

			@var.GetOrCreateChild(name).ParseValue(varsXml, elem);
		}

		static VariableType ToVariableType(this XmlElement element)
		{
			return ToVariableType(element.Name);
		}

		static VariableType ToVariableType(string elementName)
		{
			switch (elementName)
			{
			case "local": return VariableType.AdvancedTypes;
			case "Structure": return VariableType.Structure;
			case "Entity": return VariableType.Entity;
			case "Record": return VariableType.Record;
			case "Record.List": return VariableType.RecordList;
			case "Execute.Action": return VariableType.Action;
			case "Widget": return VariableType.Widget;
			// Element names not listed map to Other.
			default: return VariableType.Other;
			}
		}

		/// <summary>
		/// Among containers sharing a Path, the first is kept unless a later one wants its children
		/// evaluated and the first does not; two containers at x, the first without and the second
		/// with child evaluation, leave the second. Only children that want evaluation are visited,
		/// through a snapshot array.
		/// </summary>
		static void CollectDistinct(this IServerVariableContainer var, IDictionary<string, IServerVariableContainer> distinctVarsToEvaluate)
		{
			IServerVariableContainer child;
			if (distinctVarsToEvaluate.TryGetValue(var.Path, out child))
			{
				if (var.ShouldEvaluateChildren && !child.ShouldEvaluateChildren)
					distinctVarsToEvaluate[var.Path] = var;
			}
			else
				distinctVarsToEvaluate.Add(var.Path, var);

			if(var.ShouldEvaluateChildren)
			{
				var.VariableChildren.Where(c => c.ShouldEvaluateChildren).ToArray().Apply(c => c.CollectDistinct(distinctVarsToEvaluate));
			}
		}

		static string EncodeNonPrintableCharacters(string input)
		{
			// Null or empty input is returned unchanged.
			if (input.IsEmpty())
				return input;

			var encodedText = new StringBuilder();

			// Control characters other than whitespace become hex entities, so character 1 becomes
			// "&#x1;"; tabs and newlines stay.
			input.Apply(c => {if (Char.IsControl(c) && !Char.IsWhiteSpace(c)) encodedText.Append($"&#x{(int)c:X};"); else encodedText.Append(c); });

			return encodedText.ToString();
		}
	}
}
