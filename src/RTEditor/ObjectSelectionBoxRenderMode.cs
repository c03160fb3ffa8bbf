    namespace RTEditor;

    /// <summary>
    /// Enumerates the different ways the selection boxes of scene objects can be rendered.
    /// </summary>
    public enum ObjectSelectionBoxRenderMode
    {
        /// <summary>
        /// Each object has a selection box perfectly encapsulating it.
        /// </summary>
        PerObject,

        /// <summary>
        /// The hierarchy structure of the selected objects is taken into account, only the root object of each hierarchy draws its selection box which encapsulates all its children as well.
        /// </summary>
        FromParentToBottom
    }
