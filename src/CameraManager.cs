using UnityEngine;

public static class CameraManager
{
    public static Camera BattleCamera;

    /// <summary>
    /// Takes the scene's main camera as the battle camera.
    /// </summary>
    public static void Init()
    {
        BattleCamera = Camera.main;
    }
}
