using UnityEngine;

/// <summary>
/// The game's string table (ja).
/// </summary>
public class rstr_ja : MonoBehaviour
{
	public static string[] __rstr__ { get { throw new System.NotImplementedException("#4"); } }
}
