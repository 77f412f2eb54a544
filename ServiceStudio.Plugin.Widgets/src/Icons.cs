
/*
 * Holds the icon file names for column move, insert and delete commands and for images, so that
 * code refers to them by constant name.
 */
namespace ServiceStudio.Plugin.Widgets
{
    static class Icons
    {
        public const string MoveLeft = "MoveLeft.ico";
        public const string MoveRight = "MoveRight.ico";

        public const string InsertColumnBefore = "InsertColumnBefore.ico";
        public const string InsertColumnAfter = "InsertColumnAfter.ico";
        public const string DeleteColumn = "DeleteColumn.ico";
        public const string Image = "Image.ico";
    }
}
