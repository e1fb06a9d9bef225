/*
 * Swings two objects open or shut around y. Update turns the angle m toward the target s at 90
 * degrees per second, rotating dr by +dm and dl by -dm. setSwitch sets s to 90 for any nonzero n,
 * otherwise 0, and plays se.
 */
using System;
using UnityEngine;

[Serializable]
public class tobita0 : MonoBehaviour
{
    public GameObject dr;
    public GameObject dl;
    public float s;
    public float m;
    public AudioClip se;
    public tobita0()
    {
    }
    
    public virtual void Start()
    {
    }
    
    public virtual void Update()
    {
        float dm = 0;
        if (s != m) {
            if (s>m) { dm = Time.deltaTime*90; }
            else { dm = -Time.deltaTime*90; }
            // Clamp the last step so m stops exactly on s instead of overshooting it.
            if ((dm<0 && m+dm<s)||(dm>0 && m+dm>s)) { dm = s-m; }
            m += dm;
            Quaternion qr = dr.transform.rotation;
            Vector3 er = qr.eulerAngles;
            er.y = er.y + dm;
            qr.eulerAngles = er;
            dr.transform.rotation = qr;
            Quaternion ql = dl.transform.rotation;
            Vector3 el = ql.eulerAngles;
            el.y = el.y - dm;
            ql.eulerAngles = el;
            dl.transform.rotation = ql;
        }
    }
    
    public virtual void setSwitch(int n)
    {
        if (  n!=0) { s = 90; }
        else { s = 0; }
        if (this.audio!=null && se!=null) { this.audio.PlayOneShot(se); }
    }
    
    public virtual void Main()
    {
    }
}
