/*
 * Draws editor gizmos along the object's local right axis: a red line and tiny cube 1.2 units to
 * the right when openRightSide is set, and a blue pair 1.2 units to the left when openLeftSide is
 * set.
 */
using UnityEngine;

public class CarDoorOpenBlocker : MonoBehaviour
{
    public bool openLeftSide = true;
    public bool openRightSide = true;


    private void OnDrawGizmos()
    {
        //show direction where door is not openable by player
        if (openRightSide)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(transform.position, transform.position + transform.right * 1.2f);
            Gizmos.DrawWireCube(transform.position + transform.right * 1.2f, new Vector3(0.02f, 0.02f, 0.02f));
        }

        //show where player can not door
        if (openLeftSide)
        {

            Gizmos.color = Color.blue;
            Gizmos.DrawLine(transform.position, transform.position - transform.right * 1.2f);
            Gizmos.DrawWireCube(transform.position - transform.right * 1.2f, new Vector3(0.02f, 0.02f, 0.02f));
        }
    }
}
