/*
 * Mana-paid spell whose Init makes the caster the target and activates the object; DoMagic then
 * starts a coroutine. The coroutine emits a size-2 burst at the caster, pauses two intervals, then
 * emits a size-0.2 burst 3 units above each active enemy in the global table, one interval apart,
 * before deactivating. Its trigger places the sparks effect 1.5 units above any Enemy it touches
 * and sends it Hit with GetMagicHit.
 */
using UnityEngine;

[System.Serializable]
public class MagicBolts : Magic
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
        // Starting inactive lets the first Init pass its gameObject.active check.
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
        // The object stays active from Init until Emit finishes, which rejects any new cast for
        // that whole time.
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
            // Uses Globals.ANIM_MAGIC directly, the same name Init stores in magicAnimation. The
            // wait is zero unless the divisor exceeds 1.
            retVal = playerController.myAnimation[Globals.ANIM_MAGIC].length / playerController.specialAnimDelayDivisor;
        }
        return retVal;
    }

    public override float GetPostDoWaitTime()
    {
        // Two thirds of the stored animation length regardless of the divisor: a 1.5 s clip gives
        // 0.99 s.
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
        startPosition.y = startPosition.y + 0;
        transform.position = startPosition;
        gameObject.GetComponent<ParticleEmitter>().minSize = 2;
        gameObject.GetComponent<ParticleEmitter>().maxSize = 2;
        gameObject.GetComponent<ParticleEmitter>().Emit();
        sparks.GetComponent<AudioSource>().PlayOneShot(gameObject.GetComponent<AudioSource>().clip);
        yield return new WaitForSeconds(interval * 2);
        // After the opening wait, every per-enemy burst uses size 0.2, so only the first burst is
        // size 2.
        gameObject.GetComponent<ParticleEmitter>().minSize = 0.2f;
        gameObject.GetComponent<ParticleEmitter>().maxSize = 0.2f;
        {
            i = 0;
            for (; i < Globals.MAX_ENEMIES_ON_SCREEN; i++)
            {
                if (Globals.enemies[i] != null && Globals.enemies[i].active)
                {
                    transform.position = Globals.enemies[i].transform.position;
                    var enemyPosition = transform.position;
                    enemyPosition.y = enemyPosition.y + 3;
                    transform.position = enemyPosition;
                    gameObject.GetComponent<ParticleEmitter>().Emit();
                    sparks.GetComponent<AudioSource>().PlayOneShot(sparks.GetComponent<AudioSource>().clip);
                    // Only slots holding an active enemy cost a wait. With interval 0.3 and 3
                    // active enemies the coroutine runs 0.6 + 0.9 = 1.5 seconds.
                    yield return new WaitForSeconds(interval);
                }
            }
        }
        // Deactivating here ends the cast and lets Init accept the next one.
        gameObject.active = false;
        on = false;
    }
}
