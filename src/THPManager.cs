/*
 * The scene object the third-party ad wrappers (Chartboost) run their coroutines on. It sits on
 * the scene root (Game.prefab).
 */
using UnityEngine;

public class THPManager : MonoBehaviour
{
    public static THPManager Instance;

    private void Awake()
    {
        Instance = this;
    }
}
