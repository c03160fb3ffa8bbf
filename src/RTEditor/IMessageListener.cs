    /*
     * Contract for objects that take a Message through RespondToMessage.
     */
    namespace RTEditor;

    public interface IMessageListener {
        void RespondToMessage(Message message);
    }
