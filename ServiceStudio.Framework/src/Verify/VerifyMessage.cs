/*
 * Represents one verification message attached to a model object and its properties, and exposes
 * its text through the shared message definition looked up by id and parameters. The constructors
 * capture the owning ESpace, the object identifier, the property names, the id and the parameters;
 * equality and hashing over these let messages be compared and kept in hash sets of hidden
 * messages. Loading reads attributes first and then the child parameter elements, which are then
 * passed through UnLUV. Hiding goes through InnerSetHidden, which can record undo steps, refresh
 * the object's view and mark the ESpace as modified.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Communication;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;

namespace ServiceStudio.Verify
{
    public partial class VerifyMessage : global::BridaNia.Communication.IMessage, IMessageObject, Serialization.IXmlSerializable, Commands.ICommandTarget
    {
        /// <summary>
        /// Taken from the object at construction and returned as the ESpace of this command target.
        /// </summary>
        private readonly ESpace ownerESpace;
        protected static readonly ServiceStudio.Common.Observability.Logger VerifyMessageLogger = new ServiceStudio.Common.Observability.Logger("643b5013-c2e9-5a71-a639-afbe69953edf", Runtime.Instance, null, null);

        /// <summary>
        /// The id and the IMessageObject members below all go through MessageDefinition, so each
        /// access looks up the definition again with the current id and parameters.
        /// </summary>
        public string Id {
            get {
                return MessageDefinition.Id;
            }
        }

        string IMessageObject.Message {
            get {
                return MessageDefinition.Message;
            }
        }

        string IMessageObject.Detail {
            get {
                return MessageDefinition.Detail;
            }
        }

        string IMessageObject.ExtraInfo {
            get {
                return MessageDefinition.ExtraInfo;
            }
        }

        int IMessageObject.HelpRef {
            get {
                return MessageDefinition.HelpRef;
            }
        }

        bool IMessageObject.Submitable {
            get {
                return MessageDefinition.Submitable;
            }
        }

        public const string PerformanceWarningMessage = "Performance Warning";
        public const string SecurityWarningMessage = "Security Warning";
        /// <summary>
        /// Maps each warning label to the phrase naming what that kind of warning helps prevent.
        /// </summary>
        public readonly static Dictionary<string,string> OneCPCategories = new Dictionary<string, string> {
            {PerformanceWarningMessage, PerformanceSuggestionPrevention},
            {SecurityWarningMessage, SecurityWarningPrevention}
        };

        private const string PerformanceSuggestionPrevention = "the application from running slowly";
        private const string SecurityWarningPrevention = "security issues";

        #region constructors
        public VerifyMessage()
        {}

        public VerifyMessage(Model.Interfaces.IObject obj, VerifyMessageId message, params string[] messageParameters)
            : this(obj, Enumerable.Empty<Model.PropertyDescriptors.PropertyDescriptor>(), message, messageParameters)
        {}

        /// <summary>
        /// The chained constructor runs first and stores the single property's name; this body then
        /// flags the message as being about the object's test value when the property is that
        /// object's test value descriptor.
        /// </summary>
        public VerifyMessage(Model.Interfaces.IObject obj, Model.PropertyDescriptors.PropertyDescriptor property, VerifyMessageId messageId, params string[] messageParameters)
            : this(obj, property.ToEnumerable(), messageId, messageParameters)
        {
            var objWithTestValue = obj as Model.Interfaces.IObjectWithTestValue;
            if (objWithTestValue != null && property == objWithTestValue.TestValuePropertyDescriptor)
            {
                this.isForTestValue = true;
            }
        }

        /// <summary>
        /// Keeps only the descriptors' names, in the order the sequence yields them.
        /// </summary>
        public VerifyMessage(Model.Interfaces.IObject obj, IEnumerable<Model.PropertyDescriptors.PropertyDescriptor> properties, VerifyMessageId messageId, params string[] messageParameters)
            : this(obj, System.Linq.Enumerable.Select(properties, (Model.PropertyDescriptors.PropertyDescriptor prop) => { return prop.Name; }).ToArray(), messageId, messageParameters)
        {
        }

        /// <summary>
        /// All public constructors end here; the ESpace and object identifier are taken from obj's
        /// abstract object, so obj must not be null.
        /// </summary>
        public VerifyMessage(Model.Interfaces.IObject obj, string[] propertyNames, VerifyMessageId messageId, params string[] messageParameters)
        {
            this.ownerESpace = obj.AsAbstractObject.OwnerESpace;
            this.objectId = obj.AsAbstractObject.Id;
            this.propertyNames = propertyNames;
            this.messageId = messageId;
            this.messageParameters = messageParameters;
        }
        #endregion

        public VerifyMessageId MessageId {
            get {
                return messageId;
            }
        }

        /// <summary>
        /// Never returns null: a message whose parameters were never set yields an empty array, so
        /// callers can iterate without checks.
        /// </summary>
        public string[] MessageParameters {
            get {
                return messageParameters != null ? messageParameters : EmptyArray<string>.Instance;
            }
        }

        public WeakReferences.AbstractObjectIdentifier ObjectIdentifier {
            get {
                return objectId;
            }
        }
        public string[] PropertyNames {
            get {
                return propertyNames;
            }
        }

        /// <summary>
        /// Two null references are equal, and null never equals an instance. Otherwise the messages
        /// must share object, id, property names in order and parameters position by position; for
        /// example, parameters {"A","B"} and {"A","C"} differ at index 1.
        /// </summary>
        public static bool operator ==(VerifyMessage msg1, VerifyMessage msg2)
        {
            if (ReferenceEquals(msg1, null) || ReferenceEquals(msg2, null)) { return ReferenceEquals(msg1, null) && ReferenceEquals(msg2, null); }
            if (!Equals(msg1.ObjectIdentifier, msg2.ObjectIdentifier) ||
                msg1.MessageId != msg2.MessageId ||
                !msg1.PropertyNames.SequenceEqual(msg2.PropertyNames)) { return false; }
            if (msg1.MessageParameters != null && msg2.MessageParameters != null)
            {
                if (msg1.MessageParameters.Length != msg2.MessageParameters.Length) { return false; }
                for (int i = 0; i < msg1.MessageParameters.Length; ++i)
                {
                    if (msg1.MessageParameters[i] != msg2.MessageParameters[i]) { return false; }
                }
            }
            return true;
        }

        public static bool operator !=(VerifyMessage msg1, VerifyMessage msg2)
        {
            return !(msg1 == msg2);
        }

        /// <summary>
        /// Defers to the == operator, so hash sets and dictionaries see the same equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as VerifyMessage;
            return other != null && this == other;
        }

        /// <summary>
        /// Hashes only the object, the first property name and the id; messages equal under ==
        /// agree on all three, so they always get the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            return ObjectUtils.GetHashCodeBasedOnParts(objectId, propertyNames.FirstOrDefault(), messageId);
        }

        /// <summary>
        /// Formats the parameters as a braced list, so parameters "a" and "b" print as {a, b} and
        /// no parameters print as {}.
        /// </summary>
        public override string ToString()
        {
            string msgParamsStr = "{";
            MessageParameters.Apply(delegate(string param)
            {
                msgParamsStr += param + ", ";
            });
            // Remove the empty ', ' from the string
            // used TrimEnd instead of Remove in case there is just one Message Parameter
            msgParamsStr = msgParamsStr.TrimEnd(new char[] { ' ', ',' });
            msgParamsStr += "}";
            return StringUtils.F ("Object Id: {0}, Properties: {1}, MessageID: {2}, Message Params: {3}", ObjectIdentifier, propertyNames.StrCat(","), MessageId, msgParamsStr);
        }

        /// <summary>
        /// Reads the message id first; when it is missing or unknown, the ESpace being read is
        /// flagged for a full verify and the message gets no properties, and the object identifier
        /// and flags are not read.
        /// </summary>
        public virtual void LoadPropertyAttributes(Serialization.IObjectAttributeReader loader)
        {
            messageId = VerifyMessageId.Parse(loader.GetString(FrameworkConstants.Properties.VerifyMessageId));
            var esp = ESpace.GetESpaceBeingRead(loader);
            if (messageId == null || messageId == VerifyMessageId.UnknownMessage)
            {
                esp.Oml.SetNeedsFullVerify();
                propertyNames = EmptyArray<string>.Instance;
            }
            else
            {
                // The object key is read from the attribute and resolved against the ESpace being
                // read.
                objectId = new WeakReferences.AbstractObjectIdentifier(FrameworkConstants.Properties.VerifyMessageObjectKey, esp, loader);
                // Property names are stored as one comma-joined attribute, matching the join in
                // SavePropertyAttributes.
                propertyNames = StringUtils.SafeSplit(loader.GetString(FrameworkConstants.Properties.VerifyMessageProperty), ',');
                isHidden = loader.GetBoolean(FrameworkConstants.Properties.VerifyMessageIsHidden);
                // A hidden message read while a full verify is still pending is handed to the
                // ESpace under its object key.
                if (isHidden && esp.Oml.NeedsFullVerify)
                {
                    esp.AddPendingHiddenWarning(objectId.GetObjectKey(), this);
                }
                isForTestValue = loader.GetBoolean(FrameworkConstants.Properties.VerifyMessageIsForTestValue);
            }
        }

        public virtual void LoadPropertyElements(Serialization.IObjectAttributeReader loader)
        {
        }

        /// <summary>
        /// Parameters come from the child elements, and only once they are loaded can UnLUV build
        /// the message definition it needs.
        /// </summary>
        void Serialization.IXmlSerializable.LoadChildren(Serialization.IXmlDeserializer loader)
        {
            messageParameters = loader.GetElementValues(FrameworkConstants.Properties.VerifyMessageParameter);
            UnLUV();
        }

        void Serialization.IXmlSerializable.SaveChildren(Serialization.IXmlSerializer saver)
        {
            MessageParameters.Apply(delegate(string param)
            {
                saver.AddElement(FrameworkConstants.Properties.VerifyMessageParameter, param);
            });
        }

        /// <summary>
        /// Writes the id by its resource name together with the type, object key, comma-joined
        /// property names and both flags.
        /// </summary>
        public virtual void SavePropertyAttributes(Serialization.IXmlSerializer saver)
        {
            saver.AddAttribute(FrameworkConstants.Properties.VerifyMessageId, ((MessageId)MessageId).IdInResourceBaseName);
            saver.AddAttribute(FrameworkConstants.Properties.VerifyMessageType, Type.ToString());

            saver.AddAttribute(FrameworkConstants.Properties.VerifyMessageObjectKey, ObjectIdentifier.CompoundKey.SerializeToString());
            saver.AddAttribute(FrameworkConstants.Properties.VerifyMessageProperty, propertyNames.StrCat(","));
            saver.AddAttribute(FrameworkConstants.Properties.VerifyMessageIsHidden, isHidden);
            saver.AddAttribute(FrameworkConstants.Properties.VerifyMessageIsForTestValue, isForTestValue);
        }

        public void SavePropertyElements(Serialization.IXmlSerializer saver)
        {
        }

        public virtual string TagName {
            get {
                return "VerifyMessage";
            }
        }

        public MessageType Type {
            get {
                return MessageDefinition.GetMessageType(MessageId);
            }
        }

        /// <summary>
        /// Built on each access from the current id and parameters, so changing either changes the
        /// text returned.
        /// </summary>
        public MessageDefinition MessageDefinition {
            get {
                return MessageDefinition.GetMessage(messageId, MessageParameters);
            }
        }

        public bool IsHidden {
            get {
                return isHidden;
            }

            // Setting from outside always records undo, refreshes the object's view and marks the
            // ESpace modified.
            set {
                InnerSetHidden (value, true, true);
            }
        }

        public bool IsForTestValue {
            get {
                return isForTestValue;
            }
        }

        /// <summary>
        /// Does nothing when the value is unchanged. The undo operation is created before the flag
        /// is written and gets a getter and setter over isHidden. The refresh step resolves the
        /// object through its identifier and calls it without a null check.
        /// </summary>
        public void InnerSetHidden (bool value, bool trackChanges, bool forceRefreshAndSetModified)
        {
            if (isHidden != value)
            {
                if (trackChanges)
                {
                    Undo.Operations.CreateChangeHiddenMessage(this, msg => msg.isHidden, (msg, val) => msg.isHidden = val);
                }
                isHidden = value;
                if (forceRefreshAndSetModified)
                {
                    Model.AbstractObject obj = ObjectIdentifier.GetAbstractObject();
                    obj.ForceViewRefresh();
                    obj.OwnerESpace.SetModified();
                }
            }
        }

        /// <summary>
        /// HashSet.Add uses Equals and GetHashCode, so adding a message equal to one already
        /// present adds nothing and creates no undo step.
        /// </summary>
        public void AddToHiddenMessages(HashSet<VerifyMessage> collection)
        {
            if (collection.Add(this))
            {
                Undo.Operations.CreateAddHiddenMessage(this, msg => msg.isHidden, (msg, val) => msg.isHidden = val);
            }
        }

        private WeakReferences.AbstractObjectIdentifier objectId;
        private string[] propertyNames;
        private VerifyMessageId messageId;
        private string[] messageParameters;
        private bool isHidden;
        private bool isForTestValue;

        /// <summary>
        /// When the id needs this step, the message is turned into a custom error or warning
        /// matching the old definition's type, with the formatted message and detail kept as its
        /// two parameters. The definition is read into a local before the id and parameters change,
        /// since MessageDefinition is built from both.
        /// </summary>
        internal void UnLUV()
        {
            if (messageId != null && messageId != VerifyMessageId.UnknownMessage && VerifyMessageId.RequiresLUV(messageId))
            {
                var def = MessageDefinition;
                messageId = def.Type == MessageType.Error ? VerifyMessageId.CustomObjectError : VerifyMessageId.CustomObjectWarning;
                messageParameters = new string[] { def.Message, def.Detail };
            }
        }

        #region Commands.ICommandTarget Members

        ESpace Commands.ICommandTarget.OwnerESpace {
            get {
                return ownerESpace;
            }
        }

        #endregion
        /// <summary>
        /// Messages about a test value never count as errors, whatever their definition type.
        /// </summary>
        public bool IsError { get { return !IsForTestValue && (MessageDefinition.GetMessageType(MessageId) == MessageType.Error); } }
    }
}
