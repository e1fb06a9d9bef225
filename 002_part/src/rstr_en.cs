using UnityEngine;

/// <summary>
/// The game's string table (en).
/// </summary>
public class rstr_en : MonoBehaviour
{
	public static string[] __rstr__ { get { throw new System.NotImplementedException("#4"); } }
}
