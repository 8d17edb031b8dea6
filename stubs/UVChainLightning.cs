// Stand-in for the chain lightning renderer effect asset: it draws nothing, it records and
// prints the target it was fired at.
using UnityEngine;

public class UVChainLightning : MonoBehaviour
{
    public Transform target;

    public void StartLight(Transform target)
    {
        this.target = target;
        System.Console.WriteLine("[effect] " + this.name + " lightning at " + target.position);
    }
}
