    namespace RTEditor;
	
    /// <summary>
    /// None is last, value 10, so default(ObjectDeselectActionType) is ClearSelectionCall. Undo
    /// here is 7, not the 4 used in ObjectSelectActionType.
    /// </summary>
    public enum ObjectDeselectActionType {
		ClearSelectionCall,

		SetSelectedObjectsCall,
		
		RemoveObjectFromSelectionCall,
		
		ClearClickAir,

        /// <summary>
        /// A mouse button was clicked but the object under the mouse cursor was already selected.
        /// </summary>
		ClickAlreadySelected,
		
        /// <summary>
        /// A multi select operation was made but no objects were found in the selection rect.
        /// </summary>
		MultiSelectNotInRect,
		
		MultiDeselect,
		
        /// <summary>
        /// An undo operation undid an object selection.
        /// </summary>
		Undo,
		
        /// <summary>
        /// A redo operation deselected all objects.
        /// </summary>
		Redo,

		DeselectInactive,
		
        /// <summary>
        /// No object deselect operation.
        /// </summary>
		None,
	}
