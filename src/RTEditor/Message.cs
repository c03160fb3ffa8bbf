    namespace RTEditor;

    /// <summary>
    /// A message sent to IMessageListener objects.
    /// </summary>
    public class Message {
    }
