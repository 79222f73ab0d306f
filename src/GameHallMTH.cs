using UnityEngine;

/// <summary>
/// Kept across scene loads; it creates the Loom thread-pool scheduler once when it starts.
/// </summary>
public class GameHallMTH : MonoBehaviour
{
    void Awake()
    {
        //переносим класс между уровнями
        DontDestroyOnLoad (this);

        Loom.CreateThreadPoolScheduler();
    }
}
