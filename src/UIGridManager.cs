/*
 * Keeps UI elements in a column-by-row jagged array and moves one highlighted selection through it
 * from input polled in Update. Items are added in reading order by AddGridItem, either directly or
 * through ReIndex, which rebuilds the grid from the active children of a named child transform.
 * Each move method saves the current cell and then calls a step helper. The helper moves one cell,
 * wraps when infiniteScroll is set, or sets lastElement at an edge, and cells whose CanSelect is
 * false are stepped past. If no selectable cell is reached, the selection falls back to the saved
 * cell. Input is ignored until SetEnabled(true), and SwitchSection lets an element claim the
 * selection itself.
 */
using UnityEngine;

public class UIGridManager : MonoBehaviour
{
    // actionIDs of ReIndex: warehouse slots act on a right click (ButtonAction.OnRightClick).
    public static class RECT_TYPE { public const int Warehouse = 1; }

    [SerializeField]
    private UIGridElement[][] elements;
    [Header("Settings")]
    [Tooltip("How many columns")]
    [SerializeField]
    private int ColumnCount;
    [Tooltip("How many rows")]
    [SerializeField]
    private int RowCount;
    [Tooltip("Jump to first from last element")]
    [SerializeField]
    private bool infiniteScroll = false;
    [Space(10f)]
    [Tooltip("Allow scrolling when you hold button")]
    public bool holdToScroll = false;
    [Tooltip("How long you have to hold button to start scrolling (in seconds)")]
    [SerializeField]
    private float timeToHold = 0.5f;
    /// <summary>
    /// Shared by horizontal and vertical repeat. A fresh press sets it to 0, each move subtracts
    /// 0.1, and held frames add Time.deltaTime. Once repeating has begun, a step fires each time it
    /// climbs back past timeToHold, which is roughly every 0.1 s.
    /// </summary>
    private float holdTime = 0.5f;
    /// <summary>
    /// Write cursor for AddGridItem, meaning the cell the next item goes into. It is separate from
    /// the selection cursor below.
    /// </summary>
    private int CurrentColumnCount;
    private int CurrentRowCount;
    private int CurrentSelectedColumn;
    private int CurrentSelectedRow;
    private bool isEnabled = false;
    private bool ignoreNextSubmitEvent;
    /// <summary>
    /// Set by the step helpers when they reach an edge without wrapping; this ends the skip loops
    /// in the move methods.
    /// </summary>
    private bool lastElement = false;
    public event System.Action<int, int> OnSectionChange;

    /// <summary>
    /// Resets both cursors and allocates empty columns from the serialized ColumnCount and
    /// RowCount. AddGridItem calls it lazily when no array exists yet.
    /// </summary>
    private void Prepare() {
        CurrentColumnCount = 0;
        CurrentRowCount = 0;
        CurrentSelectedColumn = 0;
        CurrentSelectedRow = 0;
        elements = new UIGridElement[ColumnCount][];

        for (int columnIndex = 0; columnIndex < elements.Length; columnIndex++) {
            elements[columnIndex] = new UIGridElement[RowCount + 1];
        }
    }

    /// <summary>
    /// Clears the highlight and stops input handling, so after the component is enabled again
    /// SetEnabled(true) must be called before input is handled.
    /// </summary>
    private void OnDisable() {
        DeselectCurrent();
        SetEnabled(false);
    }

