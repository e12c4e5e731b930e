using UnityEngine;

/// <summary>
/// Passes a hit on to the Health of its object.
/// </summary>
public class ReactToDamage : MonoBehaviour
{
	public void React(DamageInfo damageInfo)
	{
		Health health = GetComponent<Health>();
		if (health != null)
		{
			health.TakeDamage(damageInfo.damage);
		}
	}
}

public class DamageInfo
{
	public int damage;
	public GameObject source;

	public DamageInfo(int damage, GameObject source)
	{
		this.damage = damage;
		this.source = source;
	}
}
