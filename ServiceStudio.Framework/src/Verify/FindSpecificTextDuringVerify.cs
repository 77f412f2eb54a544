/*
 * Scans the text form of one property of a model object for a given word, ignoring case, and
 * reports each hit through the caller's callback as a TextualVerifyMessage that carries the
 * position and length. A hit counts only when it starts the string or follows a character that is
 * not a letter or digit; the end of the match is not checked. Positions in skipPositions are
 * passed over. The reported positions are returned, so a later call can pass them in as
 * skipPositions.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Verify
{
    public class FindSpecificTextDuringVerify
    {
        public string SpecificTextToFind { get; private set; }

        public VerifyMessageId VerifyMessage { get; private set; }

        public FindSpecificTextDuringVerify(string specificTextToFind, VerifyMessageId verifyMessage)
        {
            SpecificTextToFind = specificTextToFind;
            this.VerifyMessage = verifyMessage;
        }

        public HashSet<int> FindSpecificTextAndAddMessages(AbstractObject objContainingTextThatNeedsToBeSearched,
            Action<VerifyMessage> addMessage, PropertyDescriptor propertyDescriptorForTextThatNeedsToBeSearched,
            HashSet<int> skipPositions)
        {
            HashSet<int> foundPositions = new HashSet<int>();
            object value = propertyDescriptorForTextThatNeedsToBeSearched.GetValue(objContainingTextThatNeedsToBeSearched);

            // A null value or a zombie object yields an empty set and adds no messages.
            if (value == null || (value is AbstractObject obj && obj.IsZombie))
            {
                return foundPositions;
            }

            string stringRepresentation =
                propertyDescriptorForTextThatNeedsToBeSearched.GetStringRepresentationWithoutExtraInfo(
                    objContainingTextThatNeedsToBeSearched, value);

            if (string.IsNullOrEmpty(stringRepresentation))
            {
                return foundPositions;
            }

            // After each hit, skipped or not, the search resumes just past it, so matches never
            // overlap. Example with "myvar" in "MYVAR myvar xmyvar": 0 is reported. The search
            // resumes at 5 and reports 6, which follows a space. It then resumes at 11 and finds
            // 13, which is not reported because 'x' precedes it. Index 18 ends the loop.
            for (int index = 0; index < stringRepresentation.Length; index = index + this.SpecificTextToFind.Length)
            {
                index = stringRepresentation.IndexOf(this.SpecificTextToFind, index, StringComparison.InvariantCultureIgnoreCase);

                if (index == -1)
                {
                    break;
                }

                if (!skipPositions.Contains(index))
                {
                    if (index == 0 || !char.IsLetterOrDigit(stringRepresentation[index - 1]))
                    {
                        TextualVerifyMessage messageDescriptor = new TextualVerifyMessage(objContainingTextThatNeedsToBeSearched,
                            propertyDescriptorForTextThatNeedsToBeSearched, index, SpecificTextToFind.Length,
                            this.VerifyMessage, this.SpecificTextToFind);
                        addMessage(messageDescriptor);
                        foundPositions.Add(index);
                    }
                }
            }

            return foundPositions;
        }

        public HashSet<int> FindSpecificTextAndAddMessages(AbstractObject objContainingTextThatNeedsToBeSearched,
            Action<VerifyMessage> addMessage, PropertyDescriptor propertyDescriptorForTextThatNeedsToBeSearched)
        {
            return FindSpecificTextAndAddMessages(objContainingTextThatNeedsToBeSearched, addMessage, propertyDescriptorForTextThatNeedsToBeSearched,
                new HashSet<int>());
        }
    }
}