    /// <summary>
    /// Places the item at the write cursor and wires its coordinates, select callback and submit
    /// action. It then advances the cursor left to right and then down: with 3 columns, items land
    /// at (0,0), (1,0), (2,0), (0,1) and so on. The row index stops growing at RowCount. A null
    /// item returns without advancing, so it leaves no gap.
    /// </summary>
    public void AddGridItem(UIGridElement item, System.Action action) {
        if (elements == null) {
            Prepare();
        }
        if (item == null) {
            return;
        }

        elements[CurrentColumnCount][CurrentRowCount] = item;
        elements[CurrentColumnCount][CurrentRowCount].Prepare();
        elements[CurrentColumnCount][CurrentRowCount].Column = CurrentColumnCount;
        elements[CurrentColumnCount][CurrentRowCount].Row = CurrentRowCount;
        elements[CurrentColumnCount][CurrentRowCount].OnElementSelect = SwitchSection;
        elements[CurrentColumnCount][CurrentRowCount].OnElementSubmit = action;

        if (CurrentColumnCount < ColumnCount - 1) {
            CurrentColumnCount++;
        }
        else if (CurrentColumnCount == ColumnCount - 1) {
            CurrentColumnCount = 0;

            if (CurrentRowCount < RowCount) {
                CurrentRowCount++;
            }
        }
    }

    /// <summary>
    /// Like Prepare, rows here get RowCount + 1 slots so a partial last row fits.
    /// </summary>
    public void ClearGrid() {
        CurrentColumnCount = 0;
        CurrentRowCount = 0;
        CurrentSelectedColumn = 0;
        CurrentSelectedRow = 0;
        elements = new UIGridElement[ColumnCount][];

        for (int columnIndex = 0; columnIndex < elements.Length; columnIndex++) {
            elements[columnIndex] = new UIGridElement[RowCount + 1];
        }
    }

    /// <summary>
    /// Suppresses submission in the first Update that gets past its early returns; that Update
    /// clears the flag whether or not enter was pressed.
    /// </summary>
    public void IgnoreNextSubmit() {
        ignoreNextSubmitEvent = true;
    }

    /// <summary>
    /// Starts an empty grid of the given size; earlier items are dropped and both cursors return to
    /// (0,0).
    /// </summary>
    public void SetGridSize(int columns, int rows) {
        ColumnCount = columns;
        RowCount = Mathf.CeilToInt(rows);
        Prepare();
    }

    /// <summary>
    /// Highlights cell (0,0) without moving the selection cursor, which is already at (0,0) right
    /// after Prepare or ClearGrid.
    /// </summary>
    public void SelectFirst() {
        if (elements != null && elements[0][0] != null) {
            elements[0][0].Select();
        }
    }

    /// <summary>
    /// Moves the cursor to a filled cell without highlighting it; an out-of-range or empty cell
    /// leaves it unchanged. The row may equal RowCount because columns have RowCount + 1 cells.
    /// </summary>
    public void SetWithoutSelecting(int column, int row) {
        if (column < 0 || column >= ColumnCount) {
            return;
        }
        if (row < 0 || row > RowCount) {
            return;
        }
        if (elements != null && elements[column][row] != null) {
            CurrentSelectedColumn = column;
            CurrentSelectedRow = row;
        }
    }

