    namespace RTEditor;

    /// <summary>
    /// A message sent to IMessageListener objects; listeners branch on its Type.
    /// </summary>
    public class Message {
        public Message(MessageType type) {
            Type = type;
        }

        public MessageType Type { get; private set; }
    }
