/*
 * Mana-paid area spell: Init places it at the given position lowered by yOffset, resets its
 * horizontal scale to 1 and activates it. DoMagic emits its particles and plays its sound. Each
 * frame Update widens it until x reaches 6, and deactivates it once GetMagicDuration seconds have
 * passed since Init. While active, its trigger sends Hit to anything tagged Enemy.
 */
using UnityEngine;

[System.Serializable]
public class MagicExplosion : Magic
{
    public virtual void Start()
    {
        gameObject.active = false;
    }

    public virtual void Update()
    {
        // Growth is 0.5 per frame, not per second: from scale 1 it takes 10 frames to reach 6, so
        // a higher frame rate widens it faster.
        if (transform.localScale.x < 6)
        {
            var scale = transform.localScale;
            scale.x = scale.x + 0.5f;
            scale.z = scale.z + 0.5f;
            transform.localScale = scale;
        }
        // magicStart is set in Init, so the duration counts from reservation and includes the
        // pre-cast wait.
        if (Time.time - magicStart > GetMagicDuration())
        {
            gameObject.active = false;
        }
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            other.SendMessage("Hit", GetMagicHit(), SendMessageOptions.DontRequireReceiver);
        }
    }

    public override bool Init(Vector3 pos, Quaternion rot, PlayerController thePlayer, StatController playerStats)
    {
        var retVal = false;
        if (!gameObject.active && thePlayer.mana.CurrentValue >= GetManaCost())
        {
            playerController = thePlayer;
            magicAnimation = Globals.ANIM_MAGIC;
            thePlayer.SubtractMana((int) GetManaCost());
            transform.position = pos;
            var position = transform.position;
            position.y = position.y - yOffset;
            transform.position = position;
            transform.rotation = rot;
            var scale = transform.localScale;
            // Resetting scale undoes the previous cast's growth so each explosion starts 1 wide.
            scale.x = 1;
            scale.z = 1;
            transform.localScale = scale;
            gameObject.active = true;
            magicStart = Time.time;
            retVal = true;
        }
        return retVal;
    }

    public override float GetPreDoWaitTime()
    {
        float retVal = 0;
        if (playerController.specialAnimDelayDivisor > 1)
        {
            retVal = playerController.myAnimation[Globals.ANIM_MAGIC].length / playerController.specialAnimDelayDivisor;
        }
        return retVal;
    }

    public override float GetPostDoWaitTime()
    {
        return playerController.myAnimation[magicAnimation].length * 0.66f;
    }

    public override void DoMagic()
    {
        gameObject.GetComponent<ParticleEmitter>().Emit();
        gameObject.GetComponent<AudioSource>().Play();
    }
}
