/*
 * Serializable point array with an int array and an int; len() counts the points and gives 0 when
 * p is null.
 */
using UnityEngine;

[System.Serializable]
public class ExPtn
{
    public Vector2[] p;
    public int[] l;
    public int b;
    public virtual int len() { return p != null ? p.Length : 0;}
}
