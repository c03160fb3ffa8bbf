    /*
     * Kept apart from IAction and IUndoableAction, so types can implement any mix.
     */
    namespace RTEditor;

    public interface IRedoableAction {
        void Redo();
    }
