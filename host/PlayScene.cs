/* Builds Scene_Play: the menu side and the play side, each by its own builder. */
public static class PlayScene
{
    public static void Build()
    {
        Kit.Begin();
        PlayMenu.Build();
        PlayField.Build();
        Kit.Finish();
    }
}
