/*
 * Serializable record of two ints and a Color, with no constructor logic.
 */
using UnityEngine;

[System.Serializable]
public class WipePara
{
    public int tp;
    public int c;
    public Color col;
}
