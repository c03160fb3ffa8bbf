/*
 * On Awake, sets the condition of every part found within a random 0.3–0.5 radius. The value is
 * the distance plus 0.1, clamped to 0.1–1, so a part 0.2 away gets 0.3.
 */
using UnityEngine;

public class GenerateRadialFaults : MonoBehaviour
{
	private void Awake()
	{
		Collider[] array = Physics.OverlapSphere(((Component)this).transform.position, Random.Range(0.3f, 0.5f));
		for (int i = 0; i < array.Length; i++)
		{
			if ((bool)((Component)array[i]).gameObject.GetComponent<PartScript>())
			{
				float num = Mathf.Clamp(Vector3.Distance(((Component)this).transform.position, ((Component)array[i]).transform.position) + 0.1f, 0.1f, 1f);
				((Component)array[i]).gameObject.GetComponent<PartScript>().SetCondition(num);
			}
		}
	}
}
