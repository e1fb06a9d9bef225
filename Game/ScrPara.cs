/*
 * Serializable record of two ints, a 3D position and an int; the empty constructor leaves every
 * field at its default.
 */
using UnityEngine;

[System.Serializable]
public class ScrPara
{
    public int tp;
    public int to;
    public Vector3 pos;
    public int d;
    public ScrPara(){}
}
