using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
    /// <summary>
    /// The software unit classes of a custom widget block, by the kind of block its descriptor makes
    /// (NRWebWidgets.CustomWidget.Kind.SoftwareUnitClass).
    /// </summary>
    public static class SoftwareUnitClasses
    {
        public const SoftwareUnitClass COMM_BLOCK = SoftwareUnitClass.COMM_BLOCK;
        public const SoftwareUnitClass WEB_COMM_BLOCK = SoftwareUnitClass.WEB_COMM_BLOCK;
        public const SoftwareUnitClass WEB_LIST_BLOCK = SoftwareUnitClass.WEB_LIST_BLOCK;
        public const SoftwareUnitClass FORM_COMM_BLOCK = SoftwareUnitClass.FORM_COMM_BLOCK;
        public const SoftwareUnitClass GENERIC_INPUT_COMM_BLOCK = SoftwareUnitClass.GENERIC_INPUT_COMM_BLOCK;
    }
}
