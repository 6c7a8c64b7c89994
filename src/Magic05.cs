/*
 * Standalone spell component that Init activates at a target. A coroutine then emits a large burst
 * there and walks the global enemy table, jumping 3 units above each active enemy to emit a small
 * burst with a sound, pausing between strikes. Its trigger collider sends Hit with magiclHit to
 * anything tagged Enemy it touches, and puts the sparks effect 1.5 units above it. The coroutine
 * deactivates the object at the end, which is what lets Init accept the next cast.
 */
using UnityEngine;

[System.Serializable]
public class Magic05 : MonoBehaviour
{
    public float magicStart;
    public bool on;
    public GameObject target;
    public float interval = 0.3f;
    public int totalBolts = 30;
    public int boltsCount;
    public int magiclHit = 50;
    public int manaCost = 100;
    public GameObject sparks;
    public int i;
    public virtual bool Init(GameObject theTarget)
    {
        var retVal = false;
        // Init only succeeds while the object is inactive, so a call during a running volley
        // returns false and changes nothing.
        if (!gameObject.active)
        {
            target = theTarget;
            transform.position = target.transform.position;
            gameObject.active = true;
            magicStart = Time.time;
            on = true;
            boltsCount = 0;
            StartCoroutine(Emit());
            retVal = true;
        }
        return retVal;
    }

    public virtual System.Collections.IEnumerator Emit()
    {
        transform.position = target.transform.position;
        var startPosition = transform.position;
        startPosition.y = startPosition.y + 0;
        transform.position = startPosition;
        // The opening burst uses size 2 particles; after the wait they shrink to 0.2 for the
        // per-enemy strikes, so this order matters.
        gameObject.GetComponent<ParticleEmitter>().minSize = 2;
        gameObject.GetComponent<ParticleEmitter>().maxSize = 2;
        gameObject.GetComponent<ParticleEmitter>().Emit();
        sparks.GetComponent<AudioSource>().PlayOneShot(gameObject.GetComponent<AudioSource>().clip);
        // The opening burst gets twice the per-strike pause: with interval 0.3 that is 0.6 seconds
        // before the first enemy strike.
        yield return new WaitForSeconds(interval * 2);
        gameObject.GetComponent<ParticleEmitter>().minSize = 0.2f;
        gameObject.GetComponent<ParticleEmitter>().maxSize = 0.2f;
        {
            i = 0;
            for (; i < Globals.MAX_ENEMIES_ON_SCREEN; i++)
            {
                // Null or inactive slots are skipped without waiting, so a run lasts about
                // interval × (2 + active enemies). For example, 4 enemies at 0.3 gives 1.8
                // seconds.
                if (Globals.enemies[i] != null && Globals.enemies[i].active)
                {
                    transform.position = Globals.enemies[i].transform.position;
                    var enemyPosition = transform.position;
                    enemyPosition.y = enemyPosition.y + 3;
                    transform.position = enemyPosition;
                    gameObject.GetComponent<ParticleEmitter>().Emit();
                    sparks.GetComponent<AudioSource>().PlayOneShot(sparks.GetComponent<AudioSource>().clip);
                    yield return new WaitForSeconds(interval);
                }
            }
        }
        gameObject.active = false;
        on = false;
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
            // DontRequireReceiver keeps SendMessage from raising an error when the touched object
            // has no Hit method.
            other.SendMessage("Hit", magiclHit, SendMessageOptions.DontRequireReceiver);
        }
    }
}
