/*
 * setSwitch drives the Animator's act flag, which is true only when n is 0.
 */
using System;
using UnityEngine;

[Serializable]
public class warp : MonoBehaviour
{
    public warp()
    {
    }
    
    public virtual void setSwitch(int n)
    {
        Animator animator = this.GetComponent("Animator") as Animator;
        animator.SetBool("act", n == 0);
    }
    
    public virtual void Main()
    {
    }
}
