/*
 * Mana-paid spell: Init reserves the cast and stores the caster's position and rotation, and
 * DoMagic places a particle tornado there and sets it running. While running, Update moves it
 * forward 5 units per second while turning it, with the turn rate falling 15 degrees per second
 * from 180. It stops emitting after 6 seconds and is disabled after 8. Its trigger hits anything
 * not tagged as the player, the player's shield or sword, or a logic collider.
 */
using UnityEngine;

[System.Serializable]
public class MagicBlueTornado : Magic
{
    public MAGIC_STATE state = MAGIC_STATE.HIT;
    public float rotateAngle = 180;
    public AudioClip sound;
    public float soundVolume = 2;
    public virtual void Start()
    {
        gameObject.active = false;
        state = MAGIC_STATE.IDLE;
    }

    public virtual void Update()
    {
        if (state == MAGIC_STATE.RUN)
        {
            // Checks run longest first. Past 8 s it is disabled. Between 6 and 8 s it stands still
            // with emission off, so only particles already emitted remain. Before that it moves.
            if (Time.time - magicStart > 8)
            {
                DisableTornado();
            }
            else if (Time.time - magicStart > 6)
            {
                gameObject.GetComponent<ParticleEmitter>().emit = false;
            }
            else
            {
                transform.Translate(Vector3.forward * 5 * Time.deltaTime);
                transform.Rotate(0, rotateAngle * Time.deltaTime, 0);
                // At 6 seconds rotateAngle has fallen to about 90, so the turn rate halves over
                // the moving phase.
                rotateAngle -= 15 * Time.deltaTime;
            }
        }
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (state != MAGIC_STATE.RUN)
        {
            return;
        }
        if (other.gameObject.tag != "Player" && other.gameObject.tag != "PlayerShield" && other.gameObject.tag != "PlayerSword" && other.gameObject.tag != "LogicCollider")
        {
            other.SendMessage("Hit", GetMagicHit(), SendMessageOptions.DontRequireReceiver);
        }
    }

    public virtual void DisableTornado()
    {
        state = MAGIC_STATE.IDLE;
        if (gameObject.GetComponent<AudioSource>() != null)
        {
            gameObject.GetComponent<AudioSource>().Stop();
        }
        gameObject.active = false;
    }

    public override bool Init(Vector3 pos, Quaternion rot, PlayerController thePlayer, StatController playerStats)
    {
        var retVal = false;
        // Mana is taken here at reservation, truncated to int, not in DoMagic.
        if (!gameObject.active && thePlayer.mana.CurrentValue >= GetManaCost() && state != MAGIC_STATE.RUN)
        {
            magicAnimation = Globals.ANIM_MAGIC;
            thePlayer.SubtractMana((int) GetManaCost());
            playerController = thePlayer;
            sourcePos = pos;
            sourceRot = rot;
            gameObject.active = true;
            retVal = true;
        }
        return retVal;
    }

    public override float GetPreDoWaitTime()
    {
        float retVal = 0;
        // Wait is the stored animation's length divided by specialAnimDelayDivisor, or zero when
        // the divisor is 1 or less. For example, a 1.2 s clip with divisor 3 gives 0.4 s; the
        // post-wait uses the same formula.
        if (playerController.specialAnimDelayDivisor > 1)
        {
            retVal = playerController.myAnimation[magicAnimation].length / playerController.specialAnimDelayDivisor;
        }
        return retVal;
    }

    public override float GetPostDoWaitTime()
    {
        float retVal = 0;
        if (playerController.specialAnimDelayDivisor > 1)
        {
            retVal = playerController.myAnimation[magicAnimation].length / playerController.specialAnimDelayDivisor;
        }
        return retVal;
    }

    public override void DoMagic()
    {
        transform.position = sourcePos;
        transform.rotation = sourceRot;
        gameObject.GetComponent<ParticleEmitter>().emit = true;
        // Resetting rotateAngle restores the full 180 degrees per second that Update wore down on
        // the previous cast.
        rotateAngle = 180;
        // sound
        if (sound != null)
        {
            AudioSource.PlayClipAtPoint(sound, transform.position, soundVolume);
        }
        magicStart = Time.time;
        transform.Translate(Vector3.zero);
        state = MAGIC_STATE.RUN;
    }
}
