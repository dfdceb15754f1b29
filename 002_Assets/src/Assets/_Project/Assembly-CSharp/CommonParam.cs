/*
 * Holds a user id string and an integer game type as plain read-write properties on a component;
 * Start and Update do nothing.
 */
using UnityEngine;

public class CommonParam : MonoBehaviour
{
    private string vUserId;
    private int vGameType;
    public string UserId
    {
        get { return vUserId; }
        set { vUserId = value; }
    }
    public int GameType
    {
        get { return vGameType; }
        set { vGameType = value; }
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