    /// <summary>
    /// Rebuilds the grid from the active children of the child at path where, in sibling order,
    /// using columnCount columns. actionID 0 gives each slot a left-click submit, 1 a right click,
    /// and any other value no submit action. With selectAnything false, nothing is highlighted
    /// afterwards.
    /// </summary>
    public void ReIndex(bool selectFirst = true, string where = "", int columnCount = 6, int actionID = 0, bool selectAnything = true) {
        // The old highlight is cleared first, even when the method returns early below.
        if (elements != null && elements[CurrentSelectedColumn][CurrentSelectedRow] != null) {
            elements[CurrentSelectedColumn][CurrentSelectedRow].Select(false);
        }
        if (string.IsNullOrEmpty(where)) {
            return;
        }
        // Saved before SetGridSize, whose Prepare resets the selection to (0,0).
        int x = CurrentSelectedColumn;
        int y = CurrentSelectedRow;
        Transform root = transform.Find(where);
        if (root == null) {
            return;
        }
        int slotCount = root.childCount;
        if (slotCount == 0) {
            return;
        }
        // Integer division gives the full rows, and the extra slot per column holds the remainder.
        // For example, 14 slots with 6 columns give RowCount 2 and three rows of capacity, so
        // children 12 and 13 land at (0,2) and (1,2). Inactive children are skipped, so positions
        // count active children only.
        SetGridSize(columnCount, slotCount / columnCount);
        for (int slotIndex = 0; slotIndex < slotCount; slotIndex++) {
            Transform child = root.GetChild(slotIndex);
            if (child.gameObject.activeSelf) {
                System.Action action = null;
                if (actionID == 0) {
                    // The lambda captures this iteration's child, so each slot's action clicks its
                    // own ButtonAction.
                    action = () => child.GetComponent<ButtonAction>().SimulateClick();
                }
                else if (actionID == 1) {
                    action = () => child.GetComponent<ButtonAction>().SimulateRightClick();
                }
                AddGridItem(child.GetComponent<UIGridElement>(), action);
            }
        }
        if (!selectAnything) {
            return;
        }
        if (selectFirst) {
            SelectFirst();
        }
        else {
            // Indexes the old x, y in the new array when they are still within its bounds.
            if (x < elements.Length && y < elements[x].Length && elements[x][y] != null) {
                CurrentSelectedColumn = x;
                CurrentSelectedRow = y;
                elements[CurrentSelectedColumn][CurrentSelectedRow].Select();
            }
            else {
                // Otherwise it takes the rightmost filled cell in the old row, then in each row
                // above. With 6 columns and an old selection of (4,2) where row 2 now holds two
                // items, the scan skips column 6 as out of bounds and empty columns 5 to 2, then
                // selects (1,2).
                bool foundIndex = false;
                for (int row = y; row >= 0; row--) {
                    for (int column = ColumnCount; column >= 0; column--) {
                        if (column >= elements.Length || row >= elements[column].Length || elements[column][row] == null) {
                            continue;
                        }
                        else {
                            CurrentSelectedColumn = column; 
                            CurrentSelectedRow = row;
                            elements[CurrentSelectedColumn][CurrentSelectedRow].Select();
                            foundIndex = true;
                            break;
                        }
                    }
                    if (foundIndex) {
                        break;
                    }
                }
                if (!foundIndex) {
                    SelectFirst();
                }
            }
        }
    }

    /// <summary>
    /// Removes the highlight but keeps the cursor, so SelectLastUsed can restore it.
    /// </summary>
    public void DeselectCurrent() {
        if (elements == null) {
            return;
        }
        if (elements[CurrentSelectedColumn][CurrentSelectedRow] == null) {
            return;
        }
        elements[CurrentSelectedColumn][CurrentSelectedRow].Select(false);
    }

    /// <summary>
    /// Only changes the flag Update checks; nothing is highlighted or cleared.
    /// </summary>
    public void SetEnabled(bool enable = true) {
        if (isEnabled == enable) {
            return;
        }
        isEnabled = enable;
    }

    public bool GetEnabled() {
        return isEnabled;
    }

    /// <summary>
    /// Restores the highlight at the cursor, or at (0,0) when that cell is empty.
    /// </summary>
    public void SelectLastUsed() {
        if (elements == null) {
            return;
        }
        if (elements[CurrentSelectedColumn][CurrentSelectedRow] != null) {
            elements[CurrentSelectedColumn][CurrentSelectedRow].Select();
        } else {
            SelectFirst();
        }
    }

    /// <summary>
    /// Assigned to every element as OnElementSelect, so an element selected by other means moves
    /// the cursor to its own Column and Row. OnSectionChange listeners then receive the new column
    /// and row.
    /// </summary>
    private void SwitchSection(int x, int y) {
        elements[CurrentSelectedColumn][CurrentSelectedRow].Select(false);
        CurrentSelectedColumn = x;
        CurrentSelectedRow = y;
        elements[CurrentSelectedColumn][CurrentSelectedRow].Select();
        if (OnSectionChange != null) {
            OnSectionChange(CurrentSelectedColumn, CurrentSelectedRow);
        }
    }

