/*
 * Serializable record of two strings and several ints: the constructor empties both strings and
 * sets tp, item, ul and id to -1, while p, num, max and mny keep their default 0.
 */
using UnityEngine;

[System.Serializable]
public class PPara
{
    public string nm;
    public string exp;
    
    public int tp;
    public int p;
    public int item;
    public int num;
    public int max;
    public int mny;
    public int ul;
    
    public int id;
    
    public PPara(){
        nm = exp = string.Empty;
        tp = item = ul = id = -1;
    }
}
