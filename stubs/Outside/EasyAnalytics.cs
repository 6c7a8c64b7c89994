// Stand-in for the EasyAnalytics SDK: events are logged on the console, nothing is sent.
using UnityEngine;

public class EasyAnalytics
{
    public static readonly EasyAnalytics Instance = new EasyAnalytics();

    public void sendEventWith(string category, string action, string label, long value, bool nonInteraction)
    {
        Debug.Log("Analytics event: " + category + "/" + action + (label != null ? "/" + label : "") + " = " + value);
    }
}
