/*
 * Standalone spell component that Init activates at a target. A coroutine then repeatedly moves it
 * to a random point up to 2 units off the target on x and z and 2 units above it, emitting a burst
 * each time. Its trigger sends Hit with magiclHit to anything tagged Enemy.
 */
using UnityEngine;

[System.Serializable]
public class Magic05_old : MonoBehaviour
{
    public float magicStart;
    public bool on;
    public GameObject target;
    public float interval = 0.3f;
    public int totalBolts = 30;
    public int boltsCount;
    public int magiclHit = 50;
    public GameObject sparks;
    public virtual bool Init(GameObject theTarget)
    {
        var retVal = false;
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
        while (on)
        {
            // The target position is re-read every pass, so bursts follow a target that moves.
            transform.position = target.transform.position;
            var position = transform.position;
            position.z = position.z + Random.Range(-2f, 2f);
            position.x = position.x + Random.Range(-2f, 2f);
            position.y = position.y + 2;
            transform.position = position;
            gameObject.GetComponent<ParticleEmitter>().Emit();
            boltsCount++;
            // The count is checked after the increment, so with totalBolts 30 there are 31 bursts.
            // The last one is not followed by a wait, and the object deactivates at once.
            if (boltsCount > totalBolts)
            {
                on = false;
            }
            else
            {
                yield return new WaitForSeconds(interval);
            }
        }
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
            other.SendMessage("Hit", magiclHit, SendMessageOptions.DontRequireReceiver);
        }
    }
}
