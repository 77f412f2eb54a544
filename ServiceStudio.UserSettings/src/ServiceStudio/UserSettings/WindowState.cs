/*
 * Records a window's position, size and maximized flag as bindable properties. Each setter
 * notifies only when the value actually changes and, unlike GlobalSettings, does not save. SetTo
 * and Clone copy only the five placement values. StartCentered and HasCustomPosition are
 * read-only, set by the six-argument constructor alone, and stay false otherwise. IsSet tells a
 * stored placement apart from an all-zero state.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

using ServiceStudio.Common;

namespace ServiceStudio.UserSettings
{
    [SuppressMessage("Microsoft.Update", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "height")]
    public sealed class WindowState : BindableObject
    {       
        private double left;
        private double top;
        private double width;
        private double height;
        private bool isMaximized;

        /// <summary>
        /// Always the opposite of HasCustomPosition when the six-argument constructor sets them;
        /// false on every other instance.
        /// </summary>
        public bool StartCentered { get; }
        
        public bool HasCustomPosition { get; }

        // For Xml Serializer
        public WindowState()
        { }
        /// <summary>
        /// Writes the fields directly, so construction raises no notifications and leaves both
        /// position flags false.
        /// </summary>
        public WindowState(double left, double top, double width, double height, bool isMaximized)
        {
            this.left = left;
            this.top = top;
            this.width = width;
            this.height = height;
            this.isMaximized = isMaximized;
        }
        public WindowState(double left, double top, double width, double height, bool isMaximized,
            bool hasCustomPosition) : this(left, top, width, height, isMaximized)
        {
            this.HasCustomPosition = hasCustomPosition;
            this.StartCentered = !hasCustomPosition;
        }

        /// <summary>
        /// Copies through the setters, so only properties that differ raise notifications. The
        /// position flags are not copied.
        /// </summary>
        public void SetTo(WindowState other)
        {
            this.Left = other.left;
            this.Top = other.top;
            this.Width = other.width;
            this.Height = other.height;
            this.IsMaximized = other.isMaximized;
        }

        public double Left
        {
            get { return left; }
            set
            {
                if (left != value)
                {
                    left = value;
                    Notify(x => x.Left);
                }
            }
        }
        public double Top
        {
            get { return top; }
            set
            {
                if (top != value)
                {
                    top = value;
                    Notify(x => x.Top);
                }
            }
        }
        public double Width
        {
            get { return width; }
            set
            {
                if (width != value)
                {
                    width = value;
                    Notify(x => x.Width);
                }
            }
        }

        public double Height
        {
            get { return height; }
            set
            {
                if (height != value)
                {
                    height = value;
                    Notify(x => x.Height);
                }
            }
        }

        public bool IsMaximized
        {
            get { return isMaximized; }
            set
            {
                if (isMaximized != value)
                {
                    isMaximized = value;
                    Notify(x => x.IsMaximized);
                }
            }
        }

        /// <summary>
        /// Raises the change notification only; nothing is saved.
        /// </summary>
        private void Notify<a>(System.Linq.Expressions.Expression<Func<WindowState, a>> lambdaExpression)
        {
            BindableObject.Notify<WindowState, a>(this, lambdaExpression);
        }

        /// <summary>
        /// The copy gets the five placement values but not StartCentered or HasCustomPosition,
        /// which are false on the clone.
        /// </summary>
        public WindowState Clone()
        {
            return new WindowState
            {
                Left = this.left,
                Top = this.top,
                Width = this.width,
                Height = this.height,
                IsMaximized = this.isMaximized
            };
        }

        /// <summary>
        /// True if any coordinate or size is non-zero or the window is maximized. For example, (0,
        /// 0, 0, 0, false) is not set, and (0, 0, 800, 0, false) is set.
        /// </summary>
        public bool IsSet { get { return left != 0 || top != 0 || width != 0 || height != 0 || isMaximized; } }
    }
}
