/*
 * Declares how a host asks the user for settings. Each Request method shows a UserMessage, offers
 * a default and returns the answer as an integer, text, secret, boolean or a choice among options.
 * Every member except Write carries an ST attribute whose Throws names java.io.IOException.
 */
using BridaNia.RuntimeCommon;

namespace BridaNia.Extensibility {
    public interface UserInteractions {

        [ST(Throws = "java.io.IOException")]
        bool UseDefaultSettings();

        [ST(Throws = "java.io.IOException")]
        int RequestForPositiveInteger(UserMessage message, int defaultValue);

        [ST(Throws = "java.io.IOException")]
        string RequestForText(UserMessage message, string defaultValue);

        [ST(Throws = "java.io.IOException")]
        string RequestForSecret(UserMessage message, string defaultValue);

        [ST(Throws = "java.io.IOException")]
        bool RequestForBoolean(UserMessage message, bool defaultValue);

        [ST(Throws = "java.io.IOException")]
        string RequestForChoice(UserMessage message, string[] options, string defaultValue);

        void Write(UserMessage message);
    }
}
