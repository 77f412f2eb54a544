/*
 * Writes model objects and primitive values to a binary stream, while subclasses choose the
 * encoding through the abstract Write overloads, WriteMarker and GetTypeId. Write(Object) checks
 * the runtime type and passes the value to a typed overload. Serializable model objects are either
 * embedded, as a marker, a type id and their own Serialize output, or written as a marker plus
 * their identifier, and ShouldEmbed makes that choice. Values such as Guid, XElement, keys and
 * dates are reduced to one primitive write.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Serialization {
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Low number of lines")]
	public abstract class BaseBinarySerializer : IBinarySerializer {

		protected abstract Int32 GetTypeId(Type type);
		protected abstract Boolean ShouldEmbed(ISSSerializable obj);

		public abstract void Write(UInt16 i);
		public abstract void Write(Int32 i);
		public abstract void Write(UInt32 i);
		public abstract void Write(String s);
		public abstract void Write(Boolean b);
		public abstract void Write(Byte[] b);
		public abstract void Write(Int64 l);
		protected abstract void WriteMarker(SerializationMarker marker);

		/// <summary>
		/// Writes a type tag before the value so a reader can rebuild it. Enums share the EnumType
		/// tag, other objects use their assembly-qualified name, and null gets NoType followed by
		/// the Null marker from Write(Object).
		/// </summary>
		public void WriteObject(Object obj) {
			if (obj != null) {
				if (obj is Enum)
					this.Write(SerializationConstants.EnumType);
				else
					this.Write(obj.GetType().AssemblyQualifiedName);
			}
			else
				this.Write(SerializationConstants.NoType);
			this.Write(obj);
		}

		/// <summary>
		/// The first matching check wins, so an enum is caught by the Int32 branch and written as
		/// an integer. An object that is both ISSSerializable and IObjectIdentifier goes down the
		/// serializable path. A type with no matching branch throws NotImplementedException.
		/// </summary>
		public virtual void Write(Object obj) {
			if (obj == null) {
				this.WriteMarker(SerializationMarker.Null);
				return;
			}
			ISSSerializable ssobj = obj as ISSSerializable;
			if (ssobj != null) {
				this.Write(ssobj);
				return;
			}
			IObjectIdentifier idobj = obj as IObjectIdentifier;
			if (idobj != null) {
				this.Write(idobj);
				return;
			}
			String stringObj = obj as String;
			if (stringObj != null) {
				this.Write(stringObj);
				return;
			}
			if (obj is Int32 || obj is Enum) {
				this.Write((Int32)obj);
				return;
			}
			if (obj is UInt32) {
				this.Write((UInt32)obj);
				return;
			}
			if (obj is Boolean) {
				this.Write((Boolean)obj);
				return;
			}
			if (obj is Byte[]) {
				this.Write((Byte[])obj);
				return;
			}
			Nullable<Int32> viewStateType = obj as Nullable<Int32>;
			if (viewStateType != null) {
				this.Write(viewStateType);
				return;
			}
			if (obj is UInt16) {
				this.Write((UInt16)obj);
				return;
			}
			XElement xElem = obj as XElement;
			if (xElem != null) {
				this.Write(xElem);
				return;
			}
			if (obj is ObjectKey) {
				this.Write((ObjectKey)obj);
				return;
			}
			CompoundKey compKey = obj as CompoundKey;
			if (compKey != null) {
				this.Write(compKey);
				return;
			}
			if (obj is Guid) {
				this.Write((Guid)obj);
				return;
			}
			if (obj is Enum) {
				this.Write((Enum)obj);
				return;
			}
			if (obj is Int64) {
				this.Write((Int64)obj);
				return;
			}
			if (obj is DateTime) {
				this.Write((DateTime)obj);
				return;
			}
			PreviousValue previousValue = obj as PreviousValue;
			if (previousValue != null) {
				this.Write(previousValue);
				return;
			}
			// A pair writes its two parts back to back with no marker, so a reader must expect
			// exactly two values here.
			IPair pair = obj as IPair;
			if (pair != null) {
				this.Write(pair.First);
				this.Write(pair.Second);
				return;
			}
			throw new NotImplementedException("Not implemented for type " + obj.GetType().Name);
		}

		/// <summary>
		/// ShouldEmbed decides for each object whether its full content goes inline or only a
		/// reference to its identifier.
		/// </summary>
		public void Write(ISSSerializable obj) {
			if (this.ShouldEmbed(obj))
				this.WriteEmbeddedObject(obj);
			else
				this.WriteObjectReference(obj, false);
		}
		/// <summary>
		/// A read-only collection is written as a lone Null marker, through WriteObjectReference
		/// with null. The MustBeTrue check expects every element to be a SystemStructure or to come
		/// from one.
		/// </summary>
		public void Write<ElemType>(ISSCollection<ElemType> obj) where ElemType: IObject {
			if (obj != null && obj.IsReadOnly) {
				DebugExtensions.MustBeTrue(obj.All(x => {
					AbstractObject abstractObject = x as AbstractObject;
					return abstractObject != null && (abstractObject is SystemStructure || abstractObject.FromSystemStructure);
				}));
				this.WriteObjectReference(null, true);
			}
			else if (this.ShouldEmbed(obj))
				this.WriteEmbeddedObject(obj);
			else
				this.WriteObjectReference(obj, true);
		}
		/// <summary>
		/// The layout is the EmbeddedObject marker, then the subclass's integer type id, then
		/// whatever obj.Serialize writes back through this serializer, which can recurse into more
		/// Write calls.
		/// </summary>
		protected virtual void WriteEmbeddedObject(ISSSerializable obj) {
			if (obj == null) {
				this.WriteMarker(SerializationMarker.Null);
				return;
			}
			this.WriteMarker(SerializationMarker.EmbeddedObject);
			this.Write(this.GetTypeId(obj.GetType()));
			obj.Serialize(this);
		}

		/// <summary>
		/// Writes a marker for the identifier kind, then the identifier's own serialization. An
		/// identifier kind outside the three handled ones throws InvalidDataException before
		/// anything is written.
		/// </summary>
		protected virtual void WriteObjectReference(ISSSerializable obj, Boolean isCollection) {
			if (obj == null) {
				this.WriteMarker(SerializationMarker.Null);
				return;
			}
			IObjectIdentifier objId = obj.Id;
			if (objId is AbstractObjectIdentifier)
				this.WriteMarker(SerializationMarker.AbstractObjectIdentifier);
			else if (objId is CollectionIdentifier)
				this.WriteMarker(SerializationMarker.CollectionIdentifier);
			else if (objId is ExpressionElementIdentifier)
				this.WriteMarker(SerializationMarker.ExpressionElementIdentifier);
			else
				throw new InvalidDataException("Unexpected object identifier: " + objId.GetType().Name);
			this.Write(obj.Id);
		}

		public void Write(Guid guid) {
			this.Write(guid.ToByteArray());
		}
		public void Write(CultureInfo culture) {
			this.Write(culture == null ? null : culture.Name);
		}
		public void Write(MergeId mergeId) {
			mergeId.Serialize(this);
		}
		/// <summary>
		/// Writes an Integer marker and then the value, or a lone Null marker, so a reader checks
		/// the marker first.
		/// </summary>
		public void Write(Nullable<Int32> i) {
			if (i.HasValue) {
				this.WriteMarker(SerializationMarker.Integer);
				this.Write(i.Value);
			}
			else
				this.WriteMarker(SerializationMarker.Null);
		}
		/// <summary>
		/// A null key is written as the empty string, otherwise as the key's "S" format text.
		/// </summary>
		public virtual void Write(ObjectKey key) {
			this.Write(key == null ? String.Empty : key.ToString("S"));
		}
		public void Write(IObjectIdentifier obj) {
			obj.Serialize(this);
		}
		/// <summary>
		/// DisableFormatting writes the XML without added indentation or line breaks.
		/// </summary>
		public void Write(XElement elem) {
			this.Write(elem == null ? null : elem.ToString(SaveOptions.DisableFormatting));
		}
		public void Write(CompoundKey key) {
			this.Write(key.SerializeToString());
		}
		public void Write(Enum e) {
			this.Write(e.ToString());
		}
		/// <summary>
		/// ToBinary packs the ticks and the Kind into one Int64, so the Kind survives a round trip
		/// through DateTime.FromBinary.
		/// </summary>
		public void Write(DateTime dateTime) {
			this.Write(dateTime.ToBinary());
		}
		/// <summary>
		/// Unlike WriteEmbeddedObject, no type id follows the marker, and the value's own Serialize
		/// writes the rest.
		/// </summary>
		public void Write(PreviousValue previousValue) {
			if (previousValue == null) {
				this.WriteMarker(SerializationMarker.Null);
				return;
			}
			this.WriteMarker(SerializationMarker.EmbeddedObject);
			previousValue.Serialize(this);
		}
		/// <summary>
		/// By default this returns the object itself; subclasses can override it to supply a
		/// different sort key.
		/// </summary>
		public virtual Object OrderKeySelector(Object obj) {
			return obj;
		}
		public virtual Boolean ShouldSerialize(Metadata metadata) {
			return true;
		}
		/// <summary>
		/// These flags tell serialized objects what the output is for, either undo data or one of
		/// the hash kinds, and each subclass sets them.
		/// </summary>
		public abstract Boolean ForUndo { get; }
		public abstract Boolean ForGeneralHash { get; }
		public abstract Boolean ForCompilationHash { get; }
		public abstract Boolean ForCompilationInterfaceHash { get; }
		public abstract Boolean ForDebuggerHash { get; }
	}
}
