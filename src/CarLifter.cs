using UnityEngine;

/// <summary>
/// A car lifter on a garage place. It stands at one of three heights (0 down, 1 middle, 2 up) and
/// carries the connected car with it. Action 0 (click) raises it a step, from the top back down;
/// action 1 (hold) lowers it a step.
/// </summary>
public class CarLifter : MonoBehaviour
{
	public float[] heights = { 0f, 0.9f, 1.6f };
	public float speed = 0.5f;
	[HideInInspector]
	public bool isMoving;

	private int position;
	private float height;
	private CarLoader connectedCar;

	/// <summary>
	/// The car is placed on the ground and rises to the lifter's height.
	/// </summary>
	public void ConnectCar(CarLoader carLoader)
	{
		connectedCar = carLoader;
		if (carLoader.GetRoot())
		{
			carLoader.GetRoot().transform.position += Vector3.up * height;
		}
	}

	public void DisconnectCar()
	{
		connectedCar = null;
	}

	public CarLoader GetConnectedCarLoader()
	{
		return connectedCar;
	}

	public CarLifterState GetCarLifterState()
	{
		return (CarLifterState)position;
	}

	public int GetPosForSave()
	{
		return position;
	}

	public void Action(int no)
	{
		if (isMoving)
		{
			return;
		}
		if (no == 0)
		{
			position = position == 2 ? 0 : position + 1;
		}
		else if (position > 0)
		{
			position--;
		}
		isMoving = true;
	}

	public void InstantSet(int newPosition)
	{
		position = Mathf.Clamp(newPosition, 0, 2);
		Lift(heights[position] - height);
		isMoving = false;
	}

	private void Update()
	{
		if (!isMoving)
		{
			return;
		}
		float step = Mathf.Clamp(heights[position] - height, -speed * Time.deltaTime, speed * Time.deltaTime);
		Lift(step);
		isMoving = !Mathf.Approximately(height, heights[position]);
	}

	// Moves the lifter's arms (its children) and the car on it.
	private void Lift(float dy)
	{
		height += dy;
		foreach (Transform arm in transform)
		{
			arm.localPosition += Vector3.up * dy;
		}
		if (connectedCar && connectedCar.GetRoot())
		{
			connectedCar.GetRoot().transform.position += Vector3.up * dy;
		}
	}
}
