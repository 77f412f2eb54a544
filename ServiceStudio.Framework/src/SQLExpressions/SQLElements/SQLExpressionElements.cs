/*
 * Two SQL expression elements that reference model objects. An entity is written as {Name},
 * optionally followed by .*, and an entity attribute is written after its entity as .Name or
 * .[Name]. Each element carries its reference and flags through undo binary serialization and
 * through XML loading and saving. Each can also clone itself onto mapped objects and be rebound to
 * another object. An attribute owns an EntityElement for its entity, which it serializes, re-owns
 * and rebinds along with itself.
 */
using System;
using System.Linq;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model;
using ServiceStudio.Properties;
using BridaNia.Internal.Db;
using ServiceStudio.Expressions;
using BridaNia.Model.Plugins;
using Loader = ServiceStudio.Serialization.IXmlDeserializer;
using Saver = ServiceStudio.Serialization.IXmlSerializer;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation.Expressions;

namespace ServiceStudio.SQLExpressions.SQLElements {
    #region AttributeElement

    public class AttributeElement : ReferenceElement 
    {
        private bool hasBrackets;
        private EntityElement parent;

        internal AttributeElement(AbstractSQLExpression owner) : base(owner)
        { 
        }

        /// <summary>
        /// The parent points at the attribute's own entity when an attribute is given and falls
        /// back to the entity argument only when it is null; the parent never carries a star.
        /// </summary>
        public AttributeElement(string entityName, AbstractEntity entity, string attributeName, AbstractEntityAttribute attribute, bool hasBrackets)
            : base(attributeName, attribute)
        {
            this.hasBrackets = hasBrackets;

            if (attribute != null)
                parent = new EntityElement(entityName, attribute.GetParent(), false);
            else
                parent = new EntityElement(entityName, entity, false);
        }


        /// <summary>
        /// Fields are read in the order Serialize writes them: base data, then hasBrackets, then
        /// the parent entity.
        /// </summary>
        public AttributeElement(IUndoDeserializer reader, AbstractSQLExpression owner) : base(reader, owner)
        {
            reader.Read(out hasBrackets);
            parent = new EntityElement(reader, owner);
        }

        public override void Serialize(Serialization.IBinarySerializer writer)
        {
            base.Serialize(writer);
            writer.Write(hasBrackets);
            parent.Serialize(writer);
        }

        public override void LoadChildren(Loader loader)
        {
            base.LoadChildren(loader);

            // The parent is stored as an unnamed child element; the factory assigns each newly
            // created EntityElement to parent as it is loaded.
            loader.LoadChildren<EntityElement>(null, 
                () => parent = new EntityElement(OwnerSQLExpression)
            );
        }

        public override void SaveChildren(Saver saver)
        {
            base.SaveChildren(saver);
            saver.SaveChildren(null, parent.ToEnumerable());
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            hasBrackets = loader.GetBoolean(ExpressionProperties.HasBrackets);
        }

        public override void SavePropertyAttributes(Saver saver)
        {
            base.SavePropertyAttributes(saver);
            saver.AddAttribute(ExpressionProperties.HasBrackets, hasBrackets);
        }

        public override string TagName
        {
            get { return "Attribute"; }
        }

        /// <summary>
        /// Both the parent entity and the attribute pass through mapper, and the clone keeps the
        /// same names and bracket flag, so it can point into another model.
        /// </summary>
        public override SQLExpressionElement CreateClone(Func<AbstractObject, AbstractObject> mapper)
        {
            AbstractEntity mappedEntity = (AbstractEntity)mapper(parent.GetObjectReference());
            AbstractEntityAttribute mappedAttribute = (AbstractEntityAttribute)mapper(GetObjectReference());

            return new AttributeElement(parent.ReferenceName, mappedEntity, this.ReferenceName, mappedAttribute, hasBrackets);
        }

        public override string Text
        {
            // Example: parent Customer and attribute Name give {Customer}.Name, or
            // {Customer}.[Name] with brackets.
            get { return parent.Text + (this.hasBrackets ? ".[" : ".") + this.ReferenceName + (this.hasBrackets ? "]" : String.Empty); }
        }

        public override bool IsValidReference
        {
            get { return base.IsValidReference && this.parent.IsValidReference; }
        }

        public override ElementKinds Kind
        {
            get
            {
                return ElementKinds.AttributeKind;
            }
        }

