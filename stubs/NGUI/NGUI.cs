// Stand-in for the NGUI user interface kit (not served by any registry): the widgets the game
// reads and writes keep their state and draw nothing. The host's `send` command plays the part
// of a pressed NGUI button.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;
}

public class UISprite : MonoBehaviour
{
    public float alpha = 1;
}

public class UISlider : MonoBehaviour
{
    public float sliderValue = 1;
}

public class UIButton : MonoBehaviour
{
}

/// <summary>Lays its active children out in one column, cellHeight apart.</summary>
public class UIGrid : MonoBehaviour
{
    public float cellHeight = 50;

    public void Reposition()
    {
        float y = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) continue;
            child.localPosition = new Vector3(0, -y, 0);
            y += cellHeight;
        }
    }
}

/// <summary>A tween's progress, from 0 to 1 over duration seconds once played forward.</summary>
public class UITweener : MonoBehaviour
{
    public float duration = 1;
    public float tweenFactor;
    public bool forward = true;
    public bool playing;

    public void ResetToBeginning()
    {
        tweenFactor = forward ? 0 : 1;
        playing = false;
    }

    public void Play(bool forward)
    {
        this.forward = forward;
        playing = true;
    }

    void Update()
    {
        if (!playing) return;
        tweenFactor = Mathf.Clamp01(tweenFactor + (forward ? 1 : -1) * Time.deltaTime / duration);
        if (tweenFactor == (forward ? 1 : 0)) playing = false;
    }
}

/// <summary>Sends functionName to target when the button is pressed.</summary>
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    public void Send()
    {
        (target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }
}
