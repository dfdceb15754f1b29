/*
 * Loads "Prefab/CommonPrefabs/<name>Panel" under its own static PopPanel_go, which is a separate
 * field from DialogManager's.
 */
using UnityEngine;

public class Dialog : MonoBehaviour
{
	public static GameObject PopPanel_go = null;

    public GameObject AddPrefabPanel(string _prefabStr)
    {
        GameObject _panel = Instantiate(Resources.Load("Prefab/CommonPrefabs/" + _prefabStr + "Panel")) as GameObject;
        _panel.transform.parent = PopPanel_go.transform;
		
        return _panel;
    }
}