        /// <summary>
        /// Propagating the owner keeps the parent element in the same expression as the attribute.
        /// </summary>
        internal override void SetOwner(AbstractSQLExpression owner)
        {
            base.SetOwner(owner);
            this.parent.SetOwner(owner);
        }

        internal ReferenceElement Parent
        {
            get { return this.parent; }
        }

        internal override bool CanRebind(AbstractObject reference)
        {
            // Only an attribute of the entity the parent currently references can replace this
            // one.
            return base.CanRebind(reference) && reference is AbstractEntityAttribute && reference.GetParent() == this.parent.GetObjectReference();
        }

        internal override bool RebindObject(AbstractObject reference)
        {
            // Rebinding to an entity moves the parent, then looks for an attribute with the same
            // name ignoring case, so name finds Name. If none exists, the old attribute reference
            // stays but the call still reports success. The cast relies on the parent accepting
            // only entities.
            if (this.parent.RebindObject(reference))
            {
                string fixedName = this.ReferenceName;
                AbstractEntityAttribute change = ((AbstractEntity)reference).EntityAttributes.FirstOrDefault(attrib => StringComparer.OrdinalIgnoreCase.Compare(attrib.Name, fixedName) == 0);
                if (change != null)
                    this.Reference = new ObjectElementReference(change, false);

                return true;
            }
            // Otherwise the reference itself may be a replacement attribute of the current entity.
            if (this.CanRebind(reference))
            {
                this.Reference = new ObjectElementReference(reference, false);
                return true;
            }
            return false;
            
        }
    }
    #endregion

    #region EntityElement
    public class EntityElement : ReferenceElement 
    {
        private bool hasStar;
        private string formattingAfter;

        public bool HasStar {
            get {
                return hasStar;
            }
        }

        internal EntityElement(AbstractSQLExpression owner) : base(owner){ }

        public EntityElement(string innerValue, ServiceStudio.Model.AbstractEntity reference, bool hasStar) : base(innerValue, reference) {
            this.hasStar = hasStar;
        }

        public EntityElement(string innerValue, ServiceStudio.Model.AbstractEntity reference, bool hasStar, string formattingAfter)
            : base(innerValue, reference)
        {
            this.hasStar = hasStar;
            this.formattingAfter = formattingAfter;
        }
        
        /// <summary>
        /// hasStar is read after the base data, matching the order Serialize writes.
        /// </summary>
        public EntityElement(IUndoDeserializer reader, AbstractSQLExpression owner) : base(reader, owner)
        {
            reader.Read(out hasStar);
        }

        public override void Serialize(Serialization.IBinarySerializer writer)
        {
            base.Serialize(writer);
            writer.Write(hasStar);
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            hasStar = loader.GetBoolean(ExpressionProperties.HasStar);
        }

        public override void SavePropertyAttributes(Saver saver)
        {
            base.SavePropertyAttributes(saver);
            saver.AddAttribute(ExpressionProperties.HasStar, hasStar);
        }

        public override string TagName
        {
            get { return "Entity"; }
        }

        public override SQLExpressionElement CreateClone(Func<AbstractObject, AbstractObject> mapper)
        {
            AbstractEntity mappedEntity = (AbstractEntity)mapper(GetObjectReference());
            return new EntityElement(this.ReferenceName, mappedEntity, hasStar);
        }

        public override string Text
        {
            // Example: ReferenceName Orders with hasStar gives {Orders}.*. formattingAfter sits
            // between the closing brace and the star, and a null value adds nothing.
            get { return "{"+this.ReferenceName +"}" + formattingAfter + (hasStar?".*":String.Empty); }
        }

        public override ElementKinds Kind
        {
            get
            {
                return ElementKinds.EntityKind;
            }
        }

        internal override bool CanRebind(AbstractObject reference)
        {
            // Only entities can be bound to an entity element.
            return base.CanRebind(reference) && reference is AbstractEntity;
        }

        /// <summary>
        /// After a successful rebind, every attribute of the new entity is passed to the eSpace's
        /// OnReferedByNameNameChange.
        /// </summary>
        internal override bool RebindObject(AbstractObject reference)
        {
            bool rebinded = base.RebindObject(reference);
            if (rebinded)
            {
                ((AbstractEntity)reference).EntityAttributes.Apply(attribute => this.OwnerSQLExpression.OwnerESpace.OnReferedByNameNameChange(attribute));
            }
            return rebinded;
        }
    }
    #endregion
}
