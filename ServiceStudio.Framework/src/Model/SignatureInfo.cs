using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.Model.Implementation.Oml.Signatures;
using BridaNia.Model.Implementation.Signatures;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;

using XName = System.Xml.Linq.XName;
using XNamespace = System.Xml.Linq.XNamespace;

namespace ServiceStudio.Model
{
	/// <summary>
	/// Encapsulates the signature info, plus the list of anonymous types that are referred by this type
	/// </summary>
	public class SignatureInfo
	{
		public FullElementSignature FullElementSignature;
		public IEnumerable<Pair<CompoundTypeKind, Guid>> ReferedAnonymousTypes;
				
		public SignatureInfo( FullElementSignature fullElementSignature, IEnumerable<Pair<CompoundTypeKind, Guid>> anonymousTypes )
		{
			FullElementSignature = fullElementSignature;
			// Copied into a list so that a deferred source sequence is evaluated once and later
			// changes to it are not seen.
			ReferedAnonymousTypes = anonymousTypes.ToList();
		}
		public SignatureInfo( XElementReader reader )
		{
			FullElementSignature = new FullElementSignature( reader );
			// A signature read from XML carries no anonymous-type references.
			ReferedAnonymousTypes = Enumerable.Empty<Pair<CompoundTypeKind, Guid>>();
		}
		
		public ObjectKey OriginalKey { get { return FullElementSignature.OriginalKey; } }

		/// <summary>
		/// Writes the signature into the element the writer has open. The reading constructor takes
		/// the attributes and the signature child straight from that element, so the content of the
		/// "obj" element built by FullElementSignature.Save is written without that wrapper.
		/// </summary>
		public void Save(BridaNia.Model.Implementation.Oml.Oml.Writer writer)
		{
			var saved = FullElementSignature.Save();
			foreach (var attribute in saved.Attributes())
			{
				writer.AddAttribute(attribute.Name.LocalName, attribute.Value);
			}
			foreach (var child in saved.Elements())
			{
				writer.AddElement(child);
			}
		}
	}

	/// <summary>
	/// Groups a signature's state, its info and its compound key.
	/// </summary>
	public class SignatureWrapper
	{
		public SignatureWrapper( SignatureState state, SignatureInfo signatureInfo, CompoundKey compoundKey )
		{
			State = state;
			Info = signatureInfo;
			CompoundKey = compoundKey;
		}

		public SignatureState State { get; }
		public SignatureInfo Info { get; }
		public CompoundKey CompoundKey { get; }
	}
}
