// Stand-in for the platform's share sheet plug-in, on the menu's object "Share": opening it only
// logs, nothing is shared.
using UnityEngine;

public class ShareSheet : MonoBehaviour
{
    public int timesShown;

    public void ShowShare()
    {
        timesShown++;
        Debug.Log("Share sheet opened");
    }
}
