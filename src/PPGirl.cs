using System.Collections.Generic;

/// <summary>
/// One of the girls on the board.
/// </summary>
public class PPGirl : Actor
{
	public bool isDead;

	public List<StatusEffectType> statusEffects = new List<StatusEffectType>();

	public void AddStatusEffect(StatusEffectType effect)
	{
		if (!statusEffects.Contains(effect))
		{
			statusEffects.Add(effect);
		}
	}
}

public enum StatusEffectType
{
	GreenSlow
}
