using UnityEngine;

/// <summary>
/// Decodes a NUL-terminated text run of the event scripts.
/// </summary>
public class toStr : MonoBehaviour
{
	public static string b(byte[] a) { throw new System.NotImplementedException("#4"); }
}
