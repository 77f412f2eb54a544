using System;
using System.Collections.Generic;
using BridaNia.Model.Implementation;
using ServiceStudio.Model;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;

namespace ServiceStudio.Serialization
{
    /// <summary>
    /// Carries the name of the widget whose children failed to load, so errors can be reported
    /// against it.
    /// </summary>
    [Serializable]
    internal class LoadChildrenException : Exception
    {
        public string WidgetName { get; private set; }

        public LoadChildrenException(string widgetName, string message, Exception innerException)
            :base(message, innerException)
        {
            WidgetName = widgetName;
        }
    }

    /// <summary>
    /// Loads objects by moving CurrentElement across the source tree; each nested load saves and
    /// restores it so the caller sees its own element again afterwards.
    /// </summary>
    abstract class BaseXmlDeserializer<ElementType> : BaseObjectAttributeReader, IXmlDeserializer
    {
        public abstract string CurrentElementTagName { get; }
        
        private ElementType currentElement;
        protected ElementType CurrentElement
        {
            get { return this.currentElement; }
            set { this.currentElement = value; }
        }
        protected virtual bool SkipUnknownObjects { get { return false; } }

        protected void LoadChildren(AbstractObject parent, Func<ElementType, IEnumerable<ElementType>> query)
        {
            parent.LoadWrapper(() =>
            {
                foreach (ElementType elem in query.Invoke(this.currentElement))
                {
                    ElementType savedElement = this.CurrentElement;
                    try
                    {
                        this.currentElement = elem;
                        AbstractObjectKind kind;
                        // When unknown tags are skipped, an element whose tag maps to no object
                        // kind is passed over instead of failing the whole load.
                        if (SkipUnknownObjects && !AbstractObjectKind.TryGetWithTagName(CurrentElementTagName, out kind))
                        {
                            // cannot create object
                            continue;
                        }

                        LoadObject(CurrentElementTagName, parent);
                    }
                    catch (Exception ex)
                    {
                        // An inner failure is already wrapped with the deepest widget name, so it
                        // is rethrown as is and not renamed by every ancestor.
                        if (ex is LoadChildrenException) throw;

                        string widgetName = String.Empty;
                        // Reading the name may itself fail on a half-loaded parent; the error is
                        // then reported with an empty widget name rather than hiding the original
                        // exception.
                        try
                        {
                            widgetName = parent.Name ?? parent.DisplayName;
                        }
                        catch { }

                        throw new LoadChildrenException(widgetName, ex.Message, ex);
                    }
                    finally
                    {
                        // Restored even after continue or an exception, so the next sibling and
                        // the caller start from the parent element.
                        this.currentElement = savedElement;
                    }
                }
            });
        }

        protected virtual AbstractObject LoadObject(string objectTagName, AbstractObject parent)
        {
            // The key must be read before the object exists, since the instance is created with
            // it.
            ObjectKey key = GetOwnKey(objectTagName, parent);
            AbstractObject obj = AbstractObjectKind.WithTagName(objectTagName).CreateInstanceFromLoader(parent.OwnerESpace, key);
            
            // Not lazy loading: the parent link is set as part of a full load.
            this.InnerLoadObject(obj, parent, false);

            return obj;
        }

        protected void LoadChildren<Type>(Func<ElementType, IEnumerable<ElementType>> query, Func<Type> constructor) where Type : IXmlSerializable
        {
            IEnumerable<ElementType> elements = query.Invoke(this.currentElement);
            if (elements != null)
            {
                ElementType savedElement = this.CurrentElement;
                try
                {
                    foreach (ElementType element in elements)
                    {
                        this.currentElement = element;

                        Type obj = constructor.Invoke();
                        // The constructor must never return null; every element produces one
                        // object.
                        obj.MustBeSet();
                        this.InnerLoadObject(obj);
                    }
                }
                finally
                {
                    // ensure that the original value of CurrentElement is restored in case of exception
                    this.currentElement = savedElement;
                }
            }
        }

        protected virtual void InnerLoadObject(AbstractObject obj, AbstractObject parent, bool isLazyLoading = false)
        {
            // Parent and critical attributes come first, because other properties may depend on
            // them while loading.
            obj.LoadParent(parent, false, isLazyLoading);
            obj.LoadCriticalPropertyAttributes(this);
            this.InnerLoadObject(obj as IXmlSerializable);
        }

