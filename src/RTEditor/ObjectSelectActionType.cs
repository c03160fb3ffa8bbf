    namespace RTEditor;
	
    /// <summary>
    /// Values run Click = 0 through None = 8, so an unset value reads as Click, not None. Undo is 4
    /// and Redo is 5 here, but 7 and 8 in ObjectDeselectActionType. Never convert between the two
    /// enums by casting the integer; match members by name instead.
    /// </summary>
    public enum ObjectSelectActionType
    {
        /// <summary>
        /// A mouse ray cast hit on one of the scene objects, so this is the only selected object and it overrides the previous selection.
        /// </summary>
		Click,
		
        /// <summary>
        /// A mouse ray cast hit on one of the scene objects but it is added to the selection instead of replacing it.
        /// </summary>
		ClickAppend,
		
        /// <summary>
        /// A multi-select operation that selected all objects that are inside a certain area, but it does not add the new selected objects to the currently selected ones, i.e the old selection is replaced.
        /// </summary>
		MultiSelect,
		
        /// <summary>
        /// A multi-select operation that selected all objects that are inside a certain area. The new selected objects are added to the selection, they do not replace the existing selected objects.
        /// </summary>
		MultiSelectAppend,
		
        /// <summary>
        /// An undo operation that re-enables the previously selected objects.
        /// </summary>
		Undo,

        /// <summary>
        /// A redo operation that selects the objects that were previously un-selected.
        /// </summary>
		Redo,
		
        /// <summary>
        /// Use to select a specified group of objects. This could even be the entire selection of objects, thus possibly replacing the current selection.
        /// </summary>
        SetSelectedObjectsCall,
		
        /// <summary>
        /// A call that adds an object to the selection.
        /// </summary>
		AddObjectToSelectionCall,
		
        /// <summary>
        /// No object select operation.
        /// </summary>
		None,
	};