    /// <summary>
    /// Horizontal input is handled before vertical, so both can move the selection in the same
    /// frame.
    /// </summary>
    private void Update() {
        if (!isEnabled) {
            return;
        }

        if (elements == null) {
            return;
        }
        if (elements[0][0] == null) {
            return;
        }

        HorizontalButton();

        VerticalButton();

        if (Singleton<InputManager>.Instance.UIEnterButtonDown() && !ignoreNextSubmitEvent) {
            SubmitElement();
        }
        ignoreNextSubmitEvent = false;
    }

    /// <summary>
    /// In each direction, the press branch needs the reported held time to be under timeToHold. The
    /// repeat branch needs holdToScroll and a held time over it. Left is tested before right, and
    /// at most one branch runs per frame.
    /// </summary>
    private void HorizontalButton() {
        if (Singleton<InputManager>.Instance.UIHorizontalButtonLeftDown() && Singleton<InputManager>.Instance.GetButtonTimePressed("UIHorizontalButtonLeft") < timeToHold) {
            holdTime = 0f;
            PrevElement();
        }
        else if (Singleton<InputManager>.Instance.UIHorizontalButtonLeft() && holdToScroll && Singleton<InputManager>.Instance.GetButtonTimePressed("UIHorizontalButtonLeft") > timeToHold) {
            holdTime += Time.deltaTime;
            if (holdTime == 0f || holdTime > timeToHold) {
                PrevElement();
            }
        }
        else if (Singleton<InputManager>.Instance.UIHorizontalButtonRightDown() && Singleton<InputManager>.Instance.GetButtonTimePressed("UIHorizontalButtonRight") < timeToHold) {
            holdTime = 0f;
            NextElement();
        }
        else if (Singleton<InputManager>.Instance.UIHorizontalButtonRight() && holdToScroll && Singleton<InputManager>.Instance.GetButtonTimePressed("UIHorizontalButtonRight") > timeToHold) {
            holdTime += Time.deltaTime;
            if (holdTime == 0f || holdTime > timeToHold) {
                NextElement();
            }
        }
    }

    private void VerticalButton() {
        if (Singleton<InputManager>.Instance.UIVerticalButtonUpDown() && Singleton<InputManager>.Instance.GetButtonTimePressed("UIVerticalButtonUp") < timeToHold) {
            holdTime = 0f;
            UpElement();
        }
        else if (Singleton<InputManager>.Instance.UIVerticalButtonUp() && holdToScroll && Singleton<InputManager>.Instance.GetButtonTimePressed("UIVerticalButtonUp") > timeToHold) {
            holdTime += Time.deltaTime;
            if (holdTime == 0f || holdTime > timeToHold) {
                UpElement();
            }
        }
        else if (Singleton<InputManager>.Instance.UIVerticalButtonDownDown() && Singleton<InputManager>.Instance.GetButtonTimePressed("UIVerticalButtonDown") < timeToHold) {
            holdTime = 0f;
            DownElement();
        }
        else if (Singleton<InputManager>.Instance.UIVerticalButtonDown() && holdToScroll && Singleton<InputManager>.Instance.GetButtonTimePressed("UIVerticalButtonDown") > timeToHold) {
            holdTime += Time.deltaTime;
            if (holdTime == 0f || holdTime > timeToHold) {
                DownElement();
            }
        }
    }

    private void SubmitElement() {
        if (elements == null) {
            return;
        }
        if (elements[CurrentSelectedColumn][CurrentSelectedRow] == null) {
            return;
        }
        if (elements[CurrentSelectedColumn][CurrentSelectedRow].OnElementSubmit != null) {
            elements[CurrentSelectedColumn][CurrentSelectedRow].OnElementSubmit();
        }
    }