        protected virtual void InnerLoadObject(IXmlSerializable obj)
        {
            // Attributes, then elements, then children: children are loaded last so they can rely
            // on their parent's own values.
            obj.LoadPropertyAttributes(this);
            obj.LoadPropertyElements(this);
            obj.LoadChildren(this);
        }

        /// <summary>
        /// The key of the object about to be created under parent; loaders that key objects in
        /// another way (by collection index, by signature) override it.
        /// </summary>
        protected virtual ObjectKey GetOwnKey(string objectTagName, AbstractObject parent)
        {
            return GetOwnKey(parent.Key);
        }

        /// <summary>
        /// The key of an object read with no parent at hand (e.g. a top-level clipboard object):
        /// the stored key must then carry its own parent.
        /// </summary>
        protected ObjectKey GetOwnKey()
        {
            return GetOwnKey((ObjectKey)null);
        }

        protected ObjectKey GetOwnKey(ObjectKey parentKey)
        {
            string keyStr = GetString(FrameworkConstants.Properties.Key);
            if (StringUtils.IsEmpty(keyStr))
            {
                // Every loaded object needs a key; without it the object could not be created or
                // referenced.
                throw new InvalidOperationException("Missing key");
            }

            ObjectKey key = ObjectKey.Parse(keyStr);
            // A key that needs a parent takes the caller's parent key; with no parent key, the
            // parsed key must already carry its parent.
            if (key.NeedsParent)
            {
                if (parentKey == null)
                    key.Parent.MustBeSet();
                else
                    key.Parent = parentKey;
            }

            return key;
        }

        public abstract string[] GetElementValues(IPropertyMetadata property);

        public abstract string GetElementValue();

        public abstract void LoadChildren<Type>(string aggregatorTagName, Func<Type> constructor) where Type : IXmlSerializable;

        public abstract void LoadChildrenInSeparateFragment<Type>(string fragment, Func<Type> constructor) where Type : IXmlSerializable;

        public virtual bool ShouldLoad(CollectionMetadata collection)
        {
            return true;
        }

        /// <summary>
        /// Loads the children of parent's collection, kept under the element named after the
        /// collection index (as BaseXmlSerializer writes them).
        /// </summary>
        public abstract void LoadChildren(AbstractObject parent, CollectionIndex collectionIndex);

        /// <summary>
        /// By default cacheable children are stored inline like any other collection, so they are
        /// loaded at once and the collection is complete.
        /// </summary>
        public virtual bool LoadCacheableChildren(AbstractObject parent, CollectionIndex collectionIndex)
        {
            LoadChildren(parent, collectionIndex);
            return true;
        }

        private const string CorruptedWidgetText = "Widget '{0}' was corrupted and could not be upgraded correctly";
        private const string CorruptedWidgetExtraText = "Replace this expression with a manually recreated widget following the original design on Service Studio {0}.";
        private const string CorruptedReferenceWidgetText = "Widget '{0}' could not be upgraded. Refresh this reference in order to properly see the preview.";

        /// <summary>
        /// Puts an expression widget where an upgrade step removed a corrupt widget, whose
        /// text names that widget and tells how to recreate it: by hand, following the design of the Service Studio
        /// version that last upgraded the module, or, inside a reference, by refreshing the reference.
        /// </summary>
        internal static void AddCorruptWidgetPlaceholder(AbstractObject parent, string widgetName)
        {
            var message = parent.IsOrIsInside<ServiceStudio.Model.Interfaces.ITopLevelReferenceElement>()
                ? string.Format(CorruptedReferenceWidgetText, widgetName)
                : string.Format(CorruptedWidgetText, widgetName) + ". " + string.Format(CorruptedWidgetExtraText, parent.OwnerESpace?.LastUpgradeVersion);
            var placeholder = new WebWidgets.InlineExpression((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, null);
            ServiceStudio.Expressions.AbstractExpression.SetExpression(placeholder, WebWidgets.InlineExpression.ValuePropertyDescriptor, "\"" + message.Replace("\"", "\"\"") + "\"");
        }
    }
}
