/*
 * An empty MonoBehaviour that has no fields or methods, so attaching it adds no behaviour.
 */
#pragma warning disable 109

using System;
using UnityEngine;

[Serializable]
public class Globals_old_2010_03_27 : MonoBehaviour {
}
