/*
 * Base spell component holding inspector-set stats (id, level, base hit, mana cost, duration,
 * vertical offset) plus per-cast state that subclasses fill in. A cast is described by Init, the
 * two wait times and DoMagic. The base versions return the raw initial values and zero waits, and
 * DoMagic does nothing.
 */
using UnityEngine;

[System.Serializable]
public class Magic : MonoBehaviour
{
    public string magicID;
    public int magicLevel;
    public float initialMagicHit;
    public float initialManaCost;
    public float initialMagicDuration;
    public float yOffset;
    public string magicAnimation;
    protected PlayerController playerController;
    protected StatController statController;
    protected Vector3 sourcePos;
    protected Quaternion sourceRot;
    protected float magicStart;
    /// <summary>
    /// Returning false means a Magic that does not override Init never accepts a cast. Subclasses
    /// return true only after their own checks pass.
    /// </summary>
    public virtual bool Init(Vector3 pos, Quaternion rot, PlayerController thePlayer, StatController playerStats)
    {
        Debug.Log("Parent Magic Class");
        return false;
    }

    public virtual string GetMagicID()
    {
        return magicID;
    }

    public virtual void SetMagicLevel(int level)
    {
        magicLevel = level;
    }

    public virtual float GetMagicHit()
    {
        return initialMagicHit;
    }

    public virtual float GetManaCost()
    {
        return initialManaCost;
    }

    public virtual float GetMagicDuration()
    {
        return initialMagicDuration;
    }

    public virtual float GetPreDoWaitTime()
    {
        return 0;
    }

    public virtual float GetPostDoWaitTime()
    {
        return 0;
    }

    public virtual void DoMagic()
    {
    }
}
