    /*
     * One-method contract: an implementer performs its action when Execute is called.
     */
    namespace RTEditor;

    public interface IAction {
        void Execute();
    }
