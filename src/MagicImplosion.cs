/*
 * Mana-paid spell whose Init makes the caster the target and activates the object; DoMagic starts
 * a coroutine. The coroutine emits a burst 1 unit above the caster and waits two intervals. It
 * then jumps 1 unit above each active enemy in the global table to emit and play the sparks sound,
 * one interval apart, and finally deactivates. Its trigger places sparks 1.5 units above any Enemy
 * it touches and sends Hit with GetMagicHit. Particle sizes are left as set on the emitter.
 */
using UnityEngine;

[System.Serializable]
public class MagicImplosion : Magic
{
    public bool on;
    public GameObject target;
    public float interval = 0.3f;
    public int totalBolts = 30;
    public int boltsCount;
    public GameObject sparks;
    public int i;
    public virtual void Start()
    {
        // Starting inactive lets the first Init pass its check. The object then stays active until
        // Emit ends, rejecting overlapping casts.
        gameObject.active = false;
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            sparks.transform.position = other.transform.position;
            var sparksPosition = sparks.transform.position;
            sparksPosition.y = sparksPosition.y + 1.5f;
            sparks.transform.position = sparksPosition;
            sparks.GetComponent<ParticleEmitter>().Emit();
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
            target = thePlayer.gameObject;
            transform.position = thePlayer.transform.position;
            gameObject.active = true;
            magicStart = Time.time;
            on = true;
            boltsCount = 0;
            retVal = true;
        }
        return retVal;
    }

    public override float GetPreDoWaitTime()
    {
        float retVal = 0;
        if (playerController.specialAnimDelayDivisor > 1)
        {
            // Zero unless specialAnimDelayDivisor exceeds 1. For example, a 1.2 s clip with
            // divisor 2 waits 0.6 s.
            retVal = playerController.myAnimation[Globals.ANIM_MAGIC].length / playerController.specialAnimDelayDivisor;
        }
        return retVal;
    }

    public override float GetPostDoWaitTime()
    {
        // Two thirds of the stored animation length, independent of the divisor.
        return playerController.myAnimation[magicAnimation].length * 0.66f;
    }

    public override void DoMagic()
    {
        StartCoroutine(Emit());
    }

    public virtual System.Collections.IEnumerator Emit()
    {
        transform.position = target.transform.position;
        var startPosition = transform.position;
        startPosition.y = startPosition.y + 1;
        transform.position = startPosition;
        gameObject.GetComponent<ParticleEmitter>().Emit();
        sparks.GetComponent<AudioSource>().PlayOneShot(gameObject.GetComponent<AudioSource>().clip);
        yield return new WaitForSeconds(interval * 2);
        {
            i = 0;
            for (; i < Globals.MAX_ENEMIES_ON_SCREEN; i++)
            {
                // Empty or inactive slots are skipped without waiting: with interval 0.3 and 2
                // active enemies the run takes 0.6 + 0.6 = 1.2 seconds. An enemy activated
                // mid-loop is struck only if its slot comes later.
                if (Globals.enemies[i] != null && Globals.enemies[i].active)
                {
                    transform.position = Globals.enemies[i].transform.position;
                    var enemyPosition = transform.position;
                    enemyPosition.y = enemyPosition.y + 1;
                    transform.position = enemyPosition;
                    gameObject.GetComponent<ParticleEmitter>().Emit();
                    sparks.GetComponent<AudioSource>().PlayOneShot(sparks.GetComponent<AudioSource>().clip);
                    yield return new WaitForSeconds(interval);
                }
            }
        }
        // Clearing active and on ends the cast so Init can accept the next one.
        gameObject.active = false;
        on = false;
    }
}
