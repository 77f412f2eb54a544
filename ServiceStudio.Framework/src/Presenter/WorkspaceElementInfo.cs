/*
 * Holds a position and size as four integers. Only this class can set them, and only its
 * constructor does.
 */
using System;

namespace ServiceStudio.Presenter
{
    public class WorkspaceElementInfo
    {
        public Int32 X { get; private set; }

        public Int32 Y { get; private set; }

        public Int32 Width { get; private set; }

        public Int32 Height { get; private set; }

        public WorkspaceElementInfo(Int32 x, Int32 y, Int32 width, Int32 height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }
}
