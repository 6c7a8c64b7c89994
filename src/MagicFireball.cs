/*
 * Mana-paid projectile: Init reserves the cast, and DoMagic launches it from the player's shield
 * along the stored rotation with core and smoke emitting. Update then flies it forward at 10 units
 * per second until 1.4 seconds pass. Striking anything not tagged as the player's own parts or a
 * logic collider runs the trigger as a coroutine: it sends Hit, shows sparks for half a second,
 * then deactivates. Damage and mana cost rise with magicLevel, and damage also adds the caster's
 * MAGIC_INT stat; the state field gates each step.
 */
using UnityEngine;

[System.Serializable]
public class MagicFireball : Magic
{
    public GameObject core;
    public GameObject smoke;
    public GameObject sparks;
    public FIREBALL_STATE state;
    public float timeStart;
    public MagicFireball()
    {
        // Starting in HIT keeps Init rejecting casts until Start sets IDLE.
        state = FIREBALL_STATE.HIT;
    }

    public virtual void Start()
    {
        state = FIREBALL_STATE.IDLE;
        gameObject.active = false;
        core.GetComponent<ParticleEmitter>().emit = false;
        smoke.GetComponent<ParticleEmitter>().emit = false;
        sparks.GetComponent<ParticleEmitter>().emit = false;
    }

    public virtual void Update()
    {
        if (state == FIREBALL_STATE.RUN)
        {
            // 1.4 seconds at 10 units per second caps range at about 14 units.
            if (Time.time - timeStart > 1.4f)
            {
                DisableFireball();
            }
            else
            {
                transform.Translate(Vector3.forward * 10 * Time.deltaTime);
            }
        }
    }

    public virtual System.Collections.IEnumerator OnTriggerEnter(Collider other)
    {
        if (state != FIREBALL_STATE.RUN)
        {
            yield break;
        }
        if (other.gameObject.tag != "Player" && other.gameObject.tag != "PlayerShield" && other.gameObject.tag != "PlayerSword" && other.gameObject.tag != "LogicCollider")
        {
            // Setting HIT first ignores further triggers and stops Update moving it, so sparks
            // play where it struck.
            state = FIREBALL_STATE.HIT;
            other.SendMessage("Hit", GetMagicHit(), SendMessageOptions.DontRequireReceiver);
            core.GetComponent<ParticleEmitter>().emit = false;
            smoke.GetComponent<ParticleEmitter>().emit = false;
            sparks.GetComponent<ParticleEmitter>().emit = true;
            sparks.GetComponent<AudioSource>().Play();
            yield return new WaitForSeconds(0.5f);
            sparks.GetComponent<ParticleEmitter>().emit = false;
            gameObject.active = false;
            state = FIREBALL_STATE.IDLE;
        }
    }

    public virtual void DisableFireball()
    {
        core.GetComponent<ParticleEmitter>().emit = false;
        smoke.GetComponent<ParticleEmitter>().emit = false;
        sparks.GetComponent<ParticleEmitter>().emit = false;
        gameObject.active = false;
        state = FIREBALL_STATE.IDLE;
    }

    public override bool Init(Vector3 pos, Quaternion rot, PlayerController thePlayer, StatController playerStats)
    {
        var retVal = false;
        // RUN and HIT are both rejected, so no new fireball is reserved until the previous one has
        // expired or finished its sparks.
        if (!gameObject.active && thePlayer.mana.CurrentValue >= GetManaCost() && state != FIREBALL_STATE.RUN && state != FIREBALL_STATE.HIT)
        {
            magicAnimation = Globals.ANIM_DEFENCE1;
            thePlayer.SubtractMana((int) GetManaCost());
            playerController = thePlayer;
            statController = playerStats;
            sourcePos = pos;
            sourceRot = rot;
            gameObject.active = true;
            retVal = true;
        }
        return retVal;
    }

    public override float GetMagicHit()
    {
        // With initialMagicHit 20, level 3 and MAGIC_INT 10 this gives 20 + 21 + 10 = 51.
        // statController is set by Init, so this needs a prior successful Init.
        return initialMagicHit + (magicLevel * 7) + statController.GetStatValue(StatType.MAGIC_INT);
    }

    public override float GetManaCost()
    {
        // initialManaCost 10 at level 2 costs 20; Init truncates this to int when subtracting.
        return initialManaCost + (magicLevel * 5);
    }

    public override float GetPreDoWaitTime()
    {
        // Two thirds of the defence animation Init stored; the post-wait is a fixed 1.7 seconds.
        return playerController.myAnimation[magicAnimation].length * 0.66f;
    }

    public override float GetPostDoWaitTime()
    {
        return 1.7f;
    }

    public override void DoMagic()
    {
        Debug.Log("CID Fireball DoMagic");
        // Launch position comes from the shield at cast time, not the stored sourcePos. Only the
        // stored rotation is used.
        transform.position = playerController.shield.transform.position;
        transform.rotation = sourceRot;
        core.GetComponent<ParticleEmitter>().emit = true;
        smoke.GetComponent<ParticleEmitter>().emit = true;
        sparks.GetComponent<ParticleEmitter>().emit = false;
        gameObject.GetComponent<AudioSource>().Play();
        timeStart = Time.time;
        transform.Translate(Vector3.zero);
        state = FIREBALL_STATE.RUN;
        playerController.shieldSparksLaunch.GetComponent<ParticleEmitter>().Emit();
    }
}
