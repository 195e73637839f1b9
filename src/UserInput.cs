/// <summary>
/// The buttons pressed this frame.
/// </summary>
public class UserInput
{
    public bool special;
}
