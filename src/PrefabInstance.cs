/*
 * Holds a prefab reference on an object; the component also runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PrefabInstance : MonoBehaviour
{
    #region Attributes

    public GameObject prefab;

    #endregion // Attributes
}
