/*
 * Turns off the attached particle emitter's emission shortly after the component starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
[Serializable]
public class OneShotParticles : MonoBehaviour
{
    public virtual IEnumerator Start()
    {
        // Waits half the minimum particle lifetime, e.g. minEnergy 1 gives 0.5 seconds.
        yield return new WaitForSeconds(particleEmitter.minEnergy / 2);
        particleEmitter.emit = false;
    }
    public virtual void Main()
    {
    }
}
