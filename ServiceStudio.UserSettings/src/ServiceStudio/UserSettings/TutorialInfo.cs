/*
 * Serializable pair of a tutorial Guid and its kind. The default value has an empty Guid and the
 * kind Normal, the first enum member.
 */
using System;

namespace ServiceStudio.UserSettings
{
    [Serializable]
    public struct TutorialInfo
    {
        [Serializable]
        public enum Type
        {
            Normal,
            Application,
            Contextual
        }
        public Guid TutorialId { get; set; }
        public Type TutorialType { get; set; }
    }
}