    /// <summary>
    /// Moves up, skipping unselectable cells. The loop stops at the first selectable cell, at an
    /// edge without wrap, or when wrapping returns to the start. Ending on an unselectable cell
    /// restores the saved cursor, and the highlight moves only if the target is not already
    /// selected.
    /// </summary>
    private void UpElement() {
        holdTime -= 0.1f;
        lastElement = false;
        if (elements == null) {
            return;
        }
        int lastIndex = CurrentSelectedColumn;
        int lastIndex2 = CurrentSelectedRow;
        SubstractElementRow();
        while (!elements[CurrentSelectedColumn][CurrentSelectedRow].CanSelect() && !lastElement && !(CurrentSelectedColumn == lastIndex && CurrentSelectedRow == lastIndex2)) {
            SubstractElementRow();
        }
        if (!elements[CurrentSelectedColumn][CurrentSelectedRow].CanSelect()) {
            CurrentSelectedColumn = lastIndex; 
            CurrentSelectedRow = lastIndex2;
        }
        if (!elements[CurrentSelectedColumn][CurrentSelectedRow].IsSelected()) {
            if (elements[lastIndex][lastIndex2] != null) {
                elements[lastIndex][lastIndex2].Select(false);
            }

            elements[CurrentSelectedColumn][CurrentSelectedRow].Select();
        }
    }

    /// <summary>
    /// Steps up when the cell above exists. With infiniteScroll it wraps to the lowest filled cell
    /// of the same column, found by scanning up from the last slot.
    /// </summary>
    private void SubstractElementRow() {
        if (CurrentSelectedRow > 0 && elements[CurrentSelectedColumn][CurrentSelectedRow - 1] != null) {
            lastElement = false;
            CurrentSelectedRow--;
        }
        else if (infiniteScroll) {
            lastElement = false;
            CurrentSelectedRow = elements[CurrentSelectedColumn].Length - 1;
            while (elements[CurrentSelectedColumn][CurrentSelectedRow] == null) {
                CurrentSelectedRow--;
            }
        }
        else {
            lastElement = true;
        }
    }

    /// <summary>
    /// Mirror of UpElement that moves down using AddElementRow.
    /// </summary>
    private void DownElement() {
        holdTime -= 0.1f;
        lastElement = false;
        if (elements == null) {
            return;
        }
        int lastIndex = CurrentSelectedColumn;
        int lastIndex2 = CurrentSelectedRow;
        AddElementRow();
        while (!elements[CurrentSelectedColumn][CurrentSelectedRow].CanSelect() && !lastElement && !(CurrentSelectedColumn == lastIndex && CurrentSelectedRow == lastIndex2)) {
            AddElementRow();
        }
        if (!elements[CurrentSelectedColumn][CurrentSelectedRow].CanSelect()) {
            CurrentSelectedColumn = lastIndex;
            CurrentSelectedRow = lastIndex2;
        }
        if (!elements[CurrentSelectedColumn][CurrentSelectedRow].IsSelected()) {
            if (elements[lastIndex][lastIndex2] != null) {
                elements[lastIndex][lastIndex2].Select(false);
            }

            elements[CurrentSelectedColumn][CurrentSelectedRow].Select();
        }
    }

    /// <summary>
    /// Steps down when the cell below exists, or with infiniteScroll wraps to row 0 of the column.
    /// Otherwise, at a column's end, it looks for a filled cell in the next row from column
    /// ColumnCount - 2 leftwards. With 6 columns, 14 items and the selection at (4,1), Down lands
    /// on (1,2).
    /// </summary>
    private void AddElementRow() {
        if (CurrentSelectedRow < (elements[CurrentSelectedColumn].Length - 1) && elements[CurrentSelectedColumn][CurrentSelectedRow + 1] != null) {
            lastElement = false;
            CurrentSelectedRow++;
        }
        else if (infiniteScroll) {
            lastElement = false;
            CurrentSelectedRow = 0;
        }
        else {
            for (int currentColumnIndex = ColumnCount - 1 - 1; currentColumnIndex >= 0; currentColumnIndex--) {
                if (currentColumnIndex < (elements.Length - 1) && CurrentSelectedRow < (elements[CurrentSelectedColumn].Length - 1) && elements[currentColumnIndex][CurrentSelectedRow + 1] != null) {
                    CurrentSelectedColumn = currentColumnIndex; 
                    CurrentSelectedRow++;
                    lastElement = false;
                    break;
                }

                lastElement = true;
            }
        }
    }

