/*
 * Serializable named 2D point with flag settings; chk() reads the shared flag store on Master at
 * index 100 plus flg.
 */
using UnityEngine;

[System.Serializable]
public class WMPoint
{
    public string nm;
    public float x,y;
    public int flg;
    public int s;
    public int esc;
    public bool td;
    
    public WMPoint(){
        nm = string.Empty;
        x = y = 0;
        flg = 49;
        s = 0;
        td = false;
        esc = -1;
    }
    
    /// <summary>
    /// With the default flg of 49, this reads index 149.
    /// </summary>
    public virtual bool chk(){ return Master.m_byFlags.fGet(100 + flg);}
}
