/*
 * Describes one data grid column: its id, header, bound value path, editing flags, visibility,
 * sensitivity, width, owning command target and an optional sort comparer. Only IsVisible raises a
 * change notification. Equality and hashing use the runtime type, id, header, value path and the
 * two editing flags, and leave out visibility, sensitivity, width and object.
 */
using System;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Commands;

namespace ServiceStudio.View
{
    public class DataGridColumn : BindableObject
    {
        private readonly string id;
        private string headerName;
        private readonly string dataValuePath;
        private bool isEditable;
        private readonly bool isReadOnly;
        private bool isVisible;
        private bool isSensitiveInformation;
        private readonly GridDimension width;
        private readonly ICommandTarget @object;

        public DataGridColumn(string id, string headerName, string dataValuePath, bool isEditable, bool isReadOnly, GridDimension width, ICommandTarget @object, bool isVisible = true, bool isSensitiveInformation = false)
        {
            this.id = id;
            this.headerName = headerName;
            this.dataValuePath = dataValuePath;
            this.isEditable = isEditable;
            this.isReadOnly = isReadOnly;
            this.isVisible = isVisible;
            this.width = width;
            this.@object = @object;
            this.isSensitiveInformation = isSensitiveInformation;
        }

        /// <summary>
        /// Throws if id, headerName or dataValuePath is null. Because headerName and isEditable
        /// have setters, changing either alters the hash, so change them only while the column is
        /// not held in a hashed collection.
        /// </summary>
        public override int GetHashCode()
        {
            return GetType().GetHashCode() ^ id.GetHashCode() ^
                headerName.GetHashCode() ^ dataValuePath.GetHashCode() ^
                isEditable.GetHashCode() ^ isReadOnly.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return obj is DataGridColumn col && Equals(col);
        }

        protected bool Equals(DataGridColumn col)
        {
            // Comparing runtime types means a DataGridPropertyColumn never equals a plain
            // DataGridColumn, even with identical fields.
            return GetType().Equals(col.GetType()) &&
                id == col.id &&
                headerName == col.headerName &&
                dataValuePath == col.dataValuePath &&
                isEditable == col.isEditable &&
                isReadOnly == col.isReadOnly;
        }

        public string Id => id;

        public string HeaderName
        {
            get => headerName;
            // Assigning the header raises no notification, unlike IsVisible.
            set { headerName = value; }
        }

        public string DataValuePath => dataValuePath;

        public bool IsEditable
        {
            get => isEditable;
            set { isEditable = value; }
        }

        public bool IsReadOnly => isReadOnly;

        public bool IsVisible
        {
            get => isVisible;
            set
            {
                if (isVisible != value)
                {
                    isVisible = value;
                    Notify(this, o => o.IsVisible);
                }
            }
        }

        public bool IsSensitiveInformation
        {
            get => isSensitiveInformation;
            set { isSensitiveInformation = value; }
        }

        public GridDimension Width => width;

        public override string ToString()
        {
            return HeaderName;
        }

        public ICommandTarget Object => @object;

        /// <summary>
        /// Null unless set; nothing in this class reads it.
        /// </summary>
        public Func<object, object, int> SortComparer { get; set; }
    }
}
