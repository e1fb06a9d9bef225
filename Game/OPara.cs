/*
 * Serializable record tying a GameObject to five ints: both constructors set t and e to -1 and p,
 * m and n to 0.
 */
using UnityEngine;

[System.Serializable]
public class OPara
{
    public GameObject o;
    public int t;
    public int p;
    public int m;
    public int n;
    public int e;
    public OPara(GameObject go){
        o = go;
        p = m = n = 0;
        t = e = -1;
    }
    
    public OPara(){
        o = null;
        p = m = n = 0;
        t = e = -1;
    }
}
