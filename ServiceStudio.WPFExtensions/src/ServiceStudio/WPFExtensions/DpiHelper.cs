/*
 * Converts points, rectangles, sizes and thicknesses between WPF device-independent units (1/96
 * inch) and physical screen pixels. A static constructor reads the screen DPI once and builds two
 * scale matrices, one for each direction. Every conversion method then applies one of those
 * matrices to one or two points. Sizes and thicknesses go through the same point transform, which
 * works because the matrices only scale and never translate.
 */
using System.Windows;
using System.Windows.Media;

namespace ServiceStudio.WPFExtensions
{
	/* ----------------------------------------------------------------

	  DPIHelpers.cs - DPI/Device Helpers

	  -- Adds:
	  - TransformFromDeviceMatrix: Device to Logical Matrix Transform
	  - LogicalPixelsToDevice: Convert Logical Point to Device Point
	  - DevicePixelsToLogical: Convert Device Point to Logical Point
	  - LogicalRectToDevice: Convert System.Windows.Rect to Device Rect
	  - DeviceRectToLogical: Convert Device Rect to Logical Rect
	  - LogicalSizeToDevice: Convert Logical Size to Device Size
	  - LogicalThicknessToDevice: Convert Logical Thickness to Device Thickness
	  - DeviceSizeToLogical: Convert Device Size to Logical Size

	  --------------------------------------------------------------- */

    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Interop;
    using Graphics = System.Drawing.Graphics;

    public static class DpiHelper
    {
        /// <summary>
        /// Runs once, before the class is first used. Graphics.FromHwnd(IntPtr.Zero) gives a
        /// screen-wide graphics context, and its DpiX and DpiY are read here. Example: at 144 DPI
        /// the device matrix scales by 1.5 and the DIP matrix by 96/144 ≈ 0.667, so logical (100,
        /// 40) maps to device (150, 60).
        /// </summary>
        static DpiHelper()
        {
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
            {
                double dpiX = g.DpiX;
                double dpiY = g.DpiY;

                _transformToDip = Matrix.Identity;
                _transformToDevice = Matrix.Identity;

                // At exactly 96 DPI both matrices stay identity, so every conversion returns its
                // input unchanged.
                if (dpiX != 96 || dpiY != 96)
                {
                    _transformToDip.Scale(96 / dpiX, 96 / dpiY);
                    _transformToDevice.Scale(dpiX / 96, dpiY / 96);
                }
            }
        }

        private static Matrix _transformToDevice;
        private static Matrix _transformToDip;

        /// <summary>
        /// Matrix is a struct, so callers receive a copy and cannot alter the shared transform.
        /// </summary>
        public static Matrix TransformFromDeviceMatrix
        {
            get { return _transformToDip; }
        }

        public static Point LogicalPixelsToDevice(Point logicalPoint)
        {
            return _transformToDevice.Transform(logicalPoint);
        }

        public static Point DevicePixelsToLogical(Point devicePoint)
        {
            return _transformToDip.Transform(devicePoint);
        }

        /// <summary>
        /// Transforms the two corners and rebuilds the Rect from them, so both position and size
        /// are scaled. Example: at 120 DPI, (10, 10, 80, 40) becomes (12.5, 12.5, 100, 50).
        /// </summary>
        public static Rect LogicalRectToDevice(Rect logicalRectangle)
        {
            var topLeftPoint = LogicalPixelsToDevice(new Point(logicalRectangle.Left, logicalRectangle.Top));
            var bottomRightPoint = LogicalPixelsToDevice(new Point(logicalRectangle.Right, logicalRectangle.Bottom));

            return new Rect(topLeftPoint, bottomRightPoint);
        }

        public static Rect DeviceRectToLogical(Rect deviceRectangle)
        {
            var topLeftPoint = DevicePixelsToLogical(new Point(deviceRectangle.Left, deviceRectangle.Top));
            var bottomRightPoint = DevicePixelsToLogical(new Point(deviceRectangle.Right, deviceRectangle.Bottom));

            return new Rect(topLeftPoint, bottomRightPoint);
        }

        /// <summary>
        /// Width and height are fed in as a point's X and Y. Example: at 120 DPI, 80 x 40 becomes
        /// 100 x 50.
        /// </summary>
        public static Size LogicalSizeToDevice(Size logicalSize)
        {
            var topLeftPoint = LogicalPixelsToDevice(new Point(logicalSize.Width, logicalSize.Height));

            return new Size
            {
                Width = topLeftPoint.X,
                Height = topLeftPoint.Y
            };
        }

        /// <summary>
        /// Left and right are scaled on the X axis, and top and bottom on the Y axis.
        /// </summary>
        public static Thickness LogicalThicknessToDevice(Thickness thickness)
        {
            var topLeftPoint = LogicalPixelsToDevice(new Point(thickness.Left,  thickness.Top));
            var bottomRightPoint = LogicalPixelsToDevice(new Point(thickness.Right, thickness.Bottom));

            return new Thickness(topLeftPoint.X, topLeftPoint.Y, bottomRightPoint.X, bottomRightPoint.Y);
        }

        public static Size DeviceSizeToLogical(Size deviceSize)
        {
            var topLeftPoint = DevicePixelsToLogical(new Point(deviceSize.Width, deviceSize.Height));

            return new Size(topLeftPoint.X, topLeftPoint.Y);
        }
    }
}
