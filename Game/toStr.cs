using UnityEngine;

/// <summary>
/// Decodes a NUL-terminated text run of the event scripts.
/// </summary>
public class toStr : MonoBehaviour
{
	/// <summary>
	/// The scripts hold UTF-8; the run ends at the first 0 byte (or the buffer's end).
	/// </summary>
	public static string b(byte[] a)
	{
		int n = System.Array.IndexOf(a, (byte)0);
		return System.Text.Encoding.UTF8.GetString(a, 0, n < 0 ? a.Length : n);
	}
}
