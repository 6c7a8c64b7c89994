using System.Collections;
using UnityEngine;

/// <summary>
/// The player's side of the fight: the enemies and boss Globals tells it of, the special buttons
/// (enabled by mana unless skills are blocked), the cast of a special, and the mana each landed
/// sword hit earns.
/// </summary>
[System.Serializable]
public class PlayerSkills : MonoBehaviour
{
	public GameObject[] enemies;
	public GameObject boss;
	public bool skillsBlocked;
	public float manaPerHit = 5;
	public Magic[] specials;
	public bool casting;

	PlayerController playerController;

	public void Awake()
	{
		playerController = (PlayerController)GetComponent(typeof(PlayerController));
	}

	public void EnemiesReceiver(GameObject[] activeEnemies)
	{
		enemies = activeEnemies;
	}

	public void BossReceiver(GameObject activeBoss)
	{
		boss = activeBoss;
	}

	public void BossRemover()
	{
		boss = null;
	}

	public void CheckSkillButtons()
	{
		if (!skillsBlocked)
		{
			playerController.CheckSpecialButtons();
			return;
		}
		for (int i = 0; i < playerController.specialButtons.Length; i++)
			playerController.specialButtons[i].SendMessage("Enable", false);
	}

	public void BlockSkills(bool block)
	{
		skillsBlocked = block;
		CheckSkillButtons();
	}

	public void EnemyHasBeenHit()
	{
		playerController.statController.AddStatValue(playerController.mana, manaPerHit);
	}

	/// <summary>
	/// Casts the special that PlayerController.special selects.
	/// </summary>
	public void CastSpecial()
	{
		CastSpecial(playerController.special);
	}

	public void CastSpecial(int special)
	{
		STATE state = playerController.state;
		if (casting || skillsBlocked || (state != STATE.IDLE && state != STATE.WALK && state != STATE.RUN) ||
		    playerController.mana.CurrentValue < playerController.specialsManaRequired[special - 1])
			return;
		Magic magic = specials[special - 1];
		if (magic.Init(transform.position, transform.rotation, playerController, playerController.statController))
			StartCoroutine(Cast(magic));
	}

	IEnumerator Cast(Magic magic)
	{
		casting = true;
		playerController.DoSkill(magic.magicAnimation);
		yield return playerController.PlayMagicAnim(magic.magicAnimation, magic.GetPreDoWaitTime());
		magic.DoMagic();
		yield return playerController.YieldFromSkillToWalk(magic.GetPostDoWaitTime());
		casting = false;
	}
}
