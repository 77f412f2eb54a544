/*
 * Describes a string identifier property whose editors are hidden. Its validation reports
 * InvalidIdentifier when a non-empty value contains any character other than ASCII letters,
 * digits, underscore or hyphen.
 */
using ServiceStudio.Verify;
using System;
using System.Text.RegularExpressions;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class IdentifierPropertyDescriptor<ObjectType> : StringPropertyDescriptor<ObjectType> where ObjectType : AbstractObject
    {
        /// <summary>
        /// Built lazily on the first non-empty validation and shared by all descriptors of the same
        /// closed ObjectType.
        /// </summary>
        private static Regex invalidValueChars;

        public IdentifierPropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter,
            Func<ObjectType, string> propertyGetter, Action<ObjectType, string> propertySetter) : base(info, metadataGetter, propertyGetter, propertySetter, false) { }

        public void ValidateValue(ObjectType obj, Action<VerifyMessage> addMessage)
        {
            string value = this.GetValue(obj);
            // Empty values are skipped. "my-id_2" passes, while "my id" fails on the space.
            if (!StringUtils.IsEmpty(value))
            {
                if (invalidValueChars == null)
                {
                    invalidValueChars = new Regex("[^_a-zA-Z0-9\\-]", RegexOptions.Compiled);
                }
                if (invalidValueChars.IsMatch(value))
                {
                    addMessage(new VerifyMessage(obj, this, VerifyMessageId.InvalidIdentifier, new string[] { this.GetDisplayName(obj) }));
                }
            }
        }

        public override bool ShowEditors(IObject obj) => false;
    }
}
