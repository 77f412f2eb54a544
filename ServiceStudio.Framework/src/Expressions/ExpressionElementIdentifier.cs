/*
 * Names one element inside a parsed expression by pairing the owning expression's identifier with
 * an ElementIdentifier. Resolution looks the owner up through ObjectLookup as a ParsedExpression
 * and then asks that expression for the element. The three lookup variants differ only in how
 * strictly they need the owner to be present. The binary form is the owner identifier followed by
 * the element number, read back in the same order, and XML saving is not supported.
 */
using System;
using BridaNia.Model;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Expressions
{
  public class ExpressionElementIdentifier : IObjectIdentifier
  {
	private AbstractObjectIdentifier ownerId;
	private ElementIdentifier elementIdentifier;

	public Guid OwnerESpaceInstanceId { get { return ownerId.OwnerESpaceInstanceId; } }

	IObjectWithIdentifier IObjectIdentifier.GetObjectForDefaultHandler()
	{
	  // This uses the strict lookups for both the owner and the element, unlike the two Try
	  // variants below, which return null when the owner is not found.
	  return ObjectLookup.GetObject<ParsedExpression>(ownerId).GetElement(elementIdentifier);
	}

	IObjectWithIdentifier IObjectIdentifier.TryGetObjectForDefaultHandler()
	{
	  var owner = ObjectLookup.TryGetObject<ParsedExpression>(ownerId);
	  if(owner != null)
	  {
		return owner.TryGetElement(elementIdentifier);
	  }
	  return null;
	}

	IObjectWithIdentifier IObjectIdentifier.TryGetObjectIfLoadedForDefaultHandler()
	{
	  // This only succeeds if the owner is already loaded, so it does not cause the owning
	  // expression to be loaded.
	  var owner = ObjectLookup.TryGetObjectIfLoaded<ParsedExpression>(ownerId);
	  if(owner != null)
	  {
		return owner.TryGetElement(elementIdentifier);
	  }
	  return null;
	}


	public ExpressionElementIdentifier(IUndoDeserializer reader)
	{
	  reader.Read(out ownerId);
	  // The owner identifier must be read before the element number, matching the order that
	  // Serialize writes them.
	  elementIdentifier.Read(reader);
	}

	public ExpressionElementIdentifier(AbstractExpression owner, ElementIdentifier elementIdentifier)
	{
	  // A null owner leaves ownerId null.
	  this.ownerId = owner == null ? null : owner.Id;
	  this.elementIdentifier = elementIdentifier;
	}
	public void Serialize(IBinarySerializer serializer)
	{
	  serializer.Write(ownerId);
	  elementIdentifier.Serialize(serializer);
	}

	public void Save(IPropertyMetadata keyProperty, IXmlSerializer saver)
	{
	  throw new NotSupportedException();
	}

	public override string ToString()
	{
	  // With a null owner the text is just a colon and the number, for example ":7".
	  return ownerId?.ToString() + ":" + elementIdentifier.ToString();
	}

	public override bool Equals(object obj)
	{
	  var that = obj as ExpressionElementIdentifier;
	  return that != null && ownerId.Equals(that.ownerId) && elementIdentifier.Equals(that.elementIdentifier);
	}

	public override int GetHashCode()
	{
	  // The two part hashes are combined with XOR, and Equals requires both parts to match.
	  return ownerId.GetHashCode() ^ elementIdentifier.GetHashCode();
	}

  }
}
