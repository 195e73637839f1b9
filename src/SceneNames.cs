public enum SceneNames
{
    /// <summary>
    /// Each name must match a scene in the build, since scenes are loaded by this string.
    /// </summary>
    Menu,
    Game
}
