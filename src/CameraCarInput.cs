/*
 * Wraps the first Rewired player so camera code can read its axes with the mouse assigned. Awake
 * also enables the "Car" map category before any axis is read.
 */
using Rewired;
using UnityEngine;

public class CameraCarInput : Singleton<CameraCarInput>
{
    private Player player;

    private void Awake()
    {
        player = ReInput.players.GetPlayer(0);
        // Mouse input is assigned to this player so the camera axes can respond to it.
        player.controllers.hasMouse = true;

        CarInputEnable(true);
    }

    public void CarInputEnable(bool enable)
    {
        player.controllers.maps.SetMapsEnabled(enable, "Car");
    }

    public float CameraMoveX()
    {
        return player.GetAxis("CameraMoveX");
    }

    public float CameraMoveY()
    {
        return player.GetAxis("CameraMoveY");
    }

    public float CameraScroll()
    {
        return player.GetAxis("CameraScroll");
    }
}
