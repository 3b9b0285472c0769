/*
 * Coroutine that turns off the attached particle emitter's emission after waiting delay seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
[Serializable]
public class StopEmittingAfterDelay : MonoBehaviour
{
    public float delay = 0.1f;
    public virtual IEnumerator Main()
    {
        yield return new WaitForSeconds(delay);
        particleEmitter.emit = false;
    }
}
