    namespace RTEditor;

    /// <summary>
    /// Enumerates the different styles under which the selection of scene objects can appear.
    /// </summary>
    public enum ObjectSelectionRenderMode {
        /// <summary>
        /// Draw a styled box around each selected object or around a root object of a hierarchy of selected objects.
        /// </summary>
        SelectionBoxes
    }
