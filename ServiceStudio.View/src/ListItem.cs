/*
 * Provides the rows of the list control: an abstract base carrying bindable display state, and a
 * sealed generic item that wraps one model object. The generic item takes its identity from the
 * wrapped object, so Equals and GetHashCode defer to it, and UpdateObject checks a replacement
 * with MustBeEqualTo before swapping it in.
 */
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.View
{
    /// <summary>
    /// List item used on the List control.
    /// This is an abstract, weakly typed, bindable base for the typed list items.
    /// </summary>
    public abstract class ListItem : AbstractViewObject, IExtendedListBoxItem
    {
        #region Private Fields
        private IList<InteractionItem> interactionItems;
        #endregion

        #region Bindable Properties

        public Icon Icon { get; set; }
        public string DisplayName { get; set; }
        public string Detail { get; set; }
        public bool IsLink { get; set; }
        public bool IsReadOnly { get; set; }
        /// <summary>
        /// A function rather than a string, so the tooltip text is produced each time it is
        /// invoked.
        /// </summary>
        public Func<string> ToolTip { get; set; }
        public bool IsBold { get; set; }
        public bool IsVisible { get; set; }
        public bool IsSelected { get; set; }

        public IList<InteractionItem> InteractionItems
        {
            // Created on first read through the view implementation provider and cached, so every
            // later read returns the same bindable list.
            get { return interactionItems ?? (interactionItems = ViewImplementationProvider.Instance.CreateListBindableToView<InteractionItem>()); }
        }
        #endregion
    }

    /// <summary>
    /// Strongly typed List Item usede by the List control.
    /// </summary>
    public sealed class ListItem<ObjectType> : ListItem, IViewObject<ObjectType>
    {
        #region Private Fields

        private ObjectType @object;

        #endregion

        #region Constructor

        public ListItem(ObjectType @object)
        {
            this.@object = @object;
        }

        #endregion

        #region Bindable Properties

        public ObjectType Object
        {
            get
            {
                return this.@object;
            }
        }
        #endregion

        #region Public Methods
        public void UpdateObject(ObjectType newObject)
        {
            newObject.MustBeEqualTo(@object);
            this.@object = newObject;
        }
        #endregion

        #region Object overrides
        /// <summary>
        /// Delegates to the wrapped object, so a null object makes this, and Equals, throw
        /// NullReferenceException.
        /// </summary>
        public override int GetHashCode()
        {
            return this.@object.GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            // The as-cast rejects items with another type argument, which compare unequal even
            // when their wrapped objects match.
            ListItem<ObjectType> listItem = obj as ListItem<ObjectType>;
            if (listItem == null)
            {
                return false;
            }

            return @object.Equals(listItem.@object);
        }

        public override string ToString()
        {
            return "List Item: " + Object;
        }
        #endregion
    }

}
