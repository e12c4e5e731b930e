using UnityEngine;

/// <summary>
/// Hit points of an actor. At zero an enemy dies and a girl is marked dead.
/// </summary>
public class Health : MonoBehaviour
{
	public int MaxHealth = 3;

	private int _currentHealth;

	private void Awake()
	{
		_currentHealth = MaxHealth;
	}

	public void TakeDamage(int amount)
	{
		// Already down: later hits change nothing, so death runs once.
		if (_currentHealth <= 0)
		{
			return;
		}
		_currentHealth = Mathf.Max(0, _currentHealth - amount);
		if (_currentHealth > 0)
		{
			return;
		}
		EnemyActor enemy = GetComponent<EnemyActor>();
		if (enemy != null)
		{
			enemy.Die(false);
		}
		PPGirl girl = GetComponent<PPGirl>();
		if (girl != null)
		{
			girl.isDead = true;
		}
	}
}
