using UnityEngine;

/// <summary>
/// The wheel balancer: puts the wheel group on the machine and spins it for workTime seconds (none
/// when instant). The group is marked balanced when it is taken off (GameScript).
/// </summary>
public class WheelBalancerLogic : MonoBehaviour
{
	public float workTime = 4f;
	public float spinSpeed = 720f;

	public void SetGroupOnWheelBalancer(NewGroupItem groupItem, bool instant)
	{
		Transform machine = GameScript.Get().GetWheelBalancer();
		foreach (GameObject go in TireChangerLogic.PutOn(groupItem, machine))
		{
			GameScript.Get().SetObjectsOnWheelBalancer(go);
		}
		StartCoroutine(TireChangerLogic.Work(machine, instant ? 0f : workTime, spinSpeed));
	}
}
