/* Registers the game's two scenes with the engine stand-in. */
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Scene_Title", TitleScene.Build);
        Engine.RegisterScene("Scene_Play", PlayScene.Build);
    }
}
