    /*
     * Tells an undo step (0) apart from a redo step (1).
     */
    namespace RTEditor;

    public enum UndoRedoActionType
    {
        Undo,
        Redo
    }
