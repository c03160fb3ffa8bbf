    /*
     * Kept apart from IAction and IRedoableAction, so types can implement any mix.
     */
    namespace RTEditor;

    public interface IUndoableAction {
        void Undo();
    }
