using System;
using UnityEngine;

[Serializable]
public partial class ab : MonoBehaviour {
    /// <summary>
    /// Unity creates this component itself, so keep this constructor free of logic.
    /// </summary>
    public ab() {
    }

    public static object[][] cb { get { throw new System.NotImplementedException("#4"); } }
}
