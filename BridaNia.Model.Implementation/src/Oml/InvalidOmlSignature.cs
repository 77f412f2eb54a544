/*
 * Exception whose message concatenates the OML header's name, database key value, product id and
 * name, activation code and last editor.
 */
using System;
using BridaNia.RuntimeCommon;

#nullable enable

namespace BridaNia.Model.Implementation.Oml {
	public sealed class InvalidOmlSignature : Exception {
		public InvalidOmlSignature(OmlHeader header) : base("Signature " + header.Name + " " + header.Key.DatabaseValue() + " " + header.ProductId + " " + header.ProductName + " " + header.ActivationCode + " " + header.LastChangedBy + ".") { }
	}
}
