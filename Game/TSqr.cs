/*
 * Serializable data of two 2D vectors and three floats, all starting at zero.
 */
using UnityEngine;

[System.Serializable]
public class TSqr
{
    public Vector2 p;
    public Vector2 v;
    public float r;
    
    public float w,s;
}
