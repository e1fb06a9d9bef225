/*
 * Slides two objects apart or together along local x. Update moves the offset m toward the target
 * s that setSwitch sets, shifting dr by +dm and dl by -dm so the two move in mirror.
 */
using System;
using UnityEngine;

[Serializable]
public class tobira : MonoBehaviour
{
    public GameObject dr;
    public GameObject dl;
    public float s;
    public float m;
    public int t;
    public bool imd;
    public AudioClip se;
    public tobira()
    {
    }
    
    public virtual void Start()
    {
    }
    
    public virtual void Update()
    {
        float dm = 0;
        if (s != m) {
            if (!imd) {
                if (s>m) { dm = Time.deltaTime; }
                else { dm = -Time.deltaTime; }
                // A nonzero t makes the move 1.5 units per second instead of 1.
                if (t!=0) { dm *= 1.5f; }
                // Clamp the step so m lands exactly on s; for example, m=1.0, s=1.1, dm=0.2 gives
                // dm=0.1.
                if ((dm<0 && m+dm<s)||(dm>0 && m+dm>s)) { dm = s-m; }
            }
            else { dm = s-m; }
            m += dm;
            Vector3 pr = dr.transform.localPosition;
            pr.x = pr.x + dm;
            dr.transform.localPosition = pr;
            Vector3 pl = dl.transform.localPosition;
            pl.x = pl.x - dm;
            dl.transform.localPosition = pl;
        }
    }
    
    public virtual void setSwitch(int n)
    {
        if (n!=0) {
            if (t==0) { s = 1.1f; }
            else { s = 1.6f; }
            if (n==2) { imd = true; }
        }
        else { s = 0; }
        // n of 2 jumps straight to the open target with no sound, while n of 0 or 1 plays se.
        if (n < 2 && this.audio!=null && se!=null) { this.audio.PlayOneShot(se); }
    }
    
    public virtual void Main()
    {
    }
}