    /// <summary>
    /// Mirror of UpElement for the left direction, using SubstractElementColumn.
    /// </summary>
    private void PrevElement() {
        holdTime -= 0.1f;
        lastElement = false;
        if (elements == null) {
            return;
        }
        int lastIndex = CurrentSelectedColumn;
        int lastIndex2 = CurrentSelectedRow;
        SubstractElementColumn();
        while (!elements[CurrentSelectedColumn][CurrentSelectedRow].CanSelect() && !lastElement && !(CurrentSelectedColumn == lastIndex && CurrentSelectedRow == lastIndex2)) {
            SubstractElementColumn();
        }
        if (!elements[CurrentSelectedColumn][CurrentSelectedRow].CanSelect()) {
            CurrentSelectedColumn = lastIndex; 
            CurrentSelectedRow = lastIndex2;
        }
        if (!elements[CurrentSelectedColumn][CurrentSelectedRow].IsSelected()) {
            if (elements[lastIndex][lastIndex2] != null) {
                elements[lastIndex][lastIndex2].Select(false);
            }
            
            elements[CurrentSelectedColumn][CurrentSelectedRow].Select();
        }
    }

    /// <summary>
    /// Steps left within the row when that cell exists. With infiniteScroll it wraps to the
    /// rightmost filled cell of the row, scanning from the last column.
    /// </summary>
    private void SubstractElementColumn() {
        if (CurrentSelectedColumn > 0 && elements[CurrentSelectedColumn - 1][CurrentSelectedRow] != null) {
            lastElement = false;
            CurrentSelectedColumn--;
        }
        else if (infiniteScroll) {
            lastElement = false;
            CurrentSelectedColumn = elements.Length - 1;
            while (elements[CurrentSelectedColumn][CurrentSelectedRow] == null) {
                CurrentSelectedColumn--;
            }
        }
        else {
            lastElement = true;
        }
    }

    /// <summary>
    /// Mirror of UpElement for the right direction, using AddElementColumn.
    /// </summary>
    private void NextElement() {
        holdTime -= 0.1f;
        lastElement = false;
        if (elements == null) {
            return;
        }
        int lastIndex = CurrentSelectedColumn;
        int lastIndex2 = CurrentSelectedRow;
        AddElementColumn();
        while (!elements[CurrentSelectedColumn][CurrentSelectedRow].CanSelect() && !lastElement && !(CurrentSelectedColumn == lastIndex && CurrentSelectedRow == lastIndex2)) {
            AddElementColumn();
        }
        if (!elements[CurrentSelectedColumn][CurrentSelectedRow].CanSelect()) {
            CurrentSelectedColumn = lastIndex; 
            CurrentSelectedRow = lastIndex2;
        }
        if (!elements[CurrentSelectedColumn][CurrentSelectedRow].IsSelected()) {
            if (elements[lastIndex][lastIndex2] != null) {
                elements[lastIndex][lastIndex2].Select(false);
            }
            
            elements[CurrentSelectedColumn][CurrentSelectedRow].Select();
        }
    }

    /// <summary>
    /// Steps right within the row, or with infiniteScroll wraps to column 0; the row never changes
    /// here.
    /// </summary>
    private void AddElementColumn() {
        if (CurrentSelectedColumn < (elements.Length - 1) && elements[CurrentSelectedColumn + 1][CurrentSelectedRow] != null) {
            lastElement = false;
            CurrentSelectedColumn++;
        }
        else if (infiniteScroll) {
            lastElement = false;
            CurrentSelectedColumn = 0;
        }
        else {
            lastElement = true;
        }
    }
}
