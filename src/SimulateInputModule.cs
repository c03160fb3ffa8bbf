/*
 * Replaces the pointer that the UI event system sees. Its position comes from a cursor set through
 * UpdateCursorPosition rather than from the mouse, and its left button is driven by the gameplay
 * action buttons of InputManager. The right and middle buttons still follow the physical mouse,
 * and UI raycast hits are reported only while Cursor3D is enabled.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public class SimulateInputModule : StandaloneInputModule
{
    /// <summary>
    /// The last position pushed by UpdateCursorPosition, read on every pointer query.
    /// </summary>
    private Vector2 m_cursorPos;
    /// <summary>
    /// Reused across calls and returned by GetMousePointerEventData, so it only ever holds the
    /// latest frame's state.
    /// </summary>
    private PointerInputModule.MouseState m_MouseState = new PointerInputModule.MouseState();

    public void UpdateCursorPosition(Vector2 a_pos)
    {
        m_cursorPos = a_pos;
    }

    protected override MouseState GetMousePointerEventData(int id)
    {
        var lPointerEventData = default(PointerEventData);
        var lPointerEventValid = GetPointerData(kMouseLeftId, out lPointerEventData, true);

        lPointerEventData.Reset();

        // GetPointerData returns true only when the pointer data was just created. Setting the
        // position first makes the first delta zero instead of a jump from the origin.
        if (lPointerEventValid)
        {
            lPointerEventData.position = m_cursorPos;
        }

        var lMousePosition = m_cursorPos;
        lPointerEventData.delta = lMousePosition - lPointerEventData.position;
        lPointerEventData.position = lMousePosition;

        lPointerEventData.scrollDelta = Input.mouseScrollDelta;

        eventSystem.RaycastAll(lPointerEventData, m_RaycastResultCache);
        var lFirstRaycast = BaseInputModule.FindFirstRaycast(m_RaycastResultCache);

        // With the cursor disabled, the current raycast stays empty after Reset, so the UI sees no
        // hovered object.
        if (Cursor3D.Get().GetCursorIsEnable())
        {
            lPointerEventData.pointerCurrentRaycast = lFirstRaycast;
        }

        m_RaycastResultCache.Clear();

        // The data stored under the right-mouse id is copied from the left pointer and marked as
        // the Right button. The data under the middle id likewise becomes Middle.
        var lPointerLeftClickData = default(PointerEventData);
        GetPointerData(kMouseRightId, out lPointerLeftClickData, true);
        CopyFromTo(lPointerEventData, lPointerLeftClickData);
        lPointerLeftClickData.button = PointerEventData.InputButton.Right;

        var lPointerRightClickData = default(PointerEventData);
        GetPointerData(kMouseMiddleId, out lPointerRightClickData, true);
        CopyFromTo(lPointerEventData, lPointerRightClickData);
        lPointerRightClickData.button = PointerEventData.InputButton.Middle;

        PointerEventData.FramePressState click = PointerEventData.FramePressState.NotChanged;
        // A press registers only while the cursor is enabled, but a release is reported whether or
        // not it is.
        if ((Singleton<InputManager>.Instance.GameplayActionButtonDown() || Singleton<InputManager>.Instance.GameplayMechanicActionButtonDown()) && Cursor3D.Get().GetCursorIsEnable())
        {
            click = PointerEventData.FramePressState.Pressed;
        }
        else if (Singleton<InputManager>.Instance.GameplayActionButtonUp() || Singleton<InputManager>.Instance.GameplayMechanicActionButtonUp())
        {
            click = PointerEventData.FramePressState.Released;
        }

        m_MouseState.SetButtonState(PointerEventData.InputButton.Left, click, lPointerEventData);
        m_MouseState.SetButtonState(PointerEventData.InputButton.Right, StateForMouseButton(1), lPointerLeftClickData);
        m_MouseState.SetButtonState(PointerEventData.InputButton.Middle, StateForMouseButton(2), lPointerRightClickData);

        return m_MouseState;
    }
}
