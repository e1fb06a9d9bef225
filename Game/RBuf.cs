/*
 * Serializable bundle of four ints and a 2D position, with no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class RBuf
{
    public int c;
    public int lv;
    public int exp;
    public int add;
    
    public Vector2 p;
}
